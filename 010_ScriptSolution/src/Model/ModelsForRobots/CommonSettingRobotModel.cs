/*
 * Holds two robot-wide on/off settings. Each setter stores the new value and raises a change
 * notification through RaisePropertyChanged only when the value differs from the current one.
 * GetObjectData stores both flags under their property names, and the serialization constructor
 * reads them back, so the key strings in the two methods must stay identical. The copy constructor
 * and Copy take both flags from another instance.
 */
using System;
using System.Runtime.Serialization;
using PRIVALIN.Resources;
using BelbeNor;

namespace ScriptSolution.Model.ModelsForRobots
{
    [Serializable]
    public class CommonSettingRobotModel : ViewModelBase, ISerializable
    {
        private bool _isAddTradesHandRobot;
        private bool _isClosePosAfterStopRobot;
        public bool IsAddTradesHandRobot
        {
            get => _isAddTradesHandRobot;

            set
            {
                // The equality check keeps a repeated assignment of the same value from raising a
                // notification.
                if (_isAddTradesHandRobot != value)
                {
                    _isAddTradesHandRobot = value;
                    RaisePropertyChanged("IsAddTradesHandRobot");
                }
            }
        }
        public bool IsClosePosAfterStopRobot
        {
            get => _isClosePosAfterStopRobot;

            set
            {
                if (_isClosePosAfterStopRobot != value)
                {
                    _isClosePosAfterStopRobot = value;
                    RaisePropertyChanged("IsClosePosAfterStopRobot");
                }
            }
        }
        #region ISerializable implemintation
        /// <summary>
        /// Keys written here must match those read in the serialization constructor, because
        /// GetBoolean throws a SerializationException for a key that is absent.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsAddTradesHandRobot", IsAddTradesHandRobot);
            info.AddValue("IsClosePosAfterStopRobot", IsClosePosAfterStopRobot);
        }
        #endregion
        #region Создание,сериализация,копия

        public CommonSettingRobotModel() { }

        /// <summary>
        /// копия.
        /// </summary>
        /// <param name="ttm"></param>
        public CommonSettingRobotModel(CommonSettingRobotModel ttm)
        {
            // Both assignments go through the setters on a new object, so only a flag that is true
            // in ttm differs from the default and raises a notification; ttm must not be null.
            IsAddTradesHandRobot = ttm.IsAddTradesHandRobot;
            IsClosePosAfterStopRobot = ttm.IsClosePosAfterStopRobot;
        }
        /// <summary>
        /// Unlike the copy constructor, this updates an existing instance in place, so views bound
        /// to it get notifications only for the flags that actually differ from ttm.
        /// </summary>
        public void Copy(CommonSettingRobotModel ttm)
        {
            IsAddTradesHandRobot = ttm.IsAddTradesHandRobot;
            IsClosePosAfterStopRobot = ttm.IsClosePosAfterStopRobot;
        }
        /// <summary>
        /// Конструтор сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CommonSettingRobotModel(SerializationInfo info,
            StreamingContext context)
        {
            IsAddTradesHandRobot = info.GetBoolean("IsAddTradesHandRobot");
            IsClosePosAfterStopRobot = info.GetBoolean("IsClosePosAfterStopRobot");
        }
        #endregion
    }
}
