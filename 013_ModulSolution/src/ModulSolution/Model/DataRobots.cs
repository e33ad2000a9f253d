/*
 * Acts as a bindable store for the module's robots and strategy folders, with file work done by
 * one Config.History instance. SetRobotStratetgies turns the folder list into RobotsItem entries
 * by loading each strategy's saved robots from an XML file, and the save and load methods hand
 * foreign instruments and Logic's main settings to the same history object. ChangeLanguage
 * rebuilds day and action text on robots reached through Logic.RobotsItemList and
 * HistoryTestRobotList. The collection properties and Logic are created on first read, so reading
 * them never yields null.
 */
#region

using Adapter;
using Adapter.Config;
using ModulSolution.Config;
using ModulSolution.Logic;
using ModulSolution.View;
using ScriptSolution;
using ScriptSolution.Model;
using ScriptSolution.Model.Statistics;
using BelbeNor;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using ScriptSolution.Data;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor.Terminals;

#endregion

namespace ModulSolution.Model;

public class DataRobots : ViewModelBase
{
    /// <summary>
    /// Shared by every save and load method in this class.
    /// </summary>
    Config.History history = new Config.History();

    /// <summary>
    /// A plain field, so replacing the collection raises no change notification, unlike the
    /// properties below.
    /// </summary>
    public ObservableCollection<StratetgyListFolder> StratetgyModulsFolderList = new ObservableCollection<StratetgyListFolder>();

    public Dictionary<string, string> ContainerCodeDic = new Dictionary<string, string>();

    #region Properties

    ObservableCollection<ForeignInstrumentModel> _foreignInstrumentModelList;

    public ObservableCollection<ForeignInstrumentModel> ForeignInstrumentModelList
    {
        // Created on first read; the setter compares by reference, so assigning the same instance
        // raises nothing while a different instance with equal contents still notifies.
        get => _foreignInstrumentModelList ?? (_foreignInstrumentModelList = new ObservableCollection<ForeignInstrumentModel>());
        set
        {
            if (ReferenceEquals(_foreignInstrumentModelList, value))
                return;
            _foreignInstrumentModelList = value;
            RaisePropertyChanged("ForeignInstrumentModelList");
        }
    }

    List<BaseRobotModel> _historyTestRobotList;

    public List<BaseRobotModel> HistoryTestRobotList
    {
        get => _historyTestRobotList ?? (_historyTestRobotList = new List<BaseRobotModel>());
        set
        {
            if (ReferenceEquals(_historyTestRobotList, value))
                return;
            _historyTestRobotList = value;
            RaisePropertyChanged("HistoryTestRobotList");
        }
    }

    ObservableCollection<StratetgyListFolder> _stratetgyFolderList;

    public ObservableCollection<StratetgyListFolder> StratetgyFolderList
    {
        get => _stratetgyFolderList ?? (_stratetgyFolderList = new ObservableCollection<StratetgyListFolder>());
        set
        {
            if (ReferenceEquals(_stratetgyFolderList, value))
                return;
            _stratetgyFolderList = value;
            RaisePropertyChanged("StratetgyFolderList");
        }
    }

    LogicModuls _logic;

    public LogicModuls Logic
    {
        // SaveStrategyParam, SaveMainSetting and ChangeLanguage all go through this getter, so
        // they get a new LogicModuls if none was assigned.
        get => _logic ?? (_logic = new LogicModuls());
        set
        {
            if (ReferenceEquals(_logic, value))
                return;
            _logic = value;
            RaisePropertyChanged("Logic");
        }
    }

    ObservableCollection<RobotsItem> _robotsItemList;

    public ObservableCollection<RobotsItem> RobotsItemList
    {
        get => _robotsItemList ?? (_robotsItemList = new ObservableCollection<RobotsItem>());
        set
        {
            if (ReferenceEquals(_robotsItemList, value))
                return;
            _robotsItemList = value;
            RaisePropertyChanged("RobotsItemList");
        }
    }

    ObservableCollection<RobotsItem> _modulsItemList;

    public ObservableCollection<RobotsItem> ModulsItemList
    {
        get => _modulsItemList ?? (_modulsItemList = new ObservableCollection<RobotsItem>());
        set
        {
            if (ReferenceEquals(_modulsItemList, value))
                return;
            _modulsItemList = value;
            RaisePropertyChanged("ModulsItemList");
        }
    }

    #endregion

    #region Методы

    /// <summary>
    /// Перекидываем загруженные стратегии на форму
    /// </summary>
    /// <param name="foldersList"></param>
    public void SetRobotStratetgies(ObservableCollection<StratetgyListFolder> foldersList, string path)
    {
        // Guarantees a first folder so foldersList[0] below is valid; an empty input gets a Home
        // folder added to the caller's own collection.
        if (foldersList.Count == 0)
        {
            foldersList.Add(new StratetgyListFolder()
            {
                Name = EnumCategoryFolder.Home
            });
        }
        // An empty first folder gets a manual "Риск менеджер" strategy, so the loop below always
        // adds at least one RobotsItem.
        if (foldersList[0].StratetgyItemsList.Count == 0)
        {
            foldersList[0].StratetgyItemsList.Add(new StratetgyItem()
            {
                NameStratetgy = "Риск менеджер",
                TypeScript = EnumScript.Manual
            });
        }

        // Each strategy in every folder adds exactly one RobotsItem, appended without clearing
        // RobotsItemList first; for example, folders with 3 and 2 strategies add 5 items, and a
        // second call adds 5 more.
        foreach (var folder in foldersList)
        {
            foreach (var stratetgyItem in folder.StratetgyItemsList)
            {
                // The second argument is a backslash, the strategy name and ".xml", for example
                // "\Риск менеджер.xml", joined with path inside History.
                var listRobots = history.LoadBaseRobotModel(path, "\\" + stratetgyItem.NameStratetgy + ".xml");
                // A null or empty result still adds the strategy, which then exposes the lazily
                // created empty robot list.
                if (listRobots != null && listRobots.Count > 0)
                    RobotsItemList.Add(new RobotsItem()
                    {
                        Stratetgy = stratetgyItem,
                        BaseRobotModelList = listRobots
                    });
                else
                    RobotsItemList.Add(new RobotsItem()
                    {
                        Stratetgy = stratetgyItem
                    });
            }
        }
    }

    /// <summary>
    /// Перебор файлов
    /// </summary>
    /// <param name="startPath"></param>
    /// <returns></returns>
    List<string> GetRecursFiles(string startPath)
    {
        // Collects directory paths only, depth-first: each subdirectory is listed before its own
        // children, for example A, A\B, A\B\C, A\D.
        var r = new List<string>();
        // An exception in one call is swallowed there, so an unreadable directory contributes
        // nothing below it while its siblings are still listed, and an unreadable start path
        // returns an empty list.
        try
        {
            foreach (var file in Directory.GetDirectories(startPath))
            {
                r.Add(file);
                r.AddRange(GetRecursFiles(file));
            }
        }
        catch
        {
        }

        return r;
    }

    /// <summary>
    /// Сохранить иностранные инструменты модуля и настройки модуля
    /// </summary>
    /// <param name="path"></param>
    public void SaveStrategyParam(string path)
    {
        // Writes foreign instruments and then the main settings to the same path;
        // LoadStrategyParam restores only the instruments.
        history.SaveForeignInstruments(ForeignInstrumentModelList, path);
        history.SaveMainSettingsModel(Logic.MainSettingProp, path);
    }

    /// <summary>
    /// Сохранит настроки модуля
    /// </summary>
    /// <param name="path"></param>
    public void SaveMainSetting(string path) => history.SaveMainSettingsModel(Logic.MainSettingProp, path);

    /// <summary>
    /// Загружает иностранные инструменты
    /// </summary>
    /// <param name="path"></param>
    public void LoadStrategyParam(string path)
    {
        // Replaces the whole collection through the setter, so bindings are notified; a null
        // result makes the next read produce a fresh empty collection.
        ForeignInstrumentModelList = history.LoadForeignInstruments(path);
    }

    public void LoadTestStrategy(string path)
    {
    }

    /// <summary>
    /// Открыть окно стакана
    /// </summary>
    /// <param name="term"></param>
    public void OpenStakan(AllTerminals term)
    {
        // Each call creates and shows a new non-modal DOM window; earlier ones remain open.
        var stakan = new DOM(term, this);
        stakan.Show();
    }

    /// <summary>
    ///     Перевод роботов на другой язык
    /// </summary>
    public void ChangeLanguage()
    {
        // Walks Logic.RobotsItemList, which is a separate collection from the RobotsItemList that
        // SetRobotStratetgies fills; every time row and risk condition of each robot rebuilds its
        // text.
        foreach (var robotsItem in Logic.RobotsItemList)
            foreach (var robot in robotsItem.BaseRobotModelList)
            {
                for (int j = robot.TimeTradeModel.TimeOpenPozModelslist.Count - 1; j >= 0; j--)
                    robot.TimeTradeModel.TimeOpenPozModelslist[j].SetTradeDays();
                for (int j = robot.RiskRobotModel.Conditions.Count - 1; j >= 0; j--)
                    robot.RiskRobotModel.Conditions[j].SetActionString();
            }

        // Robots held for history tests get the same refresh.
        foreach (var robot in HistoryTestRobotList)
        {
            for (int j = robot.TimeTradeModel.TimeOpenPozModelslist.Count - 1; j >= 0; j--)
                robot.TimeTradeModel.TimeOpenPozModelslist[j].SetTradeDays();
            for (int j = robot.RiskRobotModel.Conditions.Count - 1; j >= 0; j--)
                robot.RiskRobotModel.Conditions[j].SetActionString();
        }
    }

    #endregion  Методы

    #region Delegats

    public delegate void CreateStartegyForTest(StratetgyItem strategyParams, BaseRobotModel robotModel);

    public event CreateStartegyForTest OnCreateStartegyForTest;

    /// <summary>
    /// The null-conditional call makes this a no-op when nothing is subscribed.
    /// </summary>
    public void Raise_CreateStartegyForTest(StratetgyItem strategyParams, BaseRobotModel robotModel)
    {
        OnCreateStartegyForTest?.Invoke(strategyParams, robotModel);
    }
    #endregion
}
