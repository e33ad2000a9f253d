using BelbeNor.Table.TableClass;

namespace Connector.CryptoExchanges.BingX.Models;

/// <summary>
/// Объект с логикой сравнения инструментов для избавления от дублей в таблице инструментов.
/// </summary>
public class BingXSecuritiesCompare : IEqualityComparer<Securities>
{
    /// <summary>
    /// Метод-обработчик события сравнения двух инструментов.
    /// </summary>
    /// <param name="x">Первый инструмент.</param>
    /// <param name="y">Второй инструмент.</param>
    public bool Equals(Securities x, Securities y)
    {
        // Only the symbol is compared, so two instruments with the same symbol from different
        // markets count as duplicates. A null argument throws.
        return x.Symbol == y.Symbol;
    }

    /// <summary>
    /// Метод-обработчик события генерации хэш-кода на основе переданных данных о инструменте.
    /// </summary>
    /// <param name="obj">Объект с информацией об инструменте, на основе которого необходимо получить хэш-код.</param>
    public int GetHashCode(Securities obj)
    {
        // Must stay consistent with Equals: it hashes the same Symbol, and a null symbol throws.
        return obj.Symbol.GetHashCode();
    }
}
