/*
 * Buy or sell in the connector's own enum, apart from the library's InviaSide.
 */
namespace Connector.Drateza.Enums
{
    public enum InviaDirection
    {
        Buy,
        Sell
    }
}
