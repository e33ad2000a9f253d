/*
 * Declares no members, so implementing it needs no code.
 */
namespace Connector.Tinkoff.Interfaces
{
    public interface ISocketApi
    {
    }
}
