/*
 * Manages one QUIK terminal connection through one of two native bindings, picked by the is64 flag
 * passed to Connect. When the flag is false it uses the Trans2Quik wrapper; when it is true it
 * uses Trans2Quik2Bit64. Connect stores the flag in _is64bit, and Disconnect, IsConnectToTerminal
 * and SendOrder branch on it afterwards, so their behaviour follows the last Connect. The library
 * calls back into StatusCallback and TransactionReplyCallback, or their 64-bit counterparts, and
 * each one forwards the event through OnChangedStatus or OnTransStatus of the base class before it
 * sets or clears IsConnected. IsConnected is written both by Connect and by these handlers
 * whenever the library reports an event.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_2;

namespace Adapter.Quik.Providers.QuikIo.Quik_2
{
    internal class QuikTerminal2 : AbstractEventHandlers
    {
        /// <summary>
        /// Public flag set by Connect, Disconnect and every status or reply handler below, so it
        /// holds the last reported state; IsConnectToTerminal asks the library instead of reading
        /// it.
        /// </summary>
        public bool IsConnected = false;
        /// <summary>
        /// One shared slot that receives the extended error code from each Trans2Quik call and from
        /// the 64-bit Connect; every call overwrites it, and SendOrder passes its latest value on
        /// as err.
        /// </summary>
        private int error = 0;
        /// <summary>
        /// Passed as the terminal identifier in every OnChangedStatus call from this instance.
        /// </summary>
        public string Key = "";
        public string Path = "";

        /// <summary>
        /// Message buffer for the Trans2Quik calls, which receive its Capacity (256) as the buffer
        /// size; CONNECT writes into it and Connect reports its text.
        /// </summary>
        private StringBuilder msg = new StringBuilder(256);
        private int len = 0;
        private Data data;

        /// <summary>
        /// Stays false until Connect sets it, so before any Connect the other methods take the
        /// Trans2Quik branch.
        /// </summary>
        private bool _is64bit;
        #region 64 bit

        /// <summary>
        /// Error text buffer for the 64-bit Connect and callback registrations; EMsgSz is passed as
        /// its size and must not exceed its length, which is why Connect resets both together.
        /// </summary>
        byte[] EMsg = new byte[50];
        uint EMsgSz = 50;
        /// <summary>
        /// Raw return of the 64-bit Connect; only its low byte is read as the result code.
        /// </summary>
        int rez = -1;
        #endregion
        /// <summary>
        /// Stores the key and data only; no library is loaded or called until Connect.
        /// </summary>
        public QuikTerminal2(string key, Data data)
        {
            this.Key = key;
            IsConnected = false;
            this.data = data;

        }

        // Подключение
        public void Connect(string path, bool is64)
        {
            // Stored before either branch runs, so later calls use the same binding even when this
            // connect fails.
            this._is64bit = is64;
            this.Path = path;

            Random rnd = new Random();
            // Random.Next excludes its upper bound, so len falls between 10000 and 999998.
            len = rnd.Next(10000, 999999);
            if (!_is64bit)
            {
                // Both handlers are registered before CONNECT. A nonzero return from either ends
                // Connect with IsConnected false and raises no status event, and the ||
                // short-circuits, so a failed status registration skips the reply one.
                if ((0 != Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity)) ||
                    (0 != Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg, msg.Capacity)))
                {
                    IsConnected = false;
                    return;
                }

                // пытаемся подключиться к Quik
                bool goErr = false;
                Trans2Quik.Result result = Trans2Quik.Result.SUCCESS;

                // CONNECT writes its text into msg, which goes out with the result; if CONNECT or
                // the status event throws, goErr returns early and leaves IsConnected as it was.
                try
                {
                    result = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                    OnChangedStatus(msg.ToString(), this.Key, true, result);
                }
                catch (Exception)
                {
                    goErr = true;
                }

                if (goErr) return;

                // Only SUCCESS and ALREADY_CONNECTED_TO_QUIK count as connected; any other result,
                // such as QUIK_TERMINAL_NOT_FOUND, clears the flag.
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
                return;
            }

            
                bool goErr2 = false;
                string result2 = "";

                try
                {
                    // @path is the path parameter itself. Only the low byte of the return is
                    // named: a return of 0x104 masks to 4, which ResultToString reads as
                    // ALREADY_CONNECTED_TO_QUIK.
                    rez = Trans2Quik2Bit64.Connect(@path, ref error, EMsg, EMsgSz);
                    result2 = Trans2Quik2Bit64.ResultToString(rez & 0xFF);

                    Trans2Quik2Bit64.connection_status_callback c = new Trans2Quik2Bit64.connection_status_callback(Connection_status_callback_Report);
                    Trans2Quik2Bit64.transaction_reply_callback t = new Trans2Quik2Bit64.transaction_reply_callback(transaction_reply_callback_impl);
                    // GCHandle.Alloc roots both delegates so the garbage collector cannot reclaim
                    // them while the native library holds pointers to them; the handles are kept
                    // only in these locals.
                    GCHandle gc1 = GCHandle.Alloc(c);
                    GCHandle gc2 = GCHandle.Alloc(t);

                    // The registration calls get a fresh 50-byte buffer, which replaces the one
                    // holding Connect's message.
                    EMsg = new byte[50];
                    EMsgSz = 50;
                    uint n_EC = 0;


                    // If the library is not linked, no status handler is set; the status event
                    // still carries the connect result and IsConnected is cleared below.
                    if (Trans2Quik2Bit64.IsDLLConnected())
                    {
                        Trans2Quik2Bit64.set_connection_status_callback(c, n_EC, EMsg, EMsgSz);
                    }
                    int x = 0;
                    // The reply handler is registered whatever IsDLLConnected returned, and
                    // neither its return code nor x is checked.
                    Trans2Quik2Bit64.set_transaction_reply_callback(t, ref x, EMsg, EMsgSz);

                    // The text comes from msg, which only the Trans2Quik calls fill; the 64-bit
                    // messages land in EMsg instead.
                    OnChangedStatus(msg.ToString(), this.Key, true, result2);
                }
                catch
                {
                    goErr2 = true;
                }

                if (goErr2)
                    return;

                // result2 is a ResultToString name compared with Trans2Quik.Result member names,
                // so the strings SUCCESS and ALREADY_CONNECTED_TO_QUIK must match those enum
                // members exactly for a connect to count.
                if (!result2.Equals(Trans2Quik.Result.SUCCESS.ToString()) &&
                    !result2.Equals(Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString()))
                {
                    IsConnected = false;
                    return;
                }
                else
                    IsConnected = true;

                return;
            }

        #region 64BIT

        /// <summary>
        /// Status handler for the 64-bit library. The event code is named without masking, so only
        /// the plain values 0 to 14 get a name and anything else reads UNKNOWN_VALUE.
        /// </summary>
        public void Connection_status_callback_Report(
                                      [MarshalAs(UnmanagedType.I4)]
                                    Int32 nConnectionEvent,
                                      [MarshalAs(UnmanagedType.U4)]
                                    UInt32 nExtendedErrorCode,
                                    byte[] lpstrInfoMessage)
        {
            // Any exception, including one from OnChangedStatus, is swallowed so that none
            // propagates back into the native caller.
            try
            {
                string str = Trans2Quik2Bit64.ByteToString(lpstrInfoMessage);
                string rep = Trans2Quik2Bit64.ResultToString(nConnectionEvent);
                OnChangedStatus(str, this.Key, true, rep);
                // Events 9 and 11 clear the flag and 8 sets it; other events, for example
                // DLL_CONNECTED (10), leave it as it was.
                switch (nConnectionEvent)
                {
                    case Trans2Quik2Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                        IsConnected = false;
                        break;
                    case Trans2Quik2Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                        IsConnected = false;
                        break;
                    case Trans2Quik2Bit64.TRANS2QUIK_QUIK_CONNECTED:
                        IsConnected = true;
                        break;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reply handler for the 64-bit library: the masked code is turned into a result name, and
        /// dwTransId is cast to int, so ids above int.MaxValue become negative. The order number is
        /// passed on as UInt64.
        /// </summary>
        public void transaction_reply_callback_impl(
                                    [MarshalAs(UnmanagedType.I4)]
                                    Int32 nTransactionResult,
                                    [MarshalAs(UnmanagedType.I4)]
                                    Int32 nTransactionExtendedErrorCode,
                                    [MarshalAs(UnmanagedType.I4)]
                                    Int32 nTransactionReplyCode,
                                    [MarshalAs(UnmanagedType.U4)]
                                    uint dwTransId,
                                    [MarshalAs(UnmanagedType.U8)]
                                    UInt64 nOrderNum,
                                    [MarshalAs(UnmanagedType.LPStr)]
                                    string TransactionReplyMessage,
                                    IntPtr pTransactionReplyDescriptor)
        {

            string Result = Trans2Quik2Bit64.ResultToString(nTransactionResult & 0xFF);
            OnTransStatus(Result, (int)dwTransId, nOrderNum, TransactionReplyMessage);

            // The switch uses the unmasked code, so only an exact 0 sets IsConnected and only an
            // exact 7 or 6 clears it; any other reply leaves the flag unchanged.
            switch (nTransactionResult)
            {
                case Trans2Quik2Bit64.TRANS2QUIK_SUCCESS:
                    IsConnected = true;
                    return;
                case Trans2Quik2Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
                    IsConnected = false;
                    return;
                case Trans2Quik2Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
                    IsConnected = false;
                    return;
                default:
                    return;
            }
        }
        #endregion

        /// <summary>
        /// Обработчик уведомлений
        /// </summary>
        /// <param name="evnt"></param>
        /// <param name="m"></param>
        private void StatusCallback(Trans2Quik.Result evnt, int err, string m)
        {
            try
            {
                OnChangedStatus(m, this.Key, true, evnt);

                // QUIK_DISCONNECTED and DLL_DISCONNECTED clear the flag and QUIK_CONNECTED sets
                // it; every other event leaves the flag as it is.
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
            }

        }

        /// <summary>
        /// Обработчик событий отправки транзакии
        /// </summary>
        private void TransactionReplyCallback(Trans2Quik.Result r, int err, int rc, int tid, double order_id, string msg)
        {


            // err and rc are not forwarded, and the order id travels as a double, not as the
            // 64-bit handler's UInt64.
            OnTransStatus(r, tid, order_id, msg);

            switch (r)
            {
                case Trans2Quik.Result.SUCCESS:
                    IsConnected = true;
                    return;
                case Trans2Quik.Result.DLL_NOT_CONNECTED:
                    IsConnected = false;
                    return;
                case Trans2Quik.Result.QUIK_NOT_CONNECTED:
                    IsConnected = false;
                    return;
                default:
                    return;
            }
        }

        // Отключение
        public void Disconnect()
        {
            // IsConnected is cleared only when the disconnect call returns without throwing; the
            // name string that DisconnectResult returns is discarded.
            try
            {
                if (!_is64bit)
                {
                    Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
                }
                else
                {
                    Trans2Quik2Bit64.DisconnectResult();
                }
                IsConnected = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks the library directly rather than trusting IsConnected. Upper-casing the enum name
        /// and accepting QUIK_CONNECTED or QUIKCONNECTED lets either spelling match, and any
        /// exception, such as DllNotFoundException, yields false.
        /// </summary>
        public bool IsConnectToTerminal()
        {
            // проверяем соединение с Quik
            try
            {
                if (!_is64bit)
                {
                    Trans2Quik.Result state = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);
                    string s = state.ToString().ToUpper();

                    if (s == "QUIK_CONNECTED" || s == "QUIKCONNECTED")
                    {
                        return true;
                    }
                }
                else
                {
                    if (Trans2Quik2Bit64.IsQuikConnected())
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// The transaction text comes from GetstringFormatTransaction of the base class; which
        /// branch runs depends on _is64bit as set by the last Connect.
        /// </summary>
        public void SendOrder(Adapter.Model.ParamOfTransactionModel paramOfTransaction)
        {
            if (!_is64bit)
            {
                // The send is asynchronous; a failure returned at once is passed to the reply
                // handler, later ones come through the reply callback.
                Trans2Quik.Result sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);
                if (sendResult != Trans2Quik.Result.SUCCESS)
                {
                    // A TrandId that does not parse as an int gives tid 0. Routing through
                    // TransactionReplyCallback also updates the flag, so a DLL_NOT_CONNECTED
                    // refusal clears IsConnected.
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    TransactionReplyCallback(sendResult, error, 0, tid, 0, msg.ToString());
                }
            }
            else
            {
                // The result comes through transaction_reply_callback_impl; a send refused at
                // once is reported here as the reply to its id.
                int sendResult = Trans2Quik2Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
                // Only the low byte is tested. On refusal the code's name serves as both the
                // result and the message, with order number 0, and IsConnected is not touched.
                if ((sendResult & 0xFF) != Trans2Quik2Bit64.TRANS2QUIK_SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(Trans2Quik2Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik2Bit64.ResultToString(sendResult & 0xFF));
                }
            }

        }
    }
}
