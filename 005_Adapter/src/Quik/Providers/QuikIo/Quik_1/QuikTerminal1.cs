/*
 * Connects to a QUIK trading terminal through one of two native bindings, chosen by the flag
 * passed to Connect. The 32-bit path uses Trans2Quik with typed Result values. The 64-bit path
 * uses Trans2Quik1Bit64 with integer codes, whose low byte is turned into a result name. Connect
 * must run first, because it stores the flag that Disconnect, IsConnectToTerminal and SendOrder
 * branch on. Callbacks registered during Connect pass connection and transaction events to
 * OnChangedStatus and OnTransStatus and keep the public IsConnected flag current.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Adapter.Model;
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_1;

namespace Adapter.Quik.Providers.QuikIo.Quik_1;

internal class QuikTerminal1 : AbstractEventHandlers
{
    /// <summary>
    /// Receives the extended error code from each 32-bit library call and is overwritten by every
    /// call.
    /// </summary>
    private int error;

    private int len;
    /// <summary>
    /// Message buffer for the 32-bit calls, whose Capacity of 256 is passed as its size; the 64-bit
    /// connect path also reads it when raising its status event.
    /// </summary>
    private readonly StringBuilder msg = new(256);
    private Data data;
    /// <summary>
    /// Passed with every status event this instance raises.
    /// </summary>
    public string Key = "";
    public string Path = "";
    /// <summary>
    /// Set by Connect, Disconnect and the four callbacks, so it reflects the last event seen rather
    /// than a live check; IsConnectToTerminal queries the library instead and does not update this
    /// flag.
    /// </summary>
    public bool IsConnected;

    /// <summary>
    /// False until Connect runs, so before that every other method takes the 32-bit branch.
    /// </summary>
    private bool _is64bit;

    /// <summary>
    /// Message buffer and its size for the 64-bit calls; Connect replaces the array with a fresh
    /// 50-byte one after the connect call.
    /// </summary>
    private byte[] EMsg = new Byte[50];
    private UInt32 EMsgSz = 50;
    /// <summary>
    /// Raw return code of the 64-bit connect; only its low byte is named, so a raw value of 0x0104
    /// is read as 4.
    /// </summary>
    int rez = -1;

    /// <summary>
    /// The constructor makes no native call; Connect must follow before anything reaches the
    /// terminal.
    /// </summary>
    public QuikTerminal1(
        string key,
        Data data)
    {
        Key = key;
        IsConnected = false;
        this.data = data;
    }

    /// <summary>
    /// Установка соединения с заданными параметрами подключения к терминалу QUIK.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="is64"></param>
    public void Connect(string path, bool is64)
    {
        // Stored first because every later method chooses its branch from this flag.
        _is64bit = is64;
        Path = path;
        var rnd = new Random();
        len = rnd.Next(10000, 999999);

        if (!_is64bit)
        {
            // Both callbacks must register successfully before CONNECT is tried; if either fails,
            // the method returns with IsConnected false and raises no status event.
            var connectResult = Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity);
            var setTransactionsReplyCallback = Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(
                TransactionReplyCallback, out error, msg, msg.Capacity);
            if (connectResult != Trans2Quik.Result.SUCCESS || setTransactionsReplyCallback != Trans2Quik.Result.SUCCESS)
            {
                IsConnected = false;
                return;
            }
              
            var exceptionBool = false;
            var result = Trans2Quik.Result.SUCCESS;
            // If CONNECT or the status handler throws, the method returns early without touching
            // IsConnected, so any earlier value stands.
            try
            {
                result = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                OnChangedStatus(msg.ToString(), Key, true, result);
            }
            catch (Exception)
            {
                exceptionBool = true;
            }

            if (exceptionBool)
            {
                return;
            }

            // ALREADY_CONNECTED_TO_QUIK counts as connected, so a repeated Connect still leaves
            // IsConnected true.
            switch (result)
            {
                case Trans2Quik.Result.SUCCESS:
                case Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK:
                    IsConnected = true;
                    break;
                default:
                    IsConnected = false;
                    break;
            }
        }
        else
        {
            var exceptionBool = false;
            var result = "";
            try
            {
                // Unlike the 32-bit branch, this branch connects first and registers the callbacks
                // afterwards; result holds the name of the low byte.
                rez = Trans2Quik1Bit64.Connect(path, ref error, EMsg, EMsgSz);
                result = Trans2Quik1Bit64.ResultToString(rez & 0xFF);
                Trans2Quik1Bit64.connection_status_callback connection_status_callback_Report 
                                                            = new Trans2Quik1Bit64.connection_status_callback(Connection_status_callback_Report);
                Trans2Quik1Bit64.transaction_reply_callback transaction_reply_callback_Report 
                                                            = new
                                                                Trans2Quik1Bit64.transaction_reply_callback(transaction_reply_callback_impl);
                // The allocated handles keep both delegates reachable, so the garbage collector
                // cannot collect them while the native library holds function pointers to them.
                GCHandle.Alloc(connection_status_callback_Report);
                GCHandle.Alloc(transaction_reply_callback_Report); 
                
                EMsg = new Byte[50];
                EMsgSz = 50;
                UInt32 _errorCode = 0;
                int pnExtendedErrorCode = 0;
                // The status callback is installed only while the library reports a connection;
                // a failed connect still raises the status event and clears IsConnected below.
                if (Trans2Quik1Bit64.IsDLLConnected())
                {
                    Trans2Quik1Bit64.set_connection_status_callback(connection_status_callback_Report, _errorCode, EMsg, EMsgSz);
                }

                Trans2Quik1Bit64.set_transaction_reply_callback(transaction_reply_callback_Report, ref pnExtendedErrorCode,
                                                   EMsg, EMsgSz);
                
                OnChangedStatus(msg.ToString(), Key, true, result);
            }
            catch (Exception)
            {
                exceptionBool = true;
            }

            if (exceptionBool)
            {
                return;
            }
            // Compares names rather than codes: a low byte named "SUCCESS" equals
            // Trans2Quik.Result.SUCCESS.ToString() and sets IsConnected.
            if (result != Trans2Quik.Result.SUCCESS.ToString() &&
                result != Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString())
            {
                IsConnected = false;
                return;
            }
            IsConnected = true;
        }


    }
    
    /// <summary>
    /// Status callback for the 64-bit library: raises the status event with the decoded message,
    /// then changes IsConnected only for the three listed events. Exceptions are swallowed so none
    /// escape into native code.
    /// </summary>
    public void Connection_status_callback_Report(int nConnectionEvent, UInt32 nExtendedErrorCode,
        byte[] lpstrInfoMessage)
    {
        try
        {
            OnChangedStatus(Trans2Quik1Bit64.ByteToString(lpstrInfoMessage), Key, true, 
                            Trans2Quik1Bit64.ResultToString(nConnectionEvent));
            switch (nConnectionEvent)
            {
                case Trans2Quik1Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik1Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik1Bit64.TRANS2QUIK_QUIK_CONNECTED:
                    IsConnected = true;
                    break;
            }
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// The event uses the low byte for the name, but the switch tests the full value, so a code
    /// with high bits set is reported without changing IsConnected. dwTransId above int.MaxValue
    /// becomes negative after the cast.
    /// </summary>
    public void transaction_reply_callback_impl(
        int nTransactionResult, int nTransactionExtendedErrorCode, 
        int nTransactionReplyCode, UInt32 dwTransId,
        UInt64 nOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage,
        IntPtr pTransactionReplyDescriptor)
        {
            OnTransStatus(Trans2Quik1Bit64.ResultToString(nTransactionResult & 0xFF),
            (int)dwTransId, nOrderNum, TransactionReplyMessage);
            switch (nTransactionResult)
            {
                case Trans2Quik1Bit64.TRANS2QUIK_SUCCESS:
                    IsConnected = true;
                    break;
                case Trans2Quik1Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik1Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
                    IsConnected = false;
                    break;
            }
            
        }
    
    // Регистрируется при вызове TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK
    private void StatusCallback(Trans2Quik.Result evnt, int err, string m)
    {
        // Status callback for the 32-bit library; any event other than the three listed leaves
        // IsConnected unchanged.
        try
        {
            OnChangedStatus(m, Key, true, evnt);

            switch (evnt)
            {
                case Trans2Quik.Result.QUIK_DISCONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik.Result.DLL_DISCONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik.Result.QUIK_CONNECTED:
                    IsConnected = true;
                    break;
            }
        }
        catch (Exception)
        {
            // ignored
        }


    }

    /// <summary>
    /// Регистрируется при вызове TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK
    /// вызывается при выполнении транзакции и содержит её идентификатор
    /// </summary>
    private void TransactionReplyCallback(Trans2Quik.Result r, int err, int rc, int tid, double order_id, string msg)
    {
        // A successful reply also marks the terminal connected; unlike the status callback there
        // is no try/catch, so an exception from a handler propagates back to the caller of the
        // callback.
        OnTransStatus(r, tid, order_id, msg);
        switch (r)
        {
            case Trans2Quik.Result.QUIK_NOT_CONNECTED:
                IsConnected = false;
                break;
            case Trans2Quik.Result.DLL_NOT_CONNECTED:
                IsConnected = false;
                break;
            case Trans2Quik.Result.SUCCESS:
                IsConnected = true;
                break;
        }
    }

    /// <summary>
    /// IsConnected is cleared only if the native call returns without throwing; the returned result
    /// of either branch is ignored.
    /// </summary>
    public void Disconnect()
    {
        try
        {
            if (!_is64bit)
            {
                Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
            }
            else
            {
                Trans2Quik1Bit64.DisconnectResult();
            }
            IsConnected = false;
        }
        catch (Exception )
        {
            // ignored
        }
    }

    /// <summary>
    /// The 32-bit status is compared by its upper-cased enum name, accepting both spellings; any
    /// other status or any exception gives false.
    /// </summary>
    public bool IsConnectToTerminal()
    {
        try
        {
            if (!_is64bit)
            {
                var connStatus = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);

                if (connStatus.ToString().ToUpper() == "QUIK_CONNECTED" ||
                  connStatus.ToString().ToUpper() == "QUIKCONNECTED")
                {
                    return true;
                }
            }
            else
            {
                if (Trans2Quik1Bit64.IsQuikConnected())
                {
                    return true;
                }
            }
        }
        catch
        {
            // ignored
        }

        return false;
    }

    public void SendOrder(ParamOfTransactionModel paramOfTransaction)
    {

        if (!_is64bit)
        {
            // The send is asynchronous, so the outcome arrives through the transaction reply
            // callback; a send refused at once is reported here as the reply to its id.
            Trans2Quik.Result sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);
            if (sendResult != Trans2Quik.Result.SUCCESS)
            {
                // A TrandId that is not numeric yields tid 0; the order number is 0 because no
                // order was created.
                int.TryParse(paramOfTransaction.TrandId, out int tid);
                OnTransStatus(sendResult, tid, 0, msg.ToString());
            }
        }
        else
        {
            // For the 64-bit path the result name is reported as both the status and the message
            // text.
            int sendResult = Trans2Quik1Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
            if ((sendResult & 0xFF) != Trans2Quik1Bit64.TRANS2QUIK_SUCCESS)
            {
                int.TryParse(paramOfTransaction.TrandId, out int tid);
                OnTransStatus(Trans2Quik1Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik1Bit64.ResultToString(sendResult & 0xFF));
            }
        }
    }
}
