/*
 * Gathers the notice settings into one serializable object: EmailNotice, MessageNotice,
 * MusicSignalNotice, SmsSignalNotice, TelegramNotice and TxtxNoticeModel parts, a list of
 * SettingNoticesModel entries, and a flag for opening messages in a new window. Each part's getter
 * creates a default instance the first time it finds its field null, so readers never get null
 * back. GetObjectData saves every part through those getters, and the serialization constructor
 * restores them, reading the window flag only when the saved data contains it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Notice
{
    [Serializable]
    public class NoticeSetting : ViewModelBase, ISerializable
    {
        private EmailNotice _emailNoticeSet;
        private MessageNotice _messageNoticeSet;
        /// <summary>
        /// Written by GetObjectData and read back when present; data saved without it loads as false.
        /// </summary>
        private bool _isOpenMessageNoticeNewWindow;
        private MusicSignalNotice _musicNoticeSet;
        private SmsSignalNotice _smsNoticeSet;
        private TelegramNotice _telegramNoticeSet;
        private TxtxNoticeModel _txtNoticeSet;
        private List<SettingNoticesModel> _settingNoticesModels;

        /// <summary>
        ///     Открывать новое окно с сообщениями
        /// </summary>
        public bool IsOpenMessageNoticeNewWindow
        {
            get => _isOpenMessageNoticeNewWindow;
            set
            {
                if (_isOpenMessageNoticeNewWindow != value)
                {
                    _isOpenMessageNoticeNewWindow = value;
                    RaisePropertyChanged("IsOpenMessageNoticeNewWindow");
                }
            }
        }

        public EmailNotice EmailNoticeSet
        {
            // On the first read with a null field, a new EmailNotice is stored without raising a
            // change notification. Later reads return that same instance.
            get => _emailNoticeSet ?? (_emailNoticeSet = new EmailNotice());
            set
            {
                // EmailNotice declares no equality operator, so != compares references here.
                // Assigning another instance with identical values still replaces the field and
                // notifies.
                if (_emailNoticeSet != value)
                {
                    _emailNoticeSet = value;
                    RaisePropertyChanged("EmailNoticeSet");
                }
            }
        }

        public MessageNotice MessageNoticeSet
        {
            get => _messageNoticeSet ?? (_messageNoticeSet = new MessageNotice());
            set
            {
                if (_messageNoticeSet != value)
                {
                    _messageNoticeSet = value;
                    RaisePropertyChanged("MessageNoticeSet");
                }
            }
        }

        public MusicSignalNotice MusicNoticeSet
        {
            get => _musicNoticeSet ?? (_musicNoticeSet = new MusicSignalNotice());
            set
            {
                if (_musicNoticeSet != value)
                {
                    _musicNoticeSet = value;
                    RaisePropertyChanged("MusicNoticeSet");
                }
            }
        }

        public SmsSignalNotice SmsNoticeSet
        {
            get => _smsNoticeSet ?? (_smsNoticeSet = new SmsSignalNotice());
            set
            {
                if (_smsNoticeSet != value)
                {
                    _smsNoticeSet = value;
                    RaisePropertyChanged("SmsNoticeSet");
                }
            }
        }

        public List<SettingNoticesModel> SettingNoticesModels
        {
            // This uses the same lazy pattern as the other parts. Assigning null later makes the
            // next read create a fresh empty list.
            get
            {
                if (_settingNoticesModels == null)
                {
                    _settingNoticesModels = new List<SettingNoticesModel>();
                }

                return _settingNoticesModels;
            }
            set
            {
                // This is a reference comparison, so adding or removing items inside the list
                // raises nothing here; only replacing the whole list notifies.
                if (_settingNoticesModels != value)
                {
                    _settingNoticesModels = value;
                    RaisePropertyChanged("SettingNoticesModels");
                }
            }
        }

        public TelegramNotice TelegramNoticeSet
        {
            get => _telegramNoticeSet ?? (_telegramNoticeSet = new TelegramNotice());
            set
            {
                if (_telegramNoticeSet != value)
                {
                    _telegramNoticeSet = value;
                    RaisePropertyChanged("TelegramNoticeSet");
                }
            }
        }

        public TxtxNoticeModel TxtNoticeSet
        {
            get => _txtNoticeSet ?? (_txtNoticeSet = new TxtxNoticeModel());
            set
            {
                if (_txtNoticeSet != value)
                {
                    _txtNoticeSet = value;
                    RaisePropertyChanged("TxtNoticeSet");
                }
            }
        }


        public NoticeSetting()
        {
        }

        /// <summary>
        /// Parts are read through the setters. If a saved part is null, the field stays null and
        /// the getter creates a default on its first read. Every key except the window flag must be
        /// present, or GetValue throws a SerializationException.
        /// </summary>
        public NoticeSetting(SerializationInfo info, StreamingContext context)
        {
            EmailNoticeSet = (EmailNotice) info.GetValue("EmailNoticeSet", typeof(EmailNotice));
            MessageNoticeSet = (MessageNotice) info.GetValue("MessageNoticeSet", typeof(MessageNotice));
            MusicNoticeSet = (MusicSignalNotice) info.GetValue("MusicNoticeSet", typeof(MusicSignalNotice));
            SmsNoticeSet = (SmsSignalNotice) info.GetValue("SmsNoticeSet", typeof(SmsSignalNotice));
            TelegramNoticeSet = (TelegramNotice) info.GetValue("TelegramNoticeSet", typeof(TelegramNotice));
            SettingNoticesModels =
                (List<SettingNoticesModel>) info.GetValue("SettingNoticesModels", typeof(List<SettingNoticesModel>));
            TxtNoticeSet = (TxtxNoticeModel) info.GetValue("TxtNoticeSet", typeof(TxtxNoticeModel));
            // Enumerating the entries and matching by name avoids calling GetBoolean for a key
            // that is absent, which would throw. The loop visits every entry once.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "IsOpenMessageNoticeNewWindow")
                {
                    IsOpenMessageNoticeNewWindow = info.GetBoolean("IsOpenMessageNoticeNewWindow");
                }
            }
        }


        /// <summary>
        /// Reading the properties here creates any part that is still null, so saving never writes
        /// a null part and, as a side effect, fills those fields.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EmailNoticeSet", EmailNoticeSet);
            info.AddValue("MessageNoticeSet", MessageNoticeSet);
            info.AddValue("MusicNoticeSet", MusicNoticeSet);
            info.AddValue("SmsNoticeSet", SmsNoticeSet);
            info.AddValue("TelegramNoticeSet", TelegramNoticeSet);
            info.AddValue("SettingNoticesModels", SettingNoticesModels);
            info.AddValue("TxtNoticeSet", TxtNoticeSet);
            // This key is written last, and the constructor tolerates its absence, unlike the
            // other seven.
            info.AddValue("IsOpenMessageNoticeNewWindow", IsOpenMessageNoticeNewWindow);
        }
    }
}
