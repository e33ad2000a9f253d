/*
 * Manages one QUIK terminal connection over two native bindings chosen by Connect's is64 flag:
 * Trans2Quik3Bit64 when it is true, the Trans2Quik wrapper when it is false. Connect records the
 * flag in _is64bit, which Disconnect, IsConnectToTerminal and SendOrder read, so those calls
 * follow whichever binding the last Connect picked. Library events reach
 * Connection_status_callback_Report and transaction_reply_callback_impl, or StatusCallback and
 * TransactionReplyCallback. Each forwards the event through OnChangedStatus or OnTransStatus of
 * the base class and then sets or clears IsConnected.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_3;
namespace Adapter.Quik.Providers.QuikIo.Quik_3
{
    internal class QuikTerminal3: AbstractEventHandlers
    {
        /// <summary>
        /// Last reported state, written by Connect, Disconnect and the handlers below;
        /// IsConnectToTerminal queries the library instead of reading it.
        /// </summary>
        public bool IsConnected = false;
        /// <summary>
        /// Shared extended-error slot for the Trans2Quik calls and the 64-bit Connect; each call
        /// overwrites it.
        /// </summary>
        private int error = 0;
        public string Key = "";
        public string Path = "";
        /// <summary>
        /// Message buffer for the Trans2Quik calls, which receive its Capacity of 256 as the size
        /// argument.
        /// </summary>
        private StringBuilder msg = new StringBuilder(256);

        private int len = 0;
        private Data data;

        /// <summary>
        /// False until Connect sets it, so before any Connect the other methods take the Trans2Quik
        /// branch.
        /// </summary>
        private bool _is64bit;

        #region 64bit
        /// <summary>
        /// Buffer and size for the 64-bit calls; the size passed must not exceed the array length,
        /// which is why Connect resets them together.
        /// </summary>
        byte[] EMsg = new byte[50];
        uint EMsgSz = 50;
        int rez = -1;
        #endregion

        /// <summary>
        /// Stores the key and data only; no library is touched until Connect.
        /// </summary>
        public QuikTerminal3(string key, Data data)
        {

            this.Key = key;
            IsConnected = false;

            this.data = data;

        }

        // Подключение
        public void Connect(string path, bool is64)
        {
            _is64bit = is64;
            Path = path;

            Random rnd = new Random();
            // Next's upper bound is exclusive, so len lands between 10000 and 999998.
            len = rnd.Next(10000, 999999);

            if (_is64bit)
            {
                bool goErr = false;
                string result = "";
                try
                {
                    // In this branch Connect runs before any callback is registered. Only the low
                    // byte is named, so a return of 0x100 masks to 0 and reads SUCCESS.
                    rez = Trans2Quik3Bit64.Connect(@path, ref error, EMsg, EMsgSz);
                    result = Trans2Quik3Bit64.ResultToString(rez & 0xFF);

                    Trans2Quik3Bit64.connection_status_callback c = new Trans2Quik3Bit64.connection_status_callback(Connection_status_callback_Report);
                    Trans2Quik3Bit64.transaction_reply_callback t = new Trans2Quik3Bit64.transaction_reply_callback(transaction_reply_callback_impl);
                    // GCHandle.Alloc roots both delegates so the garbage collector cannot reclaim
                    // them while the native library holds their pointers; the handles live only in
                    // these locals.
                    GCHandle gc1 = GCHandle.Alloc(c);
                    GCHandle gc2 = GCHandle.Alloc(t);

                    // The registration calls get a new 50-byte buffer, which replaces the one
                    // holding Connect's message.
                    EMsg = new byte[50];
                    EMsgSz = 50;
                    uint n_EC = 0;

                    // The status callback is registered only once the library reports it is linked;
                    // if not, the status event still carries the connect result and IsConnected is
                    // cleared below.
                    if (Trans2Quik3Bit64.IsDLLConnected())
                    {
                        Trans2Quik3Bit64.set_connection_status_callback(c, n_EC, EMsg, EMsgSz);
                    }
                    int x = 0;
                    // Registered whether or not IsDLLConnected was true; the return value and x
                    // are not checked.
                    Trans2Quik3Bit64.set_transaction_reply_callback(t, ref x, EMsg, EMsgSz);

                    // The message text is taken from msg, which this branch does not write; the
                    // result name comes from Connect.
                    OnChangedStatus(msg.ToString(), this.Key, true, result);
                }
                catch
                {
                    goErr = true;
                }

                if (goErr)
                    return;

                // result holds a ResultToString name and is compared against Trans2Quik.Result
                // member names, so a connect counts only when it read SUCCESS or
                // ALREADY_CONNECTED_TO_QUIK.
                if (!result.Equals(Trans2Quik.Result.SUCCESS.ToString()) &&
                    !result.Equals(Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString()))
                {
                    IsConnected = false;
                    return;
                }
                else
                    IsConnected = true;

                return;
            }

            // On this path the handlers are registered before CONNECT. If either returns nonzero,
            // Connect stops with IsConnected false and raises no status event, and because of the
            // ||, a failed status registration skips the reply one.
            if ((0 != Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity)) ||
                    (0 != Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg, msg.Capacity)))
            {
                IsConnected = false;
                return;
            }

            // пытаемся подключиться к Quik
            bool goErr2 = false;
            Trans2Quik.Result result2 = Trans2Quik.Result.SUCCESS;

            // An exception from CONNECT or from the status event makes Connect return early and
            // leaves IsConnected as it was.
            try
            {
                result2 = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                OnChangedStatus(msg.ToString(), this.Key, true, result2);
            }
            catch (Exception)
            {
                goErr2 = true;
            }

            if (goErr2) return;

            // SUCCESS and ALREADY_CONNECTED_TO_QUIK set the flag; every other result, for example
            // QUIK_TERMINAL_NOT_FOUND, clears it.
            switch (result2)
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

        #region 64bit

        /// <summary>
        /// Connection_status_callback_Report(int nConnectionEvent, uint nExtendedErrorCode, byte[] lpstrInfoMessage);
        /// </summary>
        public void Connection_status_callback_Report(Int32 nConnectionEvent, UInt32 nExtendedErrorCode, byte[] lpstrInfoMessage)
        {
             // The raw event code is named without masking, so values outside 0–14 read
             // UNKNOWN_VALUE; exceptions are swallowed so that none escapes into the native
             // caller.
             try
            {
                 string str = Trans2Quik3Bit64.ByteToString(lpstrInfoMessage);
                 string rep = Trans2Quik3Bit64.ResultToString(nConnectionEvent);
                 OnChangedStatus(str, this.Key, true, rep);
                // Events 9 and 11 clear the flag and 8 sets it; every other event, such as
                // DLL_CONNECTED (10), leaves it unchanged.
                switch (nConnectionEvent)
                {
                    case Trans2Quik3Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                        IsConnected = false;
                        break;
                    case Trans2Quik3Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                        IsConnected = false;
                        break;
                    case Trans2Quik3Bit64.TRANS2QUIK_QUIK_CONNECTED:
                        IsConnected = true;
                        break;
                }
            }
            catch
            {
            }
        }
       /// <summary>
       /// dwTransId is cast to int, so ids above int.MaxValue go negative. The result name uses the
       /// masked code while the switch uses the raw one, so only an exact 0, 7 or 6 changes
       /// IsConnected.
       /// </summary>
       public void transaction_reply_callback_impl(Int32 nTransactionResult, Int32 nTransactionExtendedErrorCode, Int32 nTransactionReplyCode, uint dwTransId, UInt64 nOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransactionReplyDescriptor)

        {
            string Result = Trans2Quik3Bit64.ResultToString(nTransactionResult & 0xFF);

            OnTransStatus(Result, (int)dwTransId, nOrderNum, TransactionReplyMessage);

            switch (nTransactionResult)
            {
                case Trans2Quik3Bit64.TRANS2QUIK_SUCCESS:
                    IsConnected = true;
                    return;
                case Trans2Quik3Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
                    IsConnected = false;
                    return;
                case Trans2Quik3Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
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
            // Exceptions raised while reporting or mapping the event are swallowed here.
            try
            {
                OnChangedStatus(m, this.Key, true, evnt);

                // QUIK_DISCONNECTED and DLL_DISCONNECTED clear the flag and QUIK_CONNECTED sets
                // it; any other event leaves it unchanged.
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


            // err and rc are dropped; only the result, the transaction id, the order id as a
            // double, and the text are forwarded.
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
            // The flag is cleared only when the disconnect call does not throw, and the 64-bit
            // result name is discarded.
            try
            {
                if (!_is64bit)
                {
                    Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
                }
                else
                {
                    Trans2Quik3Bit64.DisconnectResult();
                }
                IsConnected = false;
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Queries the library rather than returning IsConnected. After upper-casing, both
        /// QUIK_CONNECTED and QUIKCONNECTED are accepted as the enum name, and any exception, such
        /// as DllNotFoundException, yields false.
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
                    if (Trans2Quik3Bit64.IsQuikConnected())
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
        /// The transaction text comes from GetstringFormatTransaction of the base class; the branch
        /// depends on _is64bit from the last Connect.
        /// </summary>
        public void SendOrder(Adapter.Model.ParamOfTransactionModel paramOfTransaction)
        {
            if (!_is64bit)
            {
                // Sends without waiting; the outcome arrives through TransactionReplyCallback,
                // or is reported here when the library refuses the transaction at once.
                Trans2Quik.Result sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction),
                    out error, msg, msg.Capacity);
                if (sendResult != Trans2Quik.Result.SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    // An unparsable TrandId gives tid 0. This reports straight to OnTransStatus,
                    // so an immediate refusal does not change IsConnected.
                    OnTransStatus(sendResult, tid, 0, msg.ToString());
                }
            }
            else
            {
                // The result arrives through transaction_reply_callback_impl; a send refused at
                // once is reported here as the reply to its id.
                int sendResult = Trans2Quik3Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
                // Only the low byte is tested. On refusal the code's name serves as both the
                // result and the message, with order number 0.
                if ((sendResult & 0xFF) != Trans2Quik3Bit64.TRANS2QUIK_SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(Trans2Quik3Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik3Bit64.ResultToString(sendResult & 0xFF));
                }
            }

        }
    }
}
