/*
 * Stores four change-notifying settings (a script flag, a save path, a thread count and a script
 * name) and saves and loads them through custom serialization, with matching key strings in
 * GetObjectData and the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.PortfelTest
{
    [Serializable]
    public class PortfelTestSettingModel : ViewModelBase, ISerializable
    {
        private bool _useScriptForPortfelOptimization;
        private string _pathSave;
        /// <summary>
        /// CountThreads accepts any int, including 0 or negative values, and nothing here clamps
        /// it.
        /// </summary>
        private int _countThreads;
        private string _nameScript;

        /// <summary>
        ///     Использовать скрипт для обработки результатов оптимизации
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public bool UseScriptForPortfelOptimization
        {
            get => _useScriptForPortfelOptimization;
            set
            {
                // A notification is raised only on an actual change of the flag.
                if (_useScriptForPortfelOptimization != value)
                {
                    _useScriptForPortfelOptimization = value;
                    RaisePropertyChanged("UseScriptForPortfelOptimization");
                }
            }
        }

        public string PathSave
        {
            get => _pathSave;
            set
            {
                if (_pathSave != value)
                {
                    _pathSave = value;
                    RaisePropertyChanged("PathSave");
                }
            }
        }

        /// <summary>
        ///     Количество параллельных потоков выполнения
        /// </summary>
        public int CountThreads
        {
            get => _countThreads;
            set
            {
                if (_countThreads != value)
                {
                    _countThreads = value;
                    RaisePropertyChanged("CountThreads");
                }
            }
        }

        /// <summary>
        ///     Имя скрипта для окончательной обработки результатов тестирования/оптимизации
        /// </summary>
        public string NameScript
        {
            get => _nameScript;
            set
            {
                if (_nameScript != value)
                {
                    _nameScript = value;
                    RaisePropertyChanged("NameScript");
                }
            }
        }

        /// <summary>
        /// New instances start with the flag false, both strings null and the thread count 0.
        /// </summary>
        public PortfelTestSettingModel()
        {
        }

        /// <summary>
        /// Each of the four keys must exist in the data, because GetBoolean, GetString and GetInt32
        /// throw a SerializationException for a missing name. Values pass through the setters, so
        /// their change checks run against the default field values.
        /// </summary>
        public PortfelTestSettingModel(SerializationInfo info, StreamingContext context)
        {
            UseScriptForPortfelOptimization = info.GetBoolean("UseScriptForPortfelOptimization");
            PathSave = info.GetString("PathSave");
            CountThreads = info.GetInt32("CountThreads");
            NameScript = info.GetString("NameScript");
        }

        /// <summary>
        /// The key strings must stay in step with the constructor; renaming one side alone breaks
        /// loading of saved settings.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("UseScriptForPortfelOptimization", UseScriptForPortfelOptimization);
            info.AddValue("PathSave", PathSave);
            info.AddValue("CountThreads", CountThreads);
            info.AddValue("NameScript", NameScript);
        }
    }
}
