/*
 * Groups the list of per-market commission rows with two switches, and persists them through
 * ISerializable as the ComissionCommon part of CommonTradingSetting. The list getter creates an
 * empty ObservableCollection on first read, so callers can add rows without a null check.
 */
using BelbeNor.Config;
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace BelbeNor.CommonSettings.Trading
{
    [Serializable]
    public class ComissionCommonSettingModel : ViewModelBase, ISerializable
    {
        private ObservableCollection<ComissionSettingModel> _comisModelList;
        /// <summary>
        /// A plain auto property: it raises no PropertyChanged and is not written by GetObjectData,
        /// so it is false after every load.
        /// </summary>
        public bool IsUpdateComis { get; set; }

        /// <summary>
        /// Replacing the whole list raises PropertyChanged for ComisModelList. Adding or removing
        /// rows is reported only by the collection's own CollectionChanged.
        /// </summary>
        public ObservableCollection<ComissionSettingModel> ComisModelList
        {
            get => _comisModelList ?? (_comisModelList = new ObservableCollection<ComissionSettingModel>());
            set
            {
                if (_comisModelList != value)
                {
                    _comisModelList = value;
                    RaisePropertyChanged(nameof(ComisModelList));
                }
            }
        }

        private bool _usePerconalSettingComis;
        public bool UsePerconalSettingComis
        {
            get => _usePerconalSettingComis;
            set
            {
                if (_usePerconalSettingComis != value)
                {
                    _usePerconalSettingComis = value;
                    RaisePropertyChanged(nameof(UsePerconalSettingComis));
                }
            }
        }

        private bool _useComisForProfitLoss;
        public bool UseComisForProfitLoss
        {
            get => _useComisForProfitLoss;
            set
            {
                if (_useComisForProfitLoss != value)
                {
                    _useComisForProfitLoss = value;
                    RaisePropertyChanged(nameof(UseComisForProfitLoss));
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The collection is stored as one value; each row inside it is written by
            // ComissionSettingModel.GetObjectData.
            info.AddValue(nameof(ComisModelList), ComisModelList);
            info.AddValue(nameof(UsePerconalSettingComis), UsePerconalSettingComis);
            info.AddValue(nameof(UseComisForProfitLoss), UseComisForProfitLoss);
        }

        public ComissionCommonSettingModel() { }

        public ComissionCommonSettingModel(SerializationInfo info, StreamingContext context)
        {
            // If the stored list was null, the field stays null and the getter hands out a fresh
            // empty list on the next read.
            ComisModelList = (ObservableCollection<ComissionSettingModel>)info.GetValue(nameof(ComisModelList), typeof(ObservableCollection<ComissionSettingModel>));
            UsePerconalSettingComis = info.GetBoolean(nameof(UsePerconalSettingComis));
            UseComisForProfitLoss = info.GetBoolean(nameof(UseComisForProfitLoss));
        }
    }
}
