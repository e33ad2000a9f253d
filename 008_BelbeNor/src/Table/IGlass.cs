using System.Collections.ObjectModel;

namespace BelbeNor.Table
{
    #region Интерфейс стакана
    /// <summary>
    /// Интерфейс стакана
    /// </summary>
    public interface IGlass
    {
        /// <summary>
        /// котировки, каждая строчка означает уровень цены в стакане
        /// </summary>
        ObservableCollection<IGlassQuotation> QuotationsFull { get; }
    }
    #endregion
    #region Интерфейс котировки
    /// <summary>
    /// One price level of IGlass.QuotationsFull. Bids and asks share that collection and are told
    /// apart only by IsBuy.
    /// </summary>
    public interface IGlassQuotation
    {
      /// <summary>
      /// true - заявка на покупку, false - заявка на продажу
      /// </summary>
      bool IsBuy { get; }
      /// <summary>
      /// размер спроса или предложения на текущем ценовом уровне
      /// </summary>
      double Qty { get; }
      /// <summary>
      /// Цена спроса или предложения на текущем ценовом уровне
      /// </summary>
      double Price { get; }
    }
    #endregion
}
