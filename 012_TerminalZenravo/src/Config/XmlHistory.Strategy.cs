/*
 * Strategy folder settings are read from XML as a plain list and returned wrapped in an
 * ObservableCollection; when the file is missing, the collection is empty.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using ModulSolution.Model;

namespace TerminalZenravo.Config
{
    public static partial class XmlHistory
    {
        /// <summary>
        /// Папки стратегий: сохраняются списком, читаются коллекцией для DataRobots.StratetgyFolderList.
        /// </summary>
        static partial void ReadStrategyParam(string path, ref object data)
        {
            var list = new List<StratetgyListFolder>();
            if (File.Exists(path))
            {
                using var reader = new StreamReader(path);
                list = (List<StratetgyListFolder>)new XmlSerializer(typeof(List<StratetgyListFolder>)).Deserialize(reader);
            }
            // The result goes out through the ref parameter because a partial method cannot return
            // a value.
            data = new ObservableCollection<StratetgyListFolder>(list);
        }
    }
}
