/*
 * Holds a sender mailbox, its password, the mail server, port, a display name, the recipient
 * address and an SSL flag as change-notifying properties, and saves and restores all seven through
 * custom serialization. Each setter stores a value and calls the base class's RaisePropertyChanged
 * only when the value really differs. GetObjectData writes each property under a fixed key, and
 * the serialization constructor reads the same keys back through the setters, so the key strings
 * in both places must stay identical.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Notice
{
    /// <summary>
    /// Because it is marked serializable and implements ISerializable, a formatter saves it by
    /// calling GetObjectData and loads it through the (SerializationInfo, StreamingContext)
    /// constructor rather than copying fields directly.
    /// </summary>
    [Serializable]
    public class EmailNotice : ViewModelBase, ISerializable
    {
        /// <summary>
        ///     Почта отправителя
        /// </summary>
        private string _mailFrom;

        /// <summary>
        ///     Праоль к почте отправителя
        /// </summary>
        private string _mailPassword;

        /// <summary>
        ///     Порт
        /// </summary>
        private int _mailPort;

        /// <summary>
        ///     SMPT server почты отправителя
        /// </summary>
        private string _mailServer;

        /// <summary>
        ///     Имя
        /// </summary>
        private string _mailName;

        /// <summary>
        ///     Почта receptor
        /// </summary>
        private string _mailTo;


        /// <summary>
        ///     Использовать ssl
        /// </summary>
        private bool _useSsl;

        /// <summary>
        ///     Почта отправителя
        /// </summary>
        public string MailFrom
        {
            get => _mailFrom;
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notification, even if it is a different instance; assigning null over null also
                // stays quiet.
                if (_mailFrom != value)
                {
                    _mailFrom = value;
                    // Listeners match on this literal name, so it has to equal the property name.
                    RaisePropertyChanged("MailFrom");
                }
            }
        }

        /// <summary>
        ///     Праоль к почте отправителя
        /// </summary>
        public string MailPassword
        {
            get => _mailPassword;
            set
            {
                if (_mailPassword != value)
                {
                    _mailPassword = value;
                    RaisePropertyChanged("MailPassword");
                }
            }
        }

        /// <summary>
        ///     Порт
        /// </summary>
        public int MailPort
        {
            get => _mailPort;
            set
            {
                // The port is a plain int with no range check, and a new instance holds 0 until it
                // is set or loaded.
                if (_mailPort != value)
                {
                    _mailPort = value;
                    RaisePropertyChanged("MailPort");
                }
            }
        }

        /// <summary>
        ///     SMPT server почты отправителя
        /// </summary>
        public string MailServer
        {
            get => _mailServer;
            set
            {
                if (_mailServer != value)
                {
                    _mailServer = value;
                    RaisePropertyChanged("MailServer");
                }
            }
        }

        /// <summary>
        ///     Имя
        /// </summary>
        public string MailName
        {
            get => _mailName;
            set
            {
                if (_mailName != value)
                {
                    _mailName = value;
                    RaisePropertyChanged("MailName");
                }
            }
        }

        /// <summary>
        ///     Почта receptor
        /// </summary>
        public string MailTo
        {
            get => _mailTo;
            set
            {
                if (_mailTo != value)
                {
                    _mailTo = value;
                    RaisePropertyChanged("MailTo");
                }
            }
        }


        /// <summary>
        ///     Использовать ssl
        /// </summary>
        public bool UseSsl
        {
            get => _useSsl;
            set
            {
                if (_useSsl != value)
                {
                    _useSsl = value;
                    RaisePropertyChanged("UseSsl");
                }
            }
        }

        /// <summary>
        /// A new instance has every string null, the port 0 and UseSsl false.
        /// </summary>
        public EmailNotice()
        {
        }

        /// <summary>
        /// Each key is read through its property setter. GetString, GetInt32 and GetBoolean throw a
        /// SerializationException when a key is absent, so data lacking any of these seven keys
        /// fails to load.
        /// </summary>
        public EmailNotice(SerializationInfo info, StreamingContext context)
        {
            MailFrom = info.GetString("MailFrom");
            MailPassword = info.GetString("MailPassword");
            MailPort = info.GetInt32("MailPort");
            MailServer = info.GetString("MailServer");
            MailName = info.GetString("MailName");
            MailTo = info.GetString("MailTo");
            UseSsl = info.GetBoolean("UseSsl");
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("MailFrom", MailFrom);
            // The password is written under its own key like every other value, with no
            // transformation here.
            info.AddValue("MailPassword", MailPassword);
            info.AddValue("MailPort", MailPort);
            info.AddValue("MailServer", MailServer);
            info.AddValue("MailName", MailName);
            info.AddValue("MailTo", MailTo);
            info.AddValue("UseSsl", UseSsl);
        }
    }
}
