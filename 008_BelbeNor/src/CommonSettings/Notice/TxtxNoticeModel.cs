using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelbeNor.CommonSettings.Notice;

/// <summary>
/// Settings for writing signals to a text file. The Tag, Description and TestValue lists are kept
/// as parallel lists of strings.
/// </summary>
[Serializable]
public class TxtxNoticeModel : ViewModelBase, ISerializable
{
    /// <summary>
    /// Путь для записис в файл сигналов
    /// </summary>
    private string _pathToSave;

    /// <summary>
    /// Признак записи в файл сигналов
    /// </summary>
    private bool _isWriteSignalToFile;

    /// <summary>
    /// Формат записи в файл сигналов
    /// </summary>
    private string _formatSignal;

    /// <summary>
    /// Список тегов для форматированного доступа
    /// </summary>
    private List<string> _tag;

    /// <summary>
    /// Список описаний тегов
    /// </summary>
    private List<string> _description;

    /// <summary>
    /// Список тестовых значений тегов
    /// </summary>
    private List<string> _testValue;

    /// <summary>
    /// Признак записи в файл сигналов
    /// </summary>
    public bool IsWriteSignalToFile
    {
        get => _isWriteSignalToFile;
        set
        {
            if (_isWriteSignalToFile != value)
            {
                _isWriteSignalToFile = value;
                RaisePropertyChanged("IsWriteSignalToFile");
            }
        }
    }

    /// <summary>
    /// Формат записи в файл сигналов
    /// </summary>
    public string FormatSignal
    {
        get => _formatSignal;
        set
        {
            if (_formatSignal != value)
            {
                _formatSignal = value;
                RaisePropertyChanged("FormatSignal");
            }
        }
    }

    /// <summary>
    /// Путь для записис в файл сигналов
    /// </summary>
    public string PathToSave
    {
        get => _pathToSave;
        set
        {
            if (_pathToSave != value)
            {
                _pathToSave = value;
                RaisePropertyChanged("PathToSave");
            }
        }
    }

    /// <summary>
    /// Список тегов для форматированного доступа
    /// </summary>
    public List<string> Tag
    {
        // The getter never returns null. A null field is replaced by a new empty list on first
        // read, and no change notification is raised for it.
        get => _tag ??= new List<string>();
        set
        {
            // Only a reference change raises the notification. Adding to or removing from the same
            // list raises nothing.
            if (_tag != value)
            {
                _tag = value;
                RaisePropertyChanged("Tag");
            }
        }
    }
    
    /// <summary>
    /// Список описаний тегов
    /// </summary>
    public List<string> Description
    {
        get => _description ??= new List<string>();
        set
        {
            if (_description != value)
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }
    }
    
    /// <summary>
    /// Список тестовых значений тегов
    /// </summary>
    public List<string> TestValue
    {
        get => _testValue ??= new List<string>();
        set
        {
            if (_testValue != value)
            {
                _testValue = value;
                RaisePropertyChanged("TestValue");
            }
        }
    }
    
    public TxtxNoticeModel()
    {
    }

    /// <summary>
    /// FormatSignal and PathToSave are stored as they are. The format text is not checked against
    /// the tags here.
    /// </summary>
    public TxtxNoticeModel(SerializationInfo info, StreamingContext context)
    {
        PathToSave = info.GetString("PathToSave");
        FormatSignal = info.GetString("FormatSignal");
        IsWriteSignalToFile = info.GetBoolean("IsWriteSignalToFile");
        // A list saved as null is restored as null, but the getter turns it into an empty list on
        // first read.
        Tag = (List<string>) info.GetValue("Tag", typeof(List<string>));
        Description = (List<string>) info.GetValue("Description", typeof(List<string>));
        TestValue = (List<string>) info.GetValue("TestValue", typeof(List<string>));
    }
    
   
    /// <summary>
    /// Сериализация объекта
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("PathToSave", PathToSave);
        info.AddValue("FormatSignal", FormatSignal);
        info.AddValue("IsWriteSignalToFile", IsWriteSignalToFile);
        // The lists are read through their getters, so a null field is written as an empty list
        // rather than null.
        info.AddValue("Tag", Tag);
        info.AddValue("Description", Description);
        info.AddValue("TestValue", TestValue);
    }
}
