namespace Adapter.IbTws.SettingsIbTws.ConfigIbTws
{
    /// <summary>
    /// Типы заявок TWS (имя члена уходит в Order.OrderType)
    /// </summary>
    public enum TypeOrderTwsEnum
    {
        MKT,
        LMT
    }
}
