using System.Collections.ObjectModel;

namespace BelbeNor.Table
{
    /// <summary>
    /// Order book of one instrument. QuotationsBuy and QuotationsSell hold the levels best first;
    /// QuotationsFull is the view of Deep*2 rows: sell level i at Deep-1-i, buy level i at Deep+i.
    /// </summary>
    public class Glass : IGlass
    {
        public string Symbol { get; set; }
        public string ClassCode { get; set; }
        public int Deep { get; set; }
        public List<IGlassQuotation> QuotationsBuy { get; set; } = new List<IGlassQuotation>();
        public List<IGlassQuotation> QuotationsSell { get; set; } = new List<IGlassQuotation>();
        public ObservableCollection<IGlassQuotation> QuotationsFull { get; } = new ObservableCollection<IGlassQuotation>();

        /// <summary>
        /// Times of the update: an older update than the one applied is not applied.
        /// </summary>
        public DateTime SendTimeUpdateLocal { get; set; }
        public DateTime LasTimeUpdateUtc { get; set; }
        public DateTime AnswerTimeUpdateLocal { get; set; }

        /// <summary>
        /// Set when a view shows QuotationsFull.
        /// </summary>
        public bool IsFromObsCol { get; set; }
    }

    /// <summary>
    /// One level of an order book.
    /// </summary>
    public class GlassQuotation : ViewModelBase, IGlassQuotation
    {
        private bool _isBuy;
        private double _qty;
        private double _price;

        public bool IsBuy
        {
            get => _isBuy;
            set { _isBuy = value; RaisePropertyChanged(nameof(IsBuy)); }
        }

        public double Qty
        {
            get => _qty;
            set { _qty = value; RaisePropertyChanged(nameof(Qty)); }
        }

        public double Price
        {
            get => _price;
            set { _price = value; RaisePropertyChanged(nameof(Price)); }
        }
    }
}
