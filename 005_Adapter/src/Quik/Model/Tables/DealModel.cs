using BelbeNor.Table.TableClass;

namespace Adapter.Quik.Model.Tables
{
    /// <summary>
    /// Сделка: строка DDE-таблицы deallist
    /// </summary>
    public class DealModel : Deal
    {
    }
}
