using System.Collections.ObjectModel;
using System.Windows.Threading;
using BelbeNor.Table;

namespace BelbeNor
{
    /// <summary>
    /// The tables all terminals share: order books, instruments, orders, stop orders, deals,
    /// positions and money.
    /// </summary>
    public class DataStorage
    {
        public static DataStorage Instance { get; } = new DataStorage();

        private DataStorage()
        {
        }

        public ObservableCollection<Glass> Glasses { get; } = new ObservableCollection<Glass>();
        public ObservableList<ISecurity> CurrentParamModelList { get; } = new ObservableList<ISecurity>();
        public List<ISecurity> AllCryptoSymbols { get; } = new List<ISecurity>();
        public ObservableList<IOrders> OrdersList { get; } = new ObservableList<IOrders>();
        public ObservableList<IStop> StopOrderList { get; } = new ObservableList<IStop>();
        public ObservableList<IDeals> DealsList { get; } = new ObservableList<IDeals>();
        public ObservableCollection<IPositionSymbol> Positions { get; } = new ObservableCollection<IPositionSymbol>();
        public ObservableCollection<IMoneyLimit> MoneyLimits { get; } = new ObservableCollection<IMoneyLimit>();

        /// <summary>
        /// Keeps a new order book and lays out its full view on the dispatcher's thread. The
        /// connector then updates the book's quotations in place, which the full view shares.
        /// </summary>
        public void AddGlass(Dispatcher dispatcher, Glass glass)
        {
            if (dispatcher.CheckAccess())
                Add(glass);
            else
                dispatcher.BeginInvoke(new Action(() => Add(glass)));
        }

        /// <summary>
        /// Sell level i goes to row Deep-1-i and buy level i to row Deep+i, so the best prices meet
        /// in the middle. A book for the same symbol and class code replaces the one kept.
        /// </summary>
        private void Add(Glass glass)
        {
            for (int i = Glasses.Count - 1; i >= 0; i--)
            {
                if (Glasses[i].Symbol == glass.Symbol && Glasses[i].ClassCode == glass.ClassCode)
                    Glasses.RemoveAt(i);
            }

            glass.QuotationsFull.Clear();
            for (int i = 0; i < glass.Deep * 2; i++)
                glass.QuotationsFull.Add(new GlassQuotation());

            for (int i = 0; i < glass.Deep; i++)
            {
                if (i < glass.QuotationsBuy.Count)
                    glass.QuotationsFull[glass.Deep + i] = glass.QuotationsBuy[i];
                if (i < glass.QuotationsSell.Count)
                    glass.QuotationsFull[glass.Deep - 1 - i] = glass.QuotationsSell[i];
            }

            Glasses.Add(glass);
        }
    }
}
