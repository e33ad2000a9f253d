/*
 * Holds commission settings as a bindable, serializable object: a list of ComissionModel entries
 * plus two flags. Each setter raises a change notification only when the value actually differs.
 * GetObjectData writes the list and both flags under their property names, and the
 * (SerializationInfo, StreamingContext) constructor reads the same three names back, so the two
 * must stay in step. The copy constructor and Copy build a new ComissionModel from each source
 * entry instead of sharing the source's instances.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelbeNor;

namespace ScriptSolution.Model
{
    [Serializable]
    public class ComissionCommonModel: ViewModelBase, ISerializable
    {
        /// <summary>
        /// Not written by GetObjectData and not copied by the copy constructor or Copy, so it
        /// starts false on every deserialized or copied instance.
        /// </summary>
        public bool IsUpdateComis { get; set; }

        private ObservableCollection<ComissionModel> _comisModelList;
        public ObservableCollection<ComissionModel> ComisModelList
        {
            // Created lazily, so reading ComisModelList never yields null, even after null was
            // assigned through the setter; both copy paths rely on this when they call Add.
            get => _comisModelList ?? (_comisModelList = new ObservableCollection<ComissionModel>());
            set
            {
                if (_comisModelList != value)
                {
                    _comisModelList = value;
                    RaisePropertyChanged("ComisModelList");
                }
            }
        }

        private bool _usePerconalSettingComis = false;
        public bool UsePerconalSettingComis
        {
            get => _usePerconalSettingComis;
            set
            {
                if (_usePerconalSettingComis != value)
                {
                    _usePerconalSettingComis = value;
                    RaisePropertyChanged("UsePerconalSettingComis");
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
                    RaisePropertyChanged("UseComisForProfitLoss");
                }
            }
        }
              
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ComisModelList", ComisModelList);
            info.AddValue("UsePerconalSettingComis", UsePerconalSettingComis);
            info.AddValue("UseComisForProfitLoss", UseComisForProfitLoss);
        }

        public ComissionCommonModel()
        { }

        public ComissionCommonModel(ComissionCommonModel com)
        {
            for (int i = 0; i < com.ComisModelList.Count; i++)
            {
                ComisModelList.Add(new ComissionModel(com.ComisModelList[i]));
            }
            UsePerconalSettingComis = com.UsePerconalSettingComis;
            UseComisForProfitLoss = com.UseComisForProfitLoss;
        }
        public void Copy(ComissionCommonModel com)
        {
            // The source entries are taken into a separate collection before Clear: if com is this
            // object, clearing first would empty the list being read and nothing would be copied
            // back.
            var source = new ObservableCollection<ComissionModel>(com.ComisModelList);
            ComisModelList.Clear();
            for (int i = 0; i < source.Count; i++)
            {
                ComisModelList.Add(new ComissionModel(source[i]));
            }
            UsePerconalSettingComis = com.UsePerconalSettingComis;
            UseComisForProfitLoss = com.UseComisForProfitLoss;
        }

        public ComissionCommonModel(SerializationInfo info, StreamingContext context)
        {
            // Replaces the list wholesale with the deserialized collection; GetObjectData always
            // stores the list through its getter, so the stored value is never null.
            ComisModelList = (ObservableCollection<ComissionModel>)info.GetValue("ComisModelList", typeof(ObservableCollection<ComissionModel>));
            UsePerconalSettingComis = info.GetBoolean("UsePerconalSettingComis");
            UseComisForProfitLoss = info.GetBoolean("UseComisForProfitLoss");
        }
    }
}
