#nullable enable

namespace Connector.Drateza;

using global::Drateza.Net.Clients;


/// <summary>
/// Holds the REST and socket parts of one connection together, with a flag saying whether it is
/// private.
/// </summary>
public class DratezaWrapper
{
    public DratezaRestAlgo Rest { get; set; }
    public DratezaSocketAlgo Socket { get; set; }
    public bool IsPrivate { get; set; }

    public DratezaWrapper(DratezaRestAlgo rest, DratezaSocketAlgo socket, bool isPrivate)
    {
        Rest = rest;
        Socket = socket;
        IsPrivate = isPrivate;
    }
}
