/*
 * Loads and saves the two Transaq connector settings files for one connector object and folder.
 * Load replaces the connector's common settings and item list with what XmlHistory reads, and Save
 * writes those same two objects back. The file-name constant passed to XmlHistory decides which
 * type is read or written.
 */
using System.Collections.Generic;
using Adapter.TransaqConnector.Model;
using BelbeNor.CommonSettings.Terminals;

namespace Adapter.TransaqConnector.Settings
{
    class History
    {
        private TransaqConnectorClass _trCon;
        private readonly string _path;

        public History(TransaqConnectorClass trCon, string path)
        {
            _trCon = trCon;
            _path = path;
        }

        public void Load()
        {
            _trCon.commonSetting = GetTrCommonSettings();
            _trCon.DataProvider.TrConItemslist = GetTrConItemsSettings();
        }

        private TrConSettingModel GetTrCommonSettings()
        {
            // The cast matches the type XmlHistory builds for this file name, and a missing or
            // unreadable file yields a new default object rather than null.
            return (TrConSettingModel)XmlHistory.GetXmlData(XmlHistory.FilenameTrConCommonSetting, _path);
        }

        private List<TrConItem> GetTrConItemsSettings()
        {
            return (List<TrConItem>)XmlHistory.GetXmlData(XmlHistory.FilenameTrConItemSetting, _path);
        }

        public void Save()
        {
            SetTrConCommonSettings(_trCon.commonSetting);
            SetTrConSettings(_trCon.DataProvider.TrConItemslist);
        }

        private void SetTrConCommonSettings(TrConSettingModel set)
        {
            XmlHistory.SetXmlData(XmlHistory.FilenameTrConCommonSetting, set, _path);
        }

        private void SetTrConSettings(List<TrConItem> set)
        {
            XmlHistory.SetXmlData(XmlHistory.FilenameTrConItemSetting, set, _path);
        }
    }
}
