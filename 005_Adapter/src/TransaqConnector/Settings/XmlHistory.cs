/*
 * Reads and writes the connector's two XML settings files and picks the serializer type by which
 * file-name constant is passed in. Both methods first create the folder if it is missing. They
 * then join folder and name by plain concatenation, which is why each name starts with a
 * backslash. A missing or unreadable file on read yields a new empty object, and writing swallows
 * every error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using BelbeNor.CommonSettings.Terminals;

namespace Adapter.TransaqConnector.Settings
{
    class XmlHistory
    {
        /// <summary>
        /// The fields are static but not readonly, and both methods compare against their current
        /// values, so changing one changes which file name selects which type.
        /// </summary>
        public static string FilenameTrConItemSetting = "\\TransaqConnectorSetting.xml";
        public static string FilenameTrConCommonSetting = "\\TransaqConnectorCommonSetting.xml";


        /// <summary>
        /// Returns a TrConSettingModel for the common-settings name, a List&lt;TrConItem&gt; for
        /// the item name and null for any other name. For example, pathSave "Cfg" with the item
        /// constant reads "Cfg\TransaqConnectorSetting.xml".
        /// </summary>
        public static object GetXmlData(string filename, string pathSave)
        {
            string pathToLog = pathSave;

            // The folder is created even on a read, so a later write to the same folder finds it
            // present.
            if (!Directory.Exists(pathToLog))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(pathToLog);
                dirInfo.Create();
            }

            if (filename == FilenameTrConCommonSetting)
            {
                try
                {
                    if (File.Exists(pathToLog + filename))
                    {
                        XmlSerializer deserializer = new XmlSerializer(typeof(TrConSettingModel));
                        using (System.IO.StreamReader stream = new System.IO.StreamReader(pathToLog + filename))
                        {
                            return (TrConSettingModel)deserializer.Deserialize(stream);
                        }
                    }
                    else
                        return new TrConSettingModel();
                }
                catch
                {
                    // Deserialize reports malformed XML as InvalidOperationException, and that or
                    // any I/O error falls back to default settings.
                    return new TrConSettingModel();
                }
            }

            if (filename == FilenameTrConItemSetting)
            {
                try
                {
                    if (File.Exists(pathToLog + filename))
                    {
                        XmlSerializer deserializer = new XmlSerializer(typeof(List<Adapter.TransaqConnector.Model.TrConItem>));
                        using (System.IO.StreamReader stream = new System.IO.StreamReader(pathToLog + filename))
                        {
                            return (List<Adapter.TransaqConnector.Model.TrConItem>)deserializer.Deserialize(stream);
                        }
                    }
                    else
                        return new List<Adapter.TransaqConnector.Model.TrConItem>();
                }
                catch (Exception)
                {
                    // Same fallback as for the common file, so callers always get a list, possibly
                    // empty, for this name.
                    return new List<Adapter.TransaqConnector.Model.TrConItem>();
                }
            }

            return null;
        }

        /// <summary>
        /// Serializes list with the serializer chosen by filename; StreamWriter creates the file or
        /// overwrites an existing one, and an unrecognised name writes nothing.
        /// </summary>
        public static void SetXmlData(string filename, Object list, string pathSave)
        {
            string pathToLog = pathSave;

            if (!Directory.Exists(pathToLog))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(pathToLog);
                dirInfo.Create();
            }

            if (filename == FilenameTrConCommonSetting)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(TrConSettingModel));
                    using (System.IO.StreamWriter stream =
                        new System.IO.StreamWriter(pathToLog + filename))
                    {
                        // list must be a TrConSettingModel here, and any exception is caught and
                        // dropped, so the caller gets no signal that a save failed.
                        serializer.Serialize(stream, list);
                    }
                }
                catch { }
            }

            if (filename == FilenameTrConItemSetting)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<Adapter.TransaqConnector.Model.TrConItem>));
                    using (System.IO.StreamWriter stream =
                        new System.IO.StreamWriter(pathToLog + filename))
                    {
                        // list must be a List<TrConItem> here, and errors are swallowed as in the
                        // branch above.
                        serializer.Serialize(stream, list);
                    }
                }
                catch { }
            }
        }
    }
}
