/*
 * Bundles a robot's order settings into one model that raises change notifications: open and close
 * order management, commission, common settings and chart-data settings. The model can be cloned,
 * copied in place, and saved through ISerializable. Each nested object is created lazily on first
 * read, so the getters return an instance even before anything is assigned. GetObjectData, the
 * copy constructor and Copy all rely on that. The copy constructor builds new nested objects from
 * the source's. Copy keeps this instance's own nested objects and calls Copy on each, so
 * references already held to them remain the live ones.
 */
using BelbeNor;
using ScriptSolution.Model.ModelsForRobots;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ScriptSolution.Model
{
    [Serializable]
    public class OrderOpenCloseTypeModel : ViewModelBase, ISerializable
    {
        /// <summary>
        /// GetObjectData does not write this property and neither copy path carries it. After
        /// deserialization or the copy constructor it is default(DateTime), and Copy leaves it
        /// unchanged.
        /// </summary>
        public DateTime LastTimeActivationDeactioan { get; set; }

        private int _timeChekcActivationDeaction;

        private ManagmentOrders _openManagmentOrders;

        private ManagmentOrders _closeManagmentOrders;

        private ComissionCommonModel _comissionCommon;

        private CommonSettingRobotModel _commonSetting;
        private ChartServiseModel _chartService;
        
        public int TimeChekcActivationDeaction
        {
            get => _timeChekcActivationDeaction; 
            set
            {
                if (_timeChekcActivationDeaction == value)
                    return;
                _timeChekcActivationDeaction = value;
                RaisePropertyChanged(nameof(TimeChekcActivationDeaction));
            }
        }

        public ComissionCommonModel ComissionCommon
        {
            // Reading a null field stores a new ComissionCommonModel, so even an assigned null is
            // replaced on the next read. The other nested settings below follow the same pattern.
            get => _comissionCommon ?? (_comissionCommon = new ComissionCommonModel()); 
            set
            {
                // Only a different reference counts as a change. Assigning the same instance
                // raises no notification, even if its contents were edited.
                if (ReferenceEquals(_comissionCommon, value))
                    return;
                _comissionCommon = value;
                RaisePropertyChanged(nameof(ComissionCommon));
            }
        }

        public ManagmentOrders OpenManagmentOrders
        {
            get => _openManagmentOrders ?? (_openManagmentOrders = new ManagmentOrders()); 
            set
            {
                if (ReferenceEquals(_openManagmentOrders, value))
                    return;
                _openManagmentOrders = value;
                RaisePropertyChanged(nameof(OpenManagmentOrders));
            }
        }

        public ManagmentOrders CloseManagmentOrders
        {
            get => _closeManagmentOrders ?? (_closeManagmentOrders = new ManagmentOrders()); 
            set
            {
                if (ReferenceEquals(_closeManagmentOrders, value))
                    return;
                _closeManagmentOrders = value;
                RaisePropertyChanged(nameof(CloseManagmentOrders));
            }
        }

        public CommonSettingRobotModel CommonSetting
        {
            get => _commonSetting ?? (_commonSetting = new CommonSettingRobotModel()); 
            set
            {
                if (ReferenceEquals(_commonSetting, value))
                    return;
                _commonSetting = value;
                RaisePropertyChanged(nameof(CommonSetting));
            }
        }

        /// <summary>
        /// Настройки данных графика робота (период загрузки свечей, реальные цены сделок)
        /// </summary>
        public ChartServiseModel ChartService
        {
            get => _chartService ?? (_chartService = new ChartServiseModel());
            set
            {
                if (ReferenceEquals(_chartService, value))
                    return;
                _chartService = value;
                RaisePropertyChanged(nameof(ChartService));
            }
        }

        /// <summary>
        /// Writes the nested objects through their getters, so each one is created first if needed
        /// and none is written as null. The keys are the property names that the deserializing
        /// constructor reads back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(TimeChekcActivationDeaction), TimeChekcActivationDeaction);
            info.AddValue(nameof(OpenManagmentOrders), OpenManagmentOrders);
            info.AddValue(nameof(CloseManagmentOrders), CloseManagmentOrders);
            info.AddValue(nameof(ComissionCommon), ComissionCommon);
            info.AddValue(nameof(CommonSetting), CommonSetting);
            info.AddValue(nameof(ChartService), ChartService);
        }

        public OrderOpenCloseTypeModel()
        {
        }
     
        /// <summary>
        /// A null order throws. Reading order's getters may create empty nested objects on the
        /// source itself before they are handed to the nested constructors.
        /// </summary>
        public OrderOpenCloseTypeModel(OrderOpenCloseTypeModel order)
        {
            TimeChekcActivationDeaction = order.TimeChekcActivationDeaction;
            OpenManagmentOrders = new ManagmentOrders(order.OpenManagmentOrders);
            CloseManagmentOrders = new ManagmentOrders(order.CloseManagmentOrders);
            ComissionCommon = new ComissionCommonModel(order.ComissionCommon);
            CommonSetting = new CommonSettingRobotModel(order.CommonSetting);
            ChartService = new ChartServiseModel(order.ChartService);
        }

        /// <summary>
        /// Updates in place. This instance's nested objects keep their identity and receive the
        /// source values through their own Copy, unlike the constructor above, which replaces them.
        /// </summary>
        public void Copy(OrderOpenCloseTypeModel order)
        {
            TimeChekcActivationDeaction = order.TimeChekcActivationDeaction;
            OpenManagmentOrders.Copy(order.OpenManagmentOrders);
            CloseManagmentOrders.Copy(order.CloseManagmentOrders);
            ComissionCommon.Copy(order.ComissionCommon);
            CommonSetting.Copy(order.CommonSetting);
            ChartService.Copy(order.ChartService);
        }

        /// <summary>
        /// Each of the six keys must be present. A stream lacking any of them makes the matching
        /// Get call throw SerializationException.
        /// </summary>
        public OrderOpenCloseTypeModel(SerializationInfo info, StreamingContext context)
        {
            TimeChekcActivationDeaction = info.GetInt32(nameof(TimeChekcActivationDeaction));
            OpenManagmentOrders = (ManagmentOrders)info.GetValue(nameof(OpenManagmentOrders), typeof(ManagmentOrders));
            CloseManagmentOrders = (ManagmentOrders)info.GetValue(nameof(CloseManagmentOrders), typeof(ManagmentOrders));
            ComissionCommon = (ComissionCommonModel)info.GetValue(nameof(ComissionCommon), typeof(ComissionCommonModel));
            CommonSetting = (CommonSettingRobotModel)info.GetValue(nameof(CommonSetting), typeof(CommonSettingRobotModel));
            ChartService = (ChartServiseModel)info.GetValue(nameof(ChartService), typeof(ChartServiseModel));
        }
    }
}
