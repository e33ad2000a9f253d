/*
 * Bundles one CommexRest and one CommexSocket so callers can pass both as one object.
 */
namespace Connector.CryptoExchanges.Commex;

public class CommexWrapper
{
    public CommexRest Rest { get; set; }
    public CommexSocket Socket { get; set; }
    
    public CommexWrapper(CommexRest rest, CommexSocket socket)
    {
        Rest = rest;
        Socket = socket;
    }
}
