/*
 * Combines the connection settings and the QUIK settings into one serializable object. Each part
 * is created lazily with its default constructor, so neither property returns null.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Terminals
{
    [Serializable]
    public class TerminalSettngModel : ISerializable
    {
        TrConSettingModel _trConSetting;
        
        public TrConSettingModel TrConSetting
        {
            get { return _trConSetting ?? (_trConSetting = new TrConSettingModel()); }
            set
            {
                // Assigning the instance already held does nothing; any other value, including
                // null, replaces the field, and a null becomes a fresh default object on the next
                // read.
                if (_trConSetting != null && ReferenceEquals(_trConSetting, value))
                    return;

                _trConSetting = value;
            }
        }

        QuikSettingModel _quikSetting;
        
        public QuikSettingModel QuikSetting
        {
            get { return _quikSetting ?? (_quikSetting = new QuikSettingModel()); }
            set
            {
                if (_quikSetting != null && ReferenceEquals(_quikSetting, value))
                    return;
                _quikSetting = value;
            }
        }

        #region Ctor
        
        public TerminalSettngModel()
        {
            
        }
        #endregion

        #region ISerializable member

        public TerminalSettngModel(SerializationInfo info, StreamingContext context)
        {
            // Each part is stored as a nested object, so its own serialization constructor and
            // GetObjectData handle its fields.
            TrConSetting = (TrConSettingModel)info.GetValue("TrConSetting", typeof(TrConSettingModel));
            QuikSetting = (QuikSettingModel)info.GetValue("QuikSetting", typeof(QuikSettingModel));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TrConSetting", TrConSetting);
            info.AddValue("QuikSetting", QuikSetting);
        }
        #endregion
    }
}
