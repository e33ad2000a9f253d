/*
 * Reads and writes the application's XML files with XmlSerializer, choosing the type and folder by
 * comparing a file key with the public static names. The strategy list and robot collections live
 * in a Stratetgy subfolder of the given path, while main settings and foreign instruments sit
 * directly in it. Templates, imports and exports follow their own path rules. Loads with a known
 * key do not throw: a missing or unreadable file yields an empty collection or a new default
 * object. Failed saves are ignored, except robot, import and export errors, which show a message
 * dialog.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using ModulSolution.Model;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.CommonSettings;

namespace ModulSolution.Config;

/// <summary>
/// Класс работы с конфигурационными файлами
/// </summary>
public class XmlHistory
{
    /// <summary>
    /// These keys are compared by value in GetXmlData and SetXmlData and also appended to a folder
    /// path, which is why they start with a backslash.
    /// </summary>
    public static string FilenameListStrategy = @"\ListStrategy.xml"; //имя списка стратегий
    public static string FileMainSettings = @"\MainSettings.xml"; //имя файла с основными настройками
    /// <summary>
    /// Only a selector for the three-argument overloads; the file name itself comes from their name
    /// argument.
    /// </summary>
    public static string FilenamRobotBaseCol = "RobotBase"; //префикс файла с параметрами робота
    public static string FileNameForeignInstrument = @"\ForeignInstruments.xml";

    /// <summary>
    /// Получение из файлов xml
    /// </summary>
    /// <param name="filename">имя файла</param>
    public static object GetXmlData(string filename, string pathSave)
    {
        // Example: pathSave C:\Data gives C:\Data\Stratetgy, so the strategy list is read from
        // C:\Data\Stratetgy\ListStrategy.xml.
        string pathAboutDop = pathSave + @"\Stratetgy";

        // This folder is created for every key, even for files that are then read from pathSave
        // itself.
        if (!Directory.Exists(pathAboutDop))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathAboutDop);
            dirInfo.Create();
        }

        if (filename == FilenameListStrategy)
        {
            try
            {
                if (File.Exists(pathAboutDop + filename))
                {
                    var deserializer = new XmlSerializer(typeof(List<StrategyParams>));
                    using var streamReader = new StreamReader(pathAboutDop + filename);
                    List<StrategyParams> dataRobots = new List<StrategyParams>();
                    // The result is copied into an ObservableCollection because History casts the
                    // returned object to that type.
                    dataRobots = (List<StrategyParams>)deserializer.Deserialize(streamReader);
                    var listStrategy = new ObservableCollection<StrategyParams>();

                    for (int i = 0; i < dataRobots.Count; i++)
                    {
                        listStrategy.Add(dataRobots[i]);
                    }

                    return listStrategy;
                }

                return new ObservableCollection<StrategyParams>();
            }
            catch (Exception)
            {
                // Any read or format error is treated like a missing file, so a corrupt list loads
                // as empty.
                return new ObservableCollection<StrategyParams>();
            }
        }


        // Main settings and foreign instruments are read from pathSave directly, e.g.
        // C:\Data\MainSettings.xml.
        pathAboutDop = pathSave;

        if (!Directory.Exists(pathAboutDop))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathAboutDop);
            dirInfo.Create();
        }


        if (filename == FileNameForeignInstrument)
        {
            try
            {
                if (File.Exists(pathAboutDop + filename))
                {
                    var deserializer = new XmlSerializer(typeof(List<ForeignInstrumentModel>));
                    using var streamReader = new StreamReader(pathAboutDop + filename);
                    List<ForeignInstrumentModel> dataForeignInstrumentModels = new List<ForeignInstrumentModel>();
                    dataForeignInstrumentModels = (List<ForeignInstrumentModel>)deserializer.Deserialize(streamReader);
                    var listForeignInstruments = new ObservableCollection<ForeignInstrumentModel>();

                    for (int i = 0; i < dataForeignInstrumentModels.Count; i++)
                    {
                        listForeignInstruments.Add(dataForeignInstrumentModels[i]);
                    }

                    return listForeignInstruments;
                }

                return new ObservableCollection<ForeignInstrumentModel>();
            }
            catch (Exception)
            {
                return new ObservableCollection<ForeignInstrumentModel>();
            }
        }

        if (filename == FileMainSettings)
        {
            try
            {
                if (File.Exists(pathAboutDop + filename))
                {
                    var deserializer = new XmlSerializer(typeof(MainSettingsModel));
                    using var streamReader = new StreamReader(pathAboutDop + filename);
                    return (MainSettingsModel)deserializer.Deserialize(streamReader);
                }

                return new MainSettingsModel();
            }
            catch (Exception)
            {
                return new MainSettingsModel();
            }
        }

        // Any other key, FilenamRobotBaseCol included, falls through to null; robot files go
        // through the overload that takes name.
        return null;
    }

    public static void SetXmlData(string filename, object list, string pathSave)
    {
        string pathAboutDop = pathSave + @"\Stratetgy";

        if (!Directory.Exists(pathAboutDop))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathAboutDop);
            dirInfo.Create();
        }

        // The branches are separate ifs, but a key matches at most one, so at most one file is
        // written per call.
        if (filename == FilenameListStrategy)
        {
            try
            {
                // The serializer is built for List<StrategyParams>, so list must be of that type;
                // any other type throws inside the try and the error is ignored.
                var serializer = new XmlSerializer(typeof(List<StrategyParams>));
                // A StreamWriter given only a path overwrites an existing file.
                using (StreamWriter fs = new StreamWriter(pathAboutDop + filename))
                {
                    serializer.Serialize(fs, list);
                }
            }
            catch
            {
                // ignored
            }
        }

        // Same folder rule as the reads: the remaining two files go directly into pathSave.
        pathAboutDop = pathSave;

        if (!Directory.Exists(pathAboutDop))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathAboutDop);
            dirInfo.Create();
        }

        if (filename == FileNameForeignInstrument)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(List<ForeignInstrumentModel>));
                using (StreamWriter fs = new StreamWriter(pathAboutDop + filename))
                {
                    serializer.Serialize(fs, list);
                }
            }
            catch
            {
                // ignored
            }
        }

        if (filename == FileMainSettings)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(MainSettingsModel));
                using (StreamWriter fs = new StreamWriter(pathAboutDop + filename))
                {
                    serializer.Serialize(fs, list);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Получение из файлов xml параметров робота
    /// </summary>
    /// <param name="filename">имя файла</param>
    public static object GetXmlData(string filename, string pathSave, string name)
    {
        // Shares the Stratetgy folder with the strategy list, but the file name is name, appended
        // with no separator, so name must carry its own leading backslash; e.g. name \R.xml gives
        // C:\Data\Stratetgy\R.xml.
        string pathAboutDop = pathSave + @"\Stratetgy";

        if (!Directory.Exists(pathAboutDop))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathAboutDop);
            dirInfo.Create();
        }

        if (filename == FilenamRobotBaseCol)
        {
            try
            {
                if (File.Exists(pathAboutDop + name))
                {
                    var deserializer = new XmlSerializer(typeof(List<BaseRobotModel>));
                    using var streamReader = new StreamReader(pathAboutDop + name);
                    List<BaseRobotModel> resultList = new List<BaseRobotModel>();
                    resultList = (List<BaseRobotModel>)deserializer.Deserialize(streamReader);
                    var collection = new ObservableCollection<BaseRobotModel>();

                    for (int i = 0; i < resultList.Count; i++)
                    {
                        // Each load gives every robot a fresh GuidRobotItem, so this identifier
                        // does not survive a save and reload.
                        resultList[i].GuidRobotItem = Guid.NewGuid();
                       
                        // Deals read into TradeDealsList are appended to
                        // StatisticRobot.TradeDealsList, and the top-level list is then emptied.
                        // For example, a robot read with 3 deals ends with those 3 added to its
                        // statistics and none left in TradeDealsList.
                        for (int index = 0; index < resultList[i].TradeDealsList.Count; index++)
                        {
                            resultList[i].StatisticRobot.TradeDealsList.Add(resultList[i].TradeDealsList[index]);
                        }
                        resultList[i].TradeDealsList.Clear();
                        collection.Add(resultList[i]);
                    }

                   
                    return collection;
                }

                return new ObservableCollection<BaseRobotModel>();
            }
            catch (Exception)
            {
                // Any failure while reading or moving deals discards every robot read so far and
                // returns an empty collection.
                return new ObservableCollection<BaseRobotModel>();
            }
        }

        return null;
    }

    public static void SetXmlData(string filename, object list, string pathSave, string name)
    {
        string pathAboutDop = pathSave + @"\Stratetgy";

        if (!Directory.Exists(pathAboutDop))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathAboutDop);
            dirInfo.Create();
        }

        if (filename == FilenamRobotBaseCol)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(List<BaseRobotModel>));

                // Written to the same Stratetgy-plus-name path that the three-argument GetXmlData
                // reads, so both calls must get the same name.
                using (StreamWriter fs = new StreamWriter(pathAboutDop + name))
                {
                    serializer.Serialize(fs, list);
                }
            }
            catch (Exception e)
            {
                // Unlike the settings and list saves, a failure here is reported to the user in a
                // dialog.
                new DialogMessage("Ошибка сохранения стратегии " + e.Message, LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }
    }

    /// <summary>
    /// Reads one BaseRobotModel, not a list, from pathImport and name joined as they are; no folder
    /// is created and the Stratetgy rule does not apply.
    /// </summary>
    public static object GetXmlDataTemplate(string pathImport, string name)
    {
        string pathAboutDop = pathImport;
        
        try
        {
            if (File.Exists(pathAboutDop+name))
            {
                var deserializer = new XmlSerializer(typeof(BaseRobotModel));
                using var streamReader = new StreamReader(pathAboutDop + name);
                var resultList = new BaseRobotModel();
                resultList = (BaseRobotModel) deserializer.Deserialize(streamReader);
                // A null from Deserialize is replaced by a new default model, so callers always
                // get an object.
                return resultList ?? new BaseRobotModel();
            }

            return new BaseRobotModel();
        }
        catch (Exception)
        {
            return new BaseRobotModel();
        }
    }

    public static void SetXmlDataTemplates(object list, string pathSave, string name)
    {
        // Appends Templates with no separator, so pathSave must end in one for the folder to sit
        // inside it: C:\Data\ with name A gives C:\Data\Templates\A.xml.
        string pathAboutDop = pathSave + "Templates";

        if (!Directory.Exists(pathAboutDop))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(pathAboutDop);
            dirInfo.Create();
        }
        
        try
        {
            var serializer = new XmlSerializer(typeof(BaseRobotModel));
            using (StreamWriter fs = new StreamWriter(pathAboutDop+@"\"+name+".xml"))
            {
                serializer.Serialize(fs, list);
            }
        }
        catch (Exception e)
        {
            // ignored
        }
    }

    /// <summary>
    /// Импорт настроек Риск-менеджера
    /// </summary>
    public static object GetXmlImportTamplates(string pathImport)
    {
        // pathImport is the full file path here. The result is a plain List<BaseRobotModel>, and
        // unlike the robot load, no GUIDs are renewed and no deals are moved.
        string pathAboutDop = pathImport;
        
        try
        {
            if (File.Exists(pathAboutDop))
            {
                var deserializer = new XmlSerializer(typeof(List<BaseRobotModel>));
                using var streamReader = new StreamReader(pathAboutDop);
                var resultList = new List<BaseRobotModel>();
                resultList = (List<BaseRobotModel>) deserializer.Deserialize(streamReader);
                return resultList;
            }

            return new List<BaseRobotModel>();
        }
        catch (Exception e)
        {
            // The error is shown to the user, then treated like a missing file.
            new DialogMessage("Ошибка импорта настроек стратегии " + e.Message, 
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            return new List<BaseRobotModel>();
        }
    }

    public static void SetXmlExportTamplates(object list, string pathSave, string name)
    {
        // The folder is not created here, so a missing folder ends in the error dialog; the file
        // written is pathSave\name.xml.
        string pathAboutDop = pathSave;

        try
        {
            var serializer = new XmlSerializer(typeof(List<BaseRobotModel>));
            using (StreamWriter fs = new StreamWriter(pathAboutDop+ "\\"+name+".xml"))
            {
                serializer.Serialize(fs, list);
            }
        }
        catch (Exception e)
        {
            new DialogMessage("Ошибка экспорта настроек стратегии " + e.Message,
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
        }
    }
}
