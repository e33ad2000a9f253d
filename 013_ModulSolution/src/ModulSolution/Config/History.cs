/*
 * Acts as a typed front over XmlHistory: each method picks the matching file key, passes the
 * folder through and casts the object XmlHistory returns. Strategy lists, main settings, foreign
 * instruments and robot collections load as observable collections or a settings object. The
 * result is empty or default when the file is missing or unreadable. Saves first turn collections
 * into List<T>, since the serializers in XmlHistory are built for List<T>.
 */
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Linq;
using ModulSolution.Model;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.CommonSettings;

namespace ModulSolution.Config;

public class History
{
    public ObservableCollection<StrategyParams> Load(string path)
    {
        return GetStrategyParams(path);
    }

    /// <summary>
    /// Загружает список торговых стратегий из XML.
    /// </summary>
    /// <returns>Стратегии.</returns>
    private ObservableCollection<StrategyParams> GetStrategyParams(string path)
    {
        // The cast holds because this key always yields an ObservableCollection<StrategyParams>,
        // which is empty on a missing or unreadable file.
        return (ObservableCollection<StrategyParams>)XmlHistory.GetXmlData(XmlHistory.FilenameListStrategy, path);
    }

    public MainSettingsModel LoadMainSetting(string path)
    {
        return (MainSettingsModel)XmlHistory.GetXmlData(XmlHistory.FileMainSettings, path);
    }

    public ObservableCollection<ForeignInstrumentModel> LoadForeignInstruments(string path)
    {
        return (ObservableCollection<ForeignInstrumentModel>)XmlHistory.GetXmlData(XmlHistory.FileNameForeignInstrument, path);
    }

    public ObservableCollection<BaseRobotModel> LoadBaseRobotModel(string path, string name)
    {
        // Goes to the three-argument overload, where name, not the key, forms the file name under
        // the Stratetgy folder.
        return (ObservableCollection<BaseRobotModel>)XmlHistory.GetXmlData(XmlHistory.FilenamRobotBaseCol, path, name);
    }

    public void SaveForeignInstruments(ObservableCollection<ForeignInstrumentModel> symbolDetails, string path)
    {
        // ToList is needed because the serializer expects List<ForeignInstrumentModel>; a
        // mismatched type would fail inside XmlHistory's try block.
        XmlHistory.SetXmlData(XmlHistory.FileNameForeignInstrument, symbolDetails.ToList(), path);
    }

    public void Save(ObservableCollection<StrategyParams> stratParams, string path)
    {
        SetStrategyParams(stratParams, path);
    }

    /// <summary>
    /// Сохраняет список торговых стратегий в XML.
    /// </summary>
    /// <param name="dataRobots">Данные робота.</param>
    private void SetStrategyParams(IEnumerable<StrategyParams> dataRobots, string path)
    {
        XmlHistory.SetXmlData(XmlHistory.FilenameListStrategy, dataRobots.ToList(), path);
    }

    public void SaveMainSettingsModel(MainSettingsModel mainSettingsModel, string path)
    {
        XmlHistory.SetXmlData(XmlHistory.FileMainSettings, mainSettingsModel, path);
    }

    /// <summary>
    /// Сохраняет параметры роботов в ХML.
    /// </summary>
    /// <param name="stratParams">Параметры робота.</param>
    public void SaveBaseRobotModel(ObservableCollection<BaseRobotModel> stratParams, string path, string name)
    {
        // As with the other saves, the observable collection is turned into a List<T> to match the
        // serializer type.
        XmlHistory.SetXmlData(XmlHistory.FilenamRobotBaseCol, stratParams.ToList(), path, name);
    }
}
