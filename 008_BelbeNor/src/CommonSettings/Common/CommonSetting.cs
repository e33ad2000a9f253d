using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Common
{
    /// <summary>
    /// общие настройки
    /// </summary>
    [Serializable]
    public class CommonSetting : ViewModelBase, ISerializable
    {
        /// <summary>
        /// кол-во заявок в состоянии неизвестно для остановки
        /// </summary>
        private int _countOrderUnknowForStop;
        /// <summary>
        /// кол-во заявок в состоянии неизвестно для остановки
        /// </summary>
        public int СountOrderUnknowForStop
        {
            get { return _countOrderUnknowForStop; }
            set
            {
                if (_countOrderUnknowForStop != value)
                {
                    _countOrderUnknowForStop = value;
                    // The property name begins with a Cyrillic "С", and the string passed here has
                    // to keep that exact character or bindings to the property will not update.
                    RaisePropertyChanged("СountOrderUnknowForStop");
                }
            }
        }

        /// <summary>
        /// путь к папке для выгрузки данных в шаблоны
        /// </summary>
        private string _pathExportTemplate;
        /// <summary>
        /// путь к папке для выгрузки данных в шаблоны
        /// </summary>
        public string PathExportTemplate
        {
            get { return _pathExportTemplate; }
            set
            {
                if (_pathExportTemplate != value)
                {
                    _pathExportTemplate = value;
                    RaisePropertyChanged("PathExportTemplate");
                }
            }
        }

        /// <summary>
        /// проверок обновлений
        /// </summary>
        private bool _checkAutoUpdate;
        /// <summary>
        /// проверок обновлений
        /// </summary>
        public bool CheckAutoUpdate
        {
            get { return _checkAutoUpdate; }
            set
            {
                if (_checkAutoUpdate != value)
                {
                    _checkAutoUpdate = value;
                    RaisePropertyChanged("CheckAutoUpdate");
                }
            }
        }

        /// <summary>
        /// проверка пре-релиза обновлений
        /// </summary>
        private bool _checkDebugUpdate;
        /// <summary>
        /// проверка пре-релиза обновлений
        /// </summary>
        public bool CheckDebugUpdate
        {
            get { return _checkDebugUpdate; }
            set
            {
                if (_checkDebugUpdate != value)
                {
                    _checkDebugUpdate = value;
                    RaisePropertyChanged("CheckDebugUpdate");
                }
            }
        }

        /// <summary>
        /// сохранение список сделок по счету для робота
        /// </summary>
        private bool _isSaveTradeListInRobot;
        /// <summary>
        /// сохранение список сделок по счету для робота
        /// </summary>
        public bool IsSaveTradeListInRobot
        {
            get { return _isSaveTradeListInRobot; }
            set
            {
                if (_isSaveTradeListInRobot != value)
                {
                    _isSaveTradeListInRobot = value;
                    RaisePropertyChanged("IsSaveTradeListInRobot");
                }
            }
        }

        /// <summary>
        /// список обновлений
        /// </summary>
        private List<string> _listUpdate;
        /// <summary>
        /// автоматическая загрузка из файла
        /// </summary>
        private bool _isAutoLoadFile;
        /// <summary>
        /// путь для автоматической загрузки из файла
        /// </summary>
        private string _pathLoadFile;
        /// <summary>
        /// последнее время создания файла
        /// </summary>
        private string _lastTimeCreateFile;
        /// <summary>
        /// список обновлений
        /// </summary>
        public List<string> ListUpdate
        {
            get { return _listUpdate ?? (_listUpdate = new List<string>()); }
            set
            {
                if (_listUpdate != value)
                {
                    _listUpdate = value;
                    RaisePropertyChanged("ListUpdate");
                }
            }
        }

        /// <summary>
        /// тема
        /// </summary>
        private Ex.UI.Kit.ExThemeManager.Themes _theme;

        /// <summary>
        /// тема
        /// </summary>
        public Ex.UI.Kit.ExThemeManager.Themes Theme
        {
            get { return _theme; }
            set
            {
                if (_theme != value)
                {
                    // The Theme setter raises no PropertyChanged, so bindings do not see a change
                    // made after the view reads it.
                    _theme = value;
                }
            }
        }

        /// <summary>
        /// lite-версия
        /// </summary>
        private bool _isLiteVersion;

        /// <summary>
        /// lite-версия
        /// </summary>
        public bool IsLiteVersion
        {
            get { return _isLiteVersion; }
            set
            {
                if (_isLiteVersion != value)
                {
                    // This setter also raises no PropertyChanged, so UI bound to IsLiteVersion
                    // does not refresh on change.
                    _isLiteVersion = value;
                }
            }
        }

        /// <summary>
        /// конструктор
        /// </summary>
        public CommonSetting()
        {
        }

        /// <summary>
        /// конструктор десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CommonSetting(SerializationInfo info, StreamingContext context)
        {
            // СountOrderUnknowForStop is read only when present, so settings saved without it keep 0.
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "CountOrderUnknowForStop")
                    СountOrderUnknowForStop = Convert.ToInt32(entry.Value);
            }
            CheckAutoUpdate = info.GetBoolean("CheckAutoUpdate");
            CheckDebugUpdate = info.GetBoolean("CheckDebugUpdate");
            IsSaveTradeListInRobot = info.GetBoolean("IsSaveTradeListInRobot");
            PathExportTemplate = info.GetString("PathExportTemplate");
            IsAutoLoadFile = info.GetBoolean("IsAutoLoadFile");
            PathLoadFile = info.GetString("PathLoadFile");
            LastTimeCreateFile = info.GetString("LastTimeCreateFile");
            // A null stored list stays null in the field and the getter then returns a new empty
            // list.
            ListUpdate = (List<string>)info.GetValue("ListUpdate", typeof(List<string>));
            // Theme is saved as the enum object, so the Themes type must still be loadable when
            // the settings are read.
            Theme = (Ex.UI.Kit.ExThemeManager.Themes)info.GetValue("Theme", typeof(Ex.UI.Kit.ExThemeManager.Themes));
            IsLiteVersion = info.GetBoolean("IsLiteVersion");
        }

        /// <summary>
        /// автоматическая загрузка из файла
        /// </summary>
        public bool IsAutoLoadFile
        {
            get { return _isAutoLoadFile; }
            set
            {
                if (_isAutoLoadFile != value)
                {
                    _isAutoLoadFile = value;
                    RaisePropertyChanged("IsAutoLoadFile");
                }
            }
        }

        /// <summary>
        /// путь для автоматической загрузки из файла
        /// </summary>
        public string PathLoadFile
        {
            get { return _pathLoadFile; }
            set
            {
                if (_pathLoadFile != value)
                {
                    _pathLoadFile = value;
                    RaisePropertyChanged("PathLoadFile");
                }
            }
        }

        /// <summary>
        /// последнее время создания файла
        /// </summary>
        public string LastTimeCreateFile
        {
            get { return _lastTimeCreateFile; }
            set
            {
                if (_lastTimeCreateFile != value)
                {
                    _lastTimeCreateFile = value;
                    RaisePropertyChanged("LastTimeCreateFile");
                }
            }
        }

        /// <summary>
        /// сериализация
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key set here must match the reads in the deserialization constructor, or loading
            // throws SerializationException for a missing key.
            info.AddValue("CheckAutoUpdate", CheckAutoUpdate);
            info.AddValue("CheckDebugUpdate", CheckDebugUpdate);
            info.AddValue("IsSaveTradeListInRobot", IsSaveTradeListInRobot);
            info.AddValue("PathExportTemplate", PathExportTemplate);
            info.AddValue("IsAutoLoadFile", IsAutoLoadFile);
            info.AddValue("PathLoadFile", PathLoadFile);
            // ListUpdate goes through its getter, so a null list is saved as an empty one.
            info.AddValue("ListUpdate", ListUpdate);
            info.AddValue("LastTimeCreateFile", LastTimeCreateFile);
            info.AddValue("Theme", Theme);
            info.AddValue("IsLiteVersion", IsLiteVersion);
            info.AddValue("CountOrderUnknowForStop", СountOrderUnknowForStop);
        }
    }
}
