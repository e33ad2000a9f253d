namespace Adapter.Providers.QuikIo
{
    /// <summary>
    /// Connection status of one terminal: message, terminal name, whether it is a connection event, result
    /// </summary>
    public delegate void StatusEventHandler(string msg, string name, bool isConnect, object sender);

    /// <summary>
    /// Reply to a transaction: result, transaction id, order number, message
    /// </summary>
    public delegate void TransEventHandler(object error, int tid, double orderId, string msg);

    public delegate void QuiksStatusEventHandler(string msg, string name, bool isConnect, object sender);

    public delegate void QuiksTransEventHandler(object error, int tid, double orderId, string msg);

    public delegate void QuiksTransEventHandlerAcc(object error, int tid, double orderId, string msg, string acc);
}
