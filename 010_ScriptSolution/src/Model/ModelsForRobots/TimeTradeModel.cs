/*
 * Holds a robot's trading-time settings: a flag named IgnorTimeExchange and a list of
 * TimeOpenPozModel time windows. The list property never returns null, because it creates an empty
 * list on first read when none is set. The copy constructor and Copy both build new
 * TimeOpenPozModel objects through CopyList. Serialization stores the whole list under one key,
 * and each element is written and read through its own ISerializable members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using BelbeNor;

namespace ScriptSolution.Model.ModelsForRobots
{
    [Serializable]
    public class TimeTradeModel:ViewModelBase, ISerializable
    {
        private bool _ignorTimeExchange;
        private List<TimeOpenPozModel> _timeOpenPozModelslist;
        public bool IgnorTimeExchange
        {
            get => _ignorTimeExchange;

            set
            {
                if (_ignorTimeExchange != value)
                {
                    _ignorTimeExchange = value;
                    RaisePropertyChanged("IgnorTimeExchange");
                }
            }
        }
        public List<TimeOpenPozModel> TimeOpenPozModelslist
        {
            // The null-coalescing assignment creates and keeps an empty list on first read, so
            // CopyList and GetObjectData never get null here; a null assigned through the setter
            // is replaced on the next read.
            get => _timeOpenPozModelslist ??= new List<TimeOpenPozModel>();
            set
            {
                // This compares references, so assigning a different list with the same items
                // still notifies, while adding or removing items in the current list raises
                // nothing.
                if (_timeOpenPozModelslist != value)
                {
                    _timeOpenPozModelslist = value;
                    RaisePropertyChanged("TimeOpenPozModelslist");
                }
            }
        }
        #region ISerializable implemintation
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TimeOpenPozModelslist", TimeOpenPozModelslist);
            info.AddValue("IgnorTimeExchange", IgnorTimeExchange);
        }
        #endregion
        #region Создание,сериализация,копия

        public TimeTradeModel() { }

        /// <summary>
        /// копия.
        /// </summary>
        /// <param name="ttm"></param>
        public TimeTradeModel(TimeTradeModel ttm)
        {
            IgnorTimeExchange = ttm.IgnorTimeExchange;
            // Copies the list and each time window, so an edit through either model stays in it.
            TimeOpenPozModelslist = CopyList(ttm.TimeOpenPozModelslist);
        }
        /// <summary>
        /// Replaces the list with a fresh copy instead of refilling the existing one, so the new
        /// reference raises a TimeOpenPozModelslist notification and the old list is left
        /// untouched.
        /// </summary>
        public void Copy(TimeTradeModel ttm)
        {
            IgnorTimeExchange = ttm.IgnorTimeExchange;
            TimeOpenPozModelslist = CopyList(ttm.TimeOpenPozModelslist);
        }
        /// <summary>
        /// Rebuilds each element with an object initializer that sets all eighteen TimeOpenPozModel
        /// properties, keeping the list order. A property added to TimeOpenPozModel must be added
        /// here too, or copies keep its default. Elements must not be null.
        /// </summary>
        private static List<TimeOpenPozModel> CopyList(List<TimeOpenPozModel> list)
        {
            return list.ConvertAll(t => new TimeOpenPozModel
            {
                IsUse = t.IsUse, TypeAction = t.TypeAction, Check = t.Check, TimeStart = t.TimeStart, TimeEnd = t.TimeEnd,
                IsClosePoz = t.IsClosePoz, IsKillOrdersForOpen = t.IsKillOrdersForOpen, IsKillOrdersForClose = t.IsKillOrdersForClose,
                TimeBeforeEnd = t.TimeBeforeEnd, IsMarket = t.IsMarket, IsTorgMonday = t.IsTorgMonday, IsTorgTuesday = t.IsTorgTuesday,
                IsTorgWednesday = t.IsTorgWednesday, IsTorgThursday = t.IsTorgThursday, IsTorgFriday = t.IsTorgFriday,
                IsTorgSaturday = t.IsTorgSaturday, IsTorgSunday = t.IsTorgSunday, DayTorg = t.DayTorg
            });
        }
        /// <summary>
        /// Конструтор сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public TimeTradeModel(SerializationInfo info,
            StreamingContext context)
        {
            IgnorTimeExchange = info.GetBoolean("IgnorTimeExchange");
            // The list comes back as a stored object graph whose TimeOpenPozModel elements are
            // rebuilt by their own serialization constructor.
            TimeOpenPozModelslist = (List<TimeOpenPozModel>)info.GetValue("TimeOpenPozModelslist", typeof(List<TimeOpenPozModel>));
        }
        #endregion
    }
}
