/*
 * Connects to one QUIK terminal through one of two native transaction bindings and turns the
 * library's connection and transaction reports into the base class's status events. Connect stores
 * the path and the bitness flag, and Disconnect, IsConnectToTerminal and SendOrder later branch on
 * that same flag, so Connect must run first for them to use the intended binding. IsConnected is
 * shared state written by Connect, by the four callbacks and by Disconnect. Several methods catch
 * and discard exceptions, so a failed native call often shows only as an unchanged or false state.
 */
using System;
using Quik.Providers.QuikIo.Quik_6;
using System.Text;
using Adapter.Model;
using Adapter.Providers.QuikIo;

namespace Adapter.Quik.Providers.QuikIo.Quik_6;

internal class QuikTerminal6: AbstractEventHandlers
{
    /// <summary>
    /// Passed as the source in every OnChangedStatus call, so a listener can tell which terminal
    /// raised the event.
    /// </summary>
    public string Key = "";
    public string Path = "";
    /// <summary>
    /// Holds the last known state rather than a live query; IsConnectToTerminal asks the library
    /// directly and never writes this field.
    /// </summary>
    public bool IsConnected = false;

    private int error;
    private int len;
    private Data data;
    /// <summary>
    /// One buffer is shared by every 32-bit call, and each call passes its Capacity (256) as the
    /// size, so its text reflects only the most recent call.
    /// </summary>
    StringBuilder msg = new StringBuilder(256);
    /// <summary>
    /// Set only in Connect; until then it is false, so any earlier call takes the 32-bit path.
    /// </summary>
    private bool _is64bit = false;

    private byte[] EMsg = new byte[50];						// Буфер для получения сообщения об ошибке
    private uint EMsgSz  = 50;						// Размер буфера для получения сообщения об ошибке
    /// <summary>
    /// Raw result of the 64-bit Connect; only its low byte is used as the result code (rez &amp;
    /// 0xFF).
    /// </summary>
    private int rez = -1;

    /// <summary>
    /// Does not connect; IsConnected stays false until Connect or a callback changes it.
    /// </summary>
    public QuikTerminal6(string key, Data data)
    {
        this.Key = key;
        this.IsConnected = false;
        this.data = data;
    }

    public void Connect(string path, bool is64)
    {
        this._is64bit = is64;
        this.Path = path;
        Random r = new Random();
        // Random.Next excludes its upper bound, so len falls between 10000 and 999998.
        this.len = r.Next(10000, 999999);
        if (!_is64bit)
        {
            // The 32-bit callbacks are registered before CONNECT. Because || short-circuits, a
            // failed status registration skips the reply registration, and Connect returns with
            // IsConnected false.
            if (Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS ||
                Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS)
            {
                this.IsConnected = false;
                return;
            }
            bool isErr = false;
            Trans2Quik.Result result = Trans2Quik.Result.SUCCESS;
            try
            {
                result = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                this.OnChangedStatus(msg.ToString(), Key, true, result);
            }
            catch (Exception)
            {
                isErr = true;
            }

            // If CONNECT or the event handler threw, IsConnected keeps whatever value it had
            // before the call.
            if (isErr) return;

            // Both SUCCESS and ALREADY_CONNECTED_TO_QUIK count as connected; every other result,
            // for example an unknown terminal path, clears the flag.
            switch (result)
            {
                case Trans2Quik.Result.SUCCESS:
                case Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK:
                    this.IsConnected = true;
                    break;
                default:
                    this.IsConnected = false;
                    break;
            }
        }
        else // 64 bit dll
        {
            bool isErr = false;
            string result = "";
            try
            {
                rez = Trans2Quik6Bit64.Connect(path, ref error, EMsg, EMsgSz);
                result = Trans2Quik6Bit64.ResultToString(rez & 0xFF);
                Trans2Quik6Bit64.connection_status_callback connectionStatusDelegate = new Trans2Quik6Bit64.connection_status_callback (Connection_status_callback_Report);	// делегат для коллбека о состоянии соединения
                Trans2Quik6Bit64.transaction_reply_callback transactionReplyDelegate = new Trans2Quik6Bit64.transaction_reply_callback(transaction_reply_callback_impl);	// делегат для коллбека о результатах транзакции
                // GCHandle.Alloc roots both delegates so the garbage collector cannot reclaim them
                // while the native library holds pointers to them.
                System.Runtime.InteropServices.GCHandle gchcsr = System.Runtime.InteropServices.GCHandle.Alloc(connectionStatusDelegate);
                System.Runtime.InteropServices.GCHandle gchtrr = System.Runtime.InteropServices.GCHandle.Alloc(transactionReplyDelegate);

                // A fresh buffer replaces the one Connect wrote into before the registration calls
                // reuse it.
                EMsg = new byte[50];
                EMsgSz = 50;
                // регистрация коллбеков
                uint pnExtErrCode = 0;
                int pTra_err_c = 0;
                // The status callback is registered only when the DLL reports it is connected.
                // A failed connect still raises the status event with its result, and IsConnected
                // is cleared below.
                if (Trans2Quik6Bit64.IsDLLConnected())
                {
                    Trans2Quik6Bit64.set_connection_status_callback(connectionStatusDelegate, pnExtErrCode, EMsg, EMsgSz);
                }
                // Unlike the status callback, the reply callback is registered whatever the DLL
                // state.
                Trans2Quik6Bit64.set_transaction_reply_callback(transactionReplyDelegate, ref pTra_err_c, EMsg, EMsgSz);

                this.OnChangedStatus(msg.ToString(), Key, true, result);
            }
            catch (Exception)
            {
                isErr = true;
            }

            if (isErr) return;

            // The result is compared as text against the enum member names, so the connected state
            // depends on ResultToString producing exactly SUCCESS or ALREADY_CONNECTED_TO_QUIK.
            if (result == Trans2Quik.Result.SUCCESS.ToString() || result == Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString())
            {
                this.IsConnected = true;
            }
            else
            {
                this.IsConnected = false;
            }
        }
    }

    // функция обратного вызова для состояния соединения
    public void Connection_status_callback_Report(int nConnectionEvent,
        uint nExtendedErrorCode,
        byte[] lpstrInfoMessage)
    {
        // The event is raised before the flag changes, and events other than the three handled
        // below leave IsConnected as it was. Exceptions are swallowed so none propagate back into
        // the native caller.
        try
        {
            this.OnChangedStatus(Trans2Quik6Bit64.ByteToString(lpstrInfoMessage), Key, true, Trans2Quik6Bit64.ResultToString(nConnectionEvent));

            switch (nConnectionEvent)
            {
                case Trans2Quik6Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                    this.IsConnected = false;
                    break;
                case Trans2Quik6Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                    this.IsConnected = false;
                    break;
                case Trans2Quik6Bit64.TRANS2QUIK_QUIK_CONNECTED:
                    this.IsConnected = true;
                    break;
            }
        }
        catch (Exception)
        {
        }
    }

    public void transaction_reply_callback_impl(int nTransactionResult,
        int nTransactionExtendedErrorCode,
        int nTransactionReplyCode,
        uint dwTransId,
        ulong nOrderNum,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string TransactionReplyMessage,
        IntPtr pTransactionReplyDescriptor)
    {
        // The transaction id is cast from uint to int, so an id of 3000000000 arrives as
        // -1294967296.
        OnTransStatus(Trans2Quik6Bit64.ResultToString(nTransactionResult & 0xFF), (int)dwTransId, nOrderNum, TransactionReplyMessage);

        // The switch uses the unmasked result while the event above uses its low byte, so a value
        // with higher bits set matches no case and leaves IsConnected unchanged.
        switch (nTransactionResult)
        {
            case Trans2Quik6Bit64.TRANS2QUIK_SUCCESS:
                this.IsConnected = true;
                break;
            case Trans2Quik6Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
                this.IsConnected = false;
                break;
            case Trans2Quik6Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
                this.IsConnected = false;
                break;
        }
    }

    /// <summary>
    /// This is the 32-bit form of the status handler. It raises the event first and then changes
    /// IsConnected only for the three cases below.
    /// </summary>
    private void StatusCallback(Trans2Quik.Result evnt, int err, string m)
    {
        try
        {
            this.OnChangedStatus(m, Key, true, evnt);

            switch (evnt)
            {
                case Trans2Quik.Result.QUIK_DISCONNECTED:
                    this.IsConnected = false;
                    break;
                case Trans2Quik.Result.DLL_DISCONNECTED:
                    this.IsConnected = false;
                    break;
                case Trans2Quik.Result.QUIK_CONNECTED:
                    this.IsConnected = true;
                    break;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The order number arrives as a double and is forwarded unchanged, and a successful reply also
    /// marks the terminal as connected.
    /// </summary>
    private void TransactionReplyCallback(Trans2Quik.Result r, int err, int rc, int tid, double order_id, string msg)
    {
        OnTransStatus(r, tid, order_id, msg);

        switch (r)
        {
            case Trans2Quik.Result.SUCCESS:
                this.IsConnected = true;
                break;
            case Trans2Quik.Result.QUIK_NOT_CONNECTED:
                this.IsConnected = false;
                break;
            case Trans2Quik.Result.DLL_NOT_CONNECTED:
                this.IsConnected = false;
                break;
        }
    }


    public void Disconnect()
    {
        try
        {
            if (!_is64bit) 
                Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
            else
                Trans2Quik6Bit64.DisconnectResult();
            this.IsConnected = false;
        }
        catch (Exception)
        {
        }
    }

    public bool IsConnectToTerminal()
    {
        try
        {
            if (!_is64bit)
            {
                Trans2Quik.Result res = Trans2Quik.IS_QUIK_CONNECTED(out this.error, this.msg, this.msg.Capacity);
                // The enum name is upper-cased and checked in two spellings, with and without the
                // underscore.
                if (res.ToString().ToUpper() == "QUIK_CONNECTED" || res.ToString().ToUpper() == "QUIKCONNECTED")
                    return true;
            }
            else
            {
                if (Trans2Quik6Bit64.IsQuikConnected())
                    return true;

            }
        }
        catch
        {
            // ignored
        }
        // Reached on any exception or any answer other than connected.
        return false;
    }

    /// <summary>
    /// A send refused at once by the 32-bit library is reported as a transaction status with order
    /// number 0.
    /// </summary>
    public void SendOrder(ParamOfTransactionModel paramOfTransaction)
    {
        if (!_is64bit)
        {
            Trans2Quik.Result sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out this.error, this.msg, this.msg.Capacity);
            if (sendResult != Trans2Quik.Result.SUCCESS)
            {
                // TryParse leaves tid at 0 when TrandId is null or not numeric, so such a failure
                // is reported under id 0.
                int.TryParse(paramOfTransaction.TrandId, out int tid);
                this.OnTransStatus(sendResult, tid, 0, this.msg.ToString());
            }
        }
        else
        {
            // The outcome arrives through the transaction reply callback; a send refused at once
            // is reported here as the reply to its id.
            int sendResult = Trans2Quik6Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
            if ((sendResult & 0xFF) != Trans2Quik6Bit64.TRANS2QUIK_SUCCESS)
            {
                int.TryParse(paramOfTransaction.TrandId, out int tid);
                // The result name serves as both the status and the message text.
                this.OnTransStatus(Trans2Quik6Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik6Bit64.ResultToString(sendResult & 0xFF));
            }
        }
    }
}
