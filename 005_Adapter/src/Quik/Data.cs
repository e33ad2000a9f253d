using System.Collections.Generic;
using System.Collections.ObjectModel;
using Adapter.Model;
using Adapter.Model.Tables;
using Adapter.Quik.Providers;
using BelbeNor;
using BelbeNor.Table;

namespace Adapter.Quik
{
    /// <summary>
    /// Хранит данные поступающие из Квика
    /// </summary>
    class Data : ViewModelBase
    {
        /// <summary>
        /// Created lazily on first read, so the getter never returns null unless null is assigned
        /// through the setter.
        /// </summary>
        private List<Glass> _glassess;

        /// <summary>
        /// Колдбак из Квика из стакана заявок
        /// </summary>
        public List<Glass> Glassess
        {
            get => _glassess ?? ( _glassess = new List<Glass>() );
            set
            {
                // Assigning the same list instance does not raise a change notification. Mutating
                // the list in place never raises one either.
                if ( _glassess == value ) return;
                _glassess = value;
                RaisePropertyChanged( nameof( Glassess ) );
            }
        }

        /// <summary>
        /// Dde-сервер
        /// </summary>
        public DdeProvider ddeServer;

        /// <summary>
        /// Коллекция записи из таблицы OptionData ( Option )
        /// </summary>
        public ObservableCollection<OptionDataModel> OptionDataList = new ObservableCollection<OptionDataModel>();

        /// <summary>
        /// Элементы квика
        /// </summary>
        public QuikItems T2QItems = new QuikItems();

        /// <summary>
        /// Connector
        /// </summary>
        /// <param name="staticQuik">StaticQuik</param>
        public Data( QuikClass staticQuik )
        {
            // Creates the DDE provider and connects it immediately with the given terminal object.
            // Only this constructor connects.
            this.ddeServer = new DdeProvider();
            this.ddeServer.Connect( staticQuik );
        }

        /// <summary>
        /// Data
        /// </summary>
        public Data() { }
        /// <summary>
        /// Data
        /// </summary>
        /// <param name="onlyDebug">bool</param>
        public Data( bool onlyDebug ) { this.ddeServer = new DdeProvider(); }
    }
}
