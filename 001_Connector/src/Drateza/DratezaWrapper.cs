/*
 * Bundles a REST part, a socket part and a private flag; the constructor only stores the three
 * values.
 */
#nullable enable

namespace Connector.Drateza;

using global::Drateza.Net.Clients;


public class InviaWrapper
{
    public InviaRestAlgo Rest { get; set; }
    public InviaSocketAlgo Socket { get; set; }
    public bool IsPrivate { get; set; }

    public InviaWrapper(InviaRestAlgo rest, InviaSocketAlgo socket, bool isPrivate)
    {
        Rest = rest;
        Socket = socket;
        IsPrivate = isPrivate;
    }
}
