/*
 * Holds the login, address, port, auto-connect flag and a reconnect start/stop time as plain
 * read/write properties. Password is marked XmlIgnore, so XmlSerializer leaves it out when writing
 * and leaves it null when reading. The public parameterless constructor lets XmlSerializer create
 * instances.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Adapter.TransaqConnector.Settings
{
    [Serializable]
    public class Setting : ISerializable
    {
        private string _login;
        private string _password;
        private string _ipAdress;
        private string _port;
        private bool _saveSettings;

        public bool IsAutoConnect { get; set; }

        public DateTime TimeStartReconnect { get; set; }

        public DateTime TimeStopReconnect { get; set; }

        public bool SaveSettings
        {
            get { return _saveSettings; }
            set { _saveSettings = value; }
        }

        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this value out of any XML that XmlSerializer produces for the type.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string IpAdress
        {
            get { return _ipAdress; }
            set { _ipAdress = value; }
        }

        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        public Setting()
        {
        }
    }
}
