/*
 * Pairs one strategy with its robots and their statistics for binding. All three properties are
 * created on first read, so an item built with only Stratetgy set, as DataRobots does when no
 * saved robots load, still exposes an empty robot list and a new statistics object. Setters
 * compare by reference and notify under the property name.
 */
#region

using ScriptSolution.Model;
using ScriptSolution.Model.Statistics;
using BelbeNor;
using System.Collections.ObjectModel;

#endregion

namespace ModulSolution.Model;

public class RobotsItem : ViewModelBase
{
    ObservableCollection<BaseRobotModel> _baseRobotModelList;

    public ObservableCollection<BaseRobotModel> BaseRobotModelList
    {
        get => _baseRobotModelList ?? (_baseRobotModelList = new ObservableCollection<BaseRobotModel>());
        set
        {
            if (ReferenceEquals(_baseRobotModelList, value))
                return;
            _baseRobotModelList = value;
            RaisePropertyChanged("BaseRobotModelList");
        }
    }

    StratetgyItem _stratetgy;

    public StratetgyItem Stratetgy
    {
        get => _stratetgy ?? (_stratetgy = new StratetgyItem());
        set
        {
            if (ReferenceEquals(_stratetgy, value))
                return;
            _stratetgy = value;
            RaisePropertyChanged("Stratetgy");
        }
    }

    StatisticRobotsModel _statistcRobots;

    public StatisticRobotsModel StatistcRobots
    {
        get => _statistcRobots ?? (_statistcRobots = new StatisticRobotsModel());
        set
        {
            if (ReferenceEquals(_statistcRobots, value))
                return;
            _statistcRobots = value;
            RaisePropertyChanged("StatistcRobots");
        }
    }
}
