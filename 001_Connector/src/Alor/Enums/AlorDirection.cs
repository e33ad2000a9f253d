/*
 * Two-value trade direction, Buy or Sell, used by Alor trade models.
 */
namespace Connector.Alor.Enums
{
    public enum AlorDirection
    {
        Buy,
        Sell
    }
}
