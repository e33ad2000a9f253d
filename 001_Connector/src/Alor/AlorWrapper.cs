/*
 * Groups the REST and socket parts of one Alor connection with its private flag.
 */
namespace Connector.Alor;

public class AlorWrapper
{
	public AlorRestAlgo Rest { get; set; }
	public AlorSocketAlgo Socket { get; set; }
	public bool IsPrivate { get; set; }

	public AlorWrapper(AlorRestAlgo rest, AlorSocketAlgo socket, bool isPrivate)
	{
		Rest = rest;
		Socket = socket;
		IsPrivate = isPrivate;
	}
}
