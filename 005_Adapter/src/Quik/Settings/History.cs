using System.Collections.Generic;
using System.Collections.ObjectModel;
using Adapter.Model;
using BelbeNor.Table;

namespace Adapter.Quik.Settings
{
    /// <summary>
    /// Keeps the QUIK terminals (QuikSettings.xml) and the DDE order book channels (QuikDdeGlass.xml)
    /// </summary>
    class History
    {
        private readonly Data _data;
        private readonly string _path;

        public History(Data data, string path)
        {
            _data = data;
            _path = path;
        }

        public ObservableCollection<DdeGlass> GetDdeGlass()
        {
            return (ObservableCollection<DdeGlass>)XmlHistory.GetXmlData(XmlHistory.FilenameDdeGlass, _path);
        }

        /// <summary>
        /// The saved terminals go into the same collection, so its holders see them.
        /// </summary>
        public void Load()
        {
            _data.T2QItems.Clear();
            foreach (var item in (QuikItems)XmlHistory.GetXmlData(XmlHistory.FilenameQuikitems, _path))
                _data.T2QItems.Add(item);
        }

        public void Save()
        {
            XmlHistory.SetXmlData(XmlHistory.FilenameQuikitems, _data.T2QItems, _path);
            XmlHistory.SetXmlData(XmlHistory.FilenameDdeGlass, new List<DdeGlass>(_data.ddeServer.DdeGlassChannelList), _path);
        }
    }
}
