/*
 * Holds one integer setting, FrequencyUpdateData, which raises a change notification when it
 * actually changes and is saved and restored under a single serialization key.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Proxy
{
    [Serializable]
    public class ProxySettingModel : ViewModelBase, ISerializable
    {
        private int _frequencyUpdateData;

        /// <summary>
        ///     Частота обновления данных
        /// </summary>
        public int FrequencyUpdateData
        {
            get => _frequencyUpdateData;
            set
            {
                if (_frequencyUpdateData != value)
                {
                    _frequencyUpdateData = value;
                    RaisePropertyChanged("FrequencyUpdateData");
                }
            }
        }

        public ProxySettingModel()
        {
        }

        public ProxySettingModel(SerializationInfo info, StreamingContext context)
        {
            // GetInt32 throws a SerializationException when the key is missing. There is no
            // fallback value, and new instances start at 0.
            FrequencyUpdateData = info.GetInt32("FrequencyUpdateData");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FrequencyUpdateData", FrequencyUpdateData);
        }
    }
}
