/*
 * Connects to a QUIK terminal through one of two native bridges: the Trans2Quik wrapper, or
 * Trans2Quik0Bit64 when Connect is called with is64 set. Connect stores that choice in _is64bit,
 * and Disconnect, IsConnectToTerminal and SendOrder all branch on it, so Connect must run first;
 * before it, the non-64-bit path is taken. Native status and transaction-reply callbacks pass each
 * event on through the inherited OnChangedStatus and OnTransStatus, and also update the public
 * IsConnected flag. Connect sets that flag from its own result, and Disconnect clears it.
 */
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_0;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.Quik.Providers.QuikIo.Quik_0
{
    class QuikTerminal0 : AbstractEventHandlers
    {
        /// <summary>
        /// Set by Connect's result, then kept current by the callbacks: it becomes true on
        /// connected or SUCCESS events and false on disconnected or not-connected events.
        /// </summary>
        public bool IsConnected;

        /// <summary>
        /// Receives the extended error code from each non-64-bit native call; every call overwrites
        /// it.
        /// </summary>
        private int error;

        /// <summary>
        /// Shared error-text buffer for the non-64-bit calls, whose Capacity of 256 is passed as
        /// the buffer size.
        /// </summary>
        private StringBuilder msg = new StringBuilder(256);
        /// <summary>
        /// A 50-byte message buffer for the 64-bit calls, with its size passed in EMsgSz.
        /// </summary>
        private byte[] EMsg = new byte[50];
        private uint EMsgSz = 50;
        /// <summary>
        /// Raw return of the 64-bit Connect; only its low byte is read as the result code.
        /// </summary>
        private int rez = -1;

        private int len;
        /// <summary>
        /// Set by Connect; it selects the native branch for every later call.
        /// </summary>
        private bool _is64bit;
        public string Key = "";
        public string Path = "";
        public QuikTerminal0(string key, Data data)
        {
            Key = key;
            IsConnected = false;
        }
        public void Connect(string path, bool is64)
        {
            _is64bit = is64;
            Path = path;
            Random rnd = new Random();
            len = rnd.Next(10000, 999999);
            if (!_is64bit)
            {
                // Both callbacks are registered before CONNECT. If either registration does not
                // return SUCCESS, Connect returns with IsConnected false and CONNECT is never
                // called.
                if (Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS ||
Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS)
                {
                    IsConnected = false;
                    return;
                }

                bool flag_exp = false;
                Trans2Quik.Result result = Trans2Quik.Result.SUCCESS;
                // If CONNECT or a status handler throws, Connect returns at once and leaves
                // IsConnected as it was.
                try
                {
                    result = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                    OnChangedStatus(msg.ToString(), Key, true, result);
                }
                catch (Exception)
                {
                    flag_exp = true;
                }

                if (flag_exp)
                {
                    return;
                }
                switch (result)
                {
                    // ALREADY_CONNECTED_TO_QUIK counts as connected, so calling Connect twice
                    // still ends with IsConnected true.
                    case Trans2Quik.Result.SUCCESS:
                    case Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK:
                        IsConnected = true;
                        break;

                    default:
                        {
                            IsConnected = false;
                            return;
                        }
                }
            }
            else
            {
                bool flag_exp = false;
                string r = "";
                try
                {
                    // The 64-bit path connects first and registers the callbacks afterwards.
                    // Masking with 0xff keeps only the low byte, so a return of 0x104 is read as
                    // 4.
                    rez = Trans2Quik0Bit64.Connect(path, ref error, EMsg, EMsgSz);
                    r = Trans2Quik0Bit64.ResultToString(rez & 0xff);
                    Trans2Quik0Bit64.connection_status_callback connection_status_delegated = new Trans2Quik0Bit64.connection_status_callback	(Connection_status_callback_Report);
                    Trans2Quik0Bit64.transaction_reply_callback transaction_reply_callback_delegated = new Trans2Quik0Bit64.transaction_reply_callback(transaction_reply_callback_impl);
                    // These handles keep both delegates from being collected by the garbage
                    // collector while native code holds function pointers to them.
                    GCHandle.Alloc(connection_status_delegated);
                    GCHandle.Alloc(transaction_reply_callback_delegated);
                    // The buffer and its size are reset before the registration calls reuse them.
                    EMsg = new byte[50];
                    EMsgSz = 50;
                    uint nExtendedErrorCode = 0;
                    int dwTransId = 0;
                    // The status callback is registered only when the DLL reports itself
                    // connected; a failed connect still raises the status event with its result and
                    // clears IsConnected below.
                    if (Trans2Quik0Bit64.IsDLLConnected())
                    {
                        Trans2Quik0Bit64.set_connection_status_callback(connection_status_delegated, nExtendedErrorCode, EMsg, EMsgSz);
                    }
                    Trans2Quik0Bit64.set_transaction_reply_callback(transaction_reply_callback_delegated, ref dwTransId, EMsg, EMsgSz);
                    OnChangedStatus(msg.ToString(), Key, true, r);
                }
                catch (Exception)
                {
                    flag_exp = true;
                }
                if (flag_exp)
                    return;
                // Here r is a result name, so success is judged by comparing it with the names of
                // the non-64-bit enum's SUCCESS and ALREADY_CONNECTED_TO_QUIK values.
                if (r != Trans2Quik.Result.SUCCESS.ToString() && r != Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString())
                {
                    IsConnected = false;
                    return;
                }
                IsConnected = true;
            }
        }
        /// <summary>
        /// Native code calls this for connection events on the 64-bit path. It raises the status
        /// event first and then updates the flag. Any event other than the three listed leaves
        /// IsConnected unchanged, and exceptions are swallowed so that none reach the native
        /// caller.
        /// </summary>
        public void Connection_status_callback_Report(int nConnectionEvent, uint nExtendedErrorCode, byte[] lpstrInfoMessage)
        {
            try
            {
                OnChangedStatus(Trans2Quik0Bit64.ByteToString(lpstrInfoMessage), Key, true, Trans2Quik0Bit64.ResultToString(nConnectionEvent));

                switch (nConnectionEvent)
                {
                    case Trans2Quik0Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                        IsConnected = false;
                        break;
                    case Trans2Quik0Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                        IsConnected = false;
                        break;
                    case Trans2Quik0Bit64.TRANS2QUIK_QUIK_CONNECTED:
                        IsConnected = true;
                        break;
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Native code calls this for each reply on the 64-bit path. It raises OnTransStatus with
        /// the transaction id cast to int. A SUCCESS reply sets IsConnected, and either
        /// not-connected code clears it.
        /// </summary>
        public void transaction_reply_callback_impl(int nTransactionResult,
                                                    int nTransactionExtendedErrorCode,
                                                    int nTransactionReplyCode,
                                                    uint dwTransId,
                                                    ulong nOrderNum,
                                                    [MarshalAs(UnmanagedType.LPStr)] String TransactionReplyMessage,
                                                    IntPtr pTransactionReplyDescriptor)
        {
            OnTransStatus(Trans2Quik0Bit64.ResultToString(nTransactionResult & 0xff), (int)dwTransId, nOrderNum, TransactionReplyMessage);
            switch (nTransactionResult)
            {
                case Trans2Quik0Bit64.TRANS2QUIK_SUCCESS:
                    IsConnected = true;
                    break;
                case Trans2Quik0Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik0Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
                    IsConnected = false;
                    break;
            }
        }

        /// <summary>
        /// The non-64-bit counterpart of Connection_status_callback_Report, with the same
        /// event-then-flag order and the same swallowing of exceptions.
        /// </summary>
        private void StatusCallback(Trans2Quik.Result evnt, int err, string m)
        {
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
            catch (Exception) { }
        }

        /// <summary>
        /// The non-64-bit counterpart of transaction_reply_callback_impl. Here the order id arrives
        /// as a double and is passed on unchanged.
        /// </summary>
        private void TransactionReplyCallback(Trans2Quik.Result r, int err, int rc, int tid, double order_id, string msg)
        {
            OnTransStatus(r, tid, order_id, msg);
            switch (r)
            {
                case Trans2Quik.Result.SUCCESS:
                    IsConnected = true;
                    break;
                case Trans2Quik.Result.DLL_NOT_CONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik.Result.QUIK_NOT_CONNECTED:
                    IsConnected = false;
                    break;
            }
        }
        /// <summary>
        /// IsConnected is cleared only when the native disconnect call returns without throwing; an
        /// exception leaves the flag untouched.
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
                    Trans2Quik0Bit64.DisconnectResult();
                }
                IsConnected = false;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Asks the native bridge directly instead of reading IsConnected. An exception or any
        /// other result yields false.
        /// </summary>
        public bool IsConnectToTerminal()
        {
            try
            {
                if (!_is64bit)
                {
                    Trans2Quik.Result result = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);
                    // The enum value's name is upper-cased and matched against two spellings.
                    if (result.ToString().ToUpper() == "QUIK_CONNECTED" || result.ToString().ToUpper() == "QUIKCONNECTED") return true;
                }
                else
                {

                    if (Trans2Quik0Bit64.IsQuikConnected()) return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Both paths send asynchronously. A rejected order is reported through the reply
        /// callback; a send that fails at once is reported as the reply to its transaction id.
        /// </summary>
        public void SendOrder(Adapter.Model.ParamOfTransactionModel paramOfTransaction)
        {
            if (!_is64bit)
            {
                Trans2Quik.Result result = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);
                if (result != Trans2Quik.Result.SUCCESS)
                {
                    // A TrandId that does not parse leaves tid at 0, so that failure is reported
                    // for transaction id 0.
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(result, tid, 0, msg.ToString());
                }
            }
            else
            {
                int sendResult = Trans2Quik0Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
                // Only the low byte of the send result decides failure; the name of that byte is
                // reported both as the result and as the message, with order number 0.
                if ((sendResult & 0xFF) != Trans2Quik0Bit64.TRANS2QUIK_SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(Trans2Quik0Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik0Bit64.ResultToString(sendResult & 0xFF));
                }
            }
        }
    }
}
