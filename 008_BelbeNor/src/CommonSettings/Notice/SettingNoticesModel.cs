/*
 * Holds, for one notice kind named by EnumNotice, which delivery channels are switched on: message
 * window, sound, mail, SMS and Telegram. Each setter stores only a changed value and raises a
 * notification, and ISerializable writes and reads the six values by name. The message-window flag
 * carries one rule: for the ImportantMessage kind it cannot be turned off through its setter.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Notice;

[Serializable]
public class SettingNoticesModel : ViewModelBase, ISerializable
{
    private EnumNotice _name;

    private bool _isByMessage;
    private bool _isBySound;
    private bool _isByMail;
    private bool _isBySms;
    private bool _isByTelegram;

    public EnumNotice Name
    {
        get => _name;
        set
        {
            if (_name != value)
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
    }

    /// <summary>
    /// Признак оповещения в окне сообщений
    /// </summary>
    public bool IsByMessage
    {
        get => _isByMessage;
        set
        {
            if (_isByMessage != value)
            {
                _isByMessage = value;
                // After the new value is stored, the flag is forced back on when the kind is
                // ImportantMessage. Setting false over true there passes the check, leaves the
                // field true and still raises IsByMessage. The rule reads _name at that moment, so
                // changing Name later does not touch the flag.
                _isByMessage |= _name == EnumNotice.ImportantMessage;
                RaisePropertyChanged("IsByMessage");
            }
        }
    }

    /// <summary>
    /// Признак звукового оповещения
    /// </summary>
    public bool IsBySound
    {
        get => _isBySound;
        set
        {
            if (_isBySound != value)
            {
                _isBySound = value;
                RaisePropertyChanged("IsBySound");
            }
        }
    }

    /// <summary>
    /// Признак оповещения на почту
    /// </summary>
    public bool IsByMail
    {
        get => _isByMail;
        set
        {
            if (_isByMail != value)
            {
                _isByMail = value;
                RaisePropertyChanged("IsByMail");
            }
        }
    }

        /// <summary>
        /// Признак оповещения по sms
        /// </summary>
        public bool IsBySms
        {
            get => _isBySms;
            set
            {
                if (_isBySms != value)
                {
                    _isBySms = value;
                    RaisePropertyChanged("IsBySms");
                }
            }
        }
        
       public bool IsByTelegram
        {
            get => _isByTelegram;
            set
            {
                if (_isByTelegram != value)
                {
                    _isByTelegram = value;
                    RaisePropertyChanged("IsByTelegram");
                }
            }
        }

    /// <summary>
    /// Leaves every flag false and Name at the enum's default value.
    /// </summary>
    public SettingNoticesModel()
    {
    }

    public SettingNoticesModel(SerializationInfo info, StreamingContext context)
    {
        // Name is restored before IsByMessage so that the ImportantMessage rule in that setter
        // sees the stored kind.
        Name = (EnumNotice) info.GetValue("Name", typeof(EnumNotice));
        IsByMessage = info.GetBoolean("IsByMessage");
        IsBySound = info.GetBoolean("IsBySound");
        IsByMail = info.GetBoolean("IsByMail");
        IsBySms = info.GetBoolean("IsBySms");
        IsByTelegram = info.GetBoolean("IsByTelegram");
    }
    
   
    /// <summary>
    /// Сериализация объекта
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // These keys must match the names read in the streaming constructor.
        info.AddValue("Name", Name);
        info.AddValue("IsByMessage", IsByMessage);
        info.AddValue("IsBySound", IsBySound);
        info.AddValue("IsByMail", IsByMail);
        info.AddValue("IsBySms", IsBySms);
        info.AddValue("IsByTelegram", IsByTelegram);
    }
}
