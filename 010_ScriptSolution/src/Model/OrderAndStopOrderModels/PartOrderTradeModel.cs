/*
 * Holds one ObservableCollection of PartialExecutionOrders items behind a notifying property whose
 * getter creates and caches an empty collection on first read.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelbeNor;

namespace ScriptSolution.Model.OrderAndStopOrderModels
{
    [Serializable]
    public class PartOrderTradeModel : ViewModelBase, ISerializable
    {
        private ObservableCollection<PartialExecutionOrders> _partialExecutionOrders;
        public ObservableCollection<PartialExecutionOrders> PartialExecutionOrders
        {
            get
            {
                if (_partialExecutionOrders == null)
                {
                    _partialExecutionOrders = new ObservableCollection<PartialExecutionOrders>();
                }

                return _partialExecutionOrders;
            }
            set
            {
                // Compares references: reassigning the same instance raises nothing, while a
                // different collection raises PropertyChanged even if its items are equal.
                // Assigning null is stored, and the next read replaces it with a new empty
                // collection without a notification.
                if (_partialExecutionOrders != value)
                {
                    _partialExecutionOrders = value;
                    RaisePropertyChanged(nameof(PartialExecutionOrders));
                }
            }
        }
        #region Binary


        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

       
        public PartOrderTradeModel()
        {
        }

        public PartOrderTradeModel(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
