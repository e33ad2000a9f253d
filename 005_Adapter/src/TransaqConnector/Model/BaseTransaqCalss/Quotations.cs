namespace Adapter.TransaqConnector.Model.BaseTransaqCalss;

/// <summary>
/// A row of the Transaq quotations table (the type of Data.QuotationsList and DataHandler.QuotationsItem; no member is read).
/// </summary>
public class Quotations
{
}
