/*
 * Converts MoneyValue and Quotation, which hold a number as whole Units plus Nano billionths, to
 * decimal, and builds a Quotation from a decimal.
 */
namespace Tinkoff.InvestApi.V1;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

public sealed partial class MoneyValue
{
    private const decimal NanoFactor = 1_000_000_000;

    public static implicit operator decimal(MoneyValue value)
    {
        // Units 12 and Nano 500_000_000 give 12.5.
        return value.Units + (value.Nano / NanoFactor);
    }
    
    public string Format()
    {
        return $"{(decimal)this} {Currency}";
    }
}

public sealed partial class Quotation
{
    private const decimal NanoFactor = 1_000_000_000;

    public static implicit operator decimal(Quotation value)
    {
        return value.Units + (value.Nano / NanoFactor);
    }

    public static implicit operator Quotation(decimal value)
    {
        // The cast truncates toward zero, so -1.25 gives Units -1 and Nano -250_000_000, with both
        // parts sharing the sign; digits past the ninth decimal place are dropped.
        var units = (long)value;
        
        return new Quotation
        {
            Units = units,
            Nano = (int)((value - units) * NanoFactor)
        };
    }
}
