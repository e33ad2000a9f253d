/*
 * Connects to a QUIK terminal through one of two library APIs, Trans2Quik or Trans2Quik4Bit64, and
 * keeps IsConnected in line with what that library reports. Connect records the choice in
 * _is64bit, and Disconnect, IsConnectToTerminal and SendOrder all branch on it, so Connect must
 * run first. Status and transaction outcomes go out through OnChangedStatus and OnTransStatus.
 * They come from the callbacks the library invokes and from the immediate results of Connect and
 * SendOrder. IsConnected is written by Connect, Disconnect and the callbacks, so its value
 * reflects whichever of these ran last.
 */
using Adapter.Model;
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_4;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.Quik.Providers.QuikIo.Quik_4
{
    class QuikTerminal4 : AbstractEventHandlers
    {
        /// <summary>
        /// Starts false and is set only from library results; nothing here locks it, though the
        /// callbacks also write it.
        /// </summary>
        public bool IsConnected = false;
        private int error = 0;
        private int len;
        private Data data;
        /// <summary>
        /// Selects the API for every later call on this instance; it is fixed by the most recent
        /// Connect.
        /// </summary>
        private bool _is64bit = false;
        /// <summary>
        /// Message buffer for the Trans2Quik calls; its Capacity of 256 is passed as the buffer
        /// size on each call.
        /// </summary>
        private System.Text.StringBuilder msg = new System.Text.StringBuilder(256);
        public string Key = "";

        public string Path = "";

        /// <summary>
        /// Key is attached to every OnChangedStatus report from this instance; no library call
        /// happens until Connect.
        /// </summary>
        public QuikTerminal4(string key, Data data)
        {
            Key = key;
            IsConnected = false;
            this.data = data;
        }
        /// <summary>
        /// Error-message buffer and its size for the Trans2Quik4Bit64 calls, kept at 50 bytes.
        /// </summary>
        private byte[] EMsg = new byte[50];
        private uint EMsgSz = 50;
        /// <summary>
        /// Holds the raw integer from the last Trans2Quik4Bit64.Connect call, before masking.
        /// </summary>
        int rez = -1;

        /// <summary>
        /// Подключается к терминалу
        /// </summary>
        /// <param name="path">Путь к терминалу</param>
        public void Connect(string path, bool is64)
        {
            // Stored first because every later method on this instance branches on it, not on the
            // path or connection state.
            _is64bit = is64;
            Path = path;
            var r = new Random();
            len = r.Next(10000, 999999);

            if (!_is64bit)
            {
                // The status callback and the reply callback are both registered before CONNECT.
                // Because of ||, a failed status registration skips the reply registration, and
                // either failure returns without calling CONNECT.
                if (Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity) !=
                Trans2Quik.Result.SUCCESS ||
                Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg,
                    msg.Capacity) != Trans2Quik.Result.SUCCESS)
                {
                    IsConnected = false;
                    return;
                }

                bool IsFail = false;
                Trans2Quik.Result Result = Trans2Quik.Result.SUCCESS;
                try
                {
                    Result = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                    // The status is reported before IsConnected is updated, so a handler reading
                    // IsConnected here still sees the previous value.
                    OnChangedStatus(msg.ToString(), this.Key, true, Result);
                }
                catch (Exception exc)
                {
                    IsFail = true;
                }

                // If CONNECT or the status report throws, the method returns with IsConnected
                // unchanged from before the call.
                if (IsFail)
                {
                    return;
                }

                switch (Result)
                {
                    // ALREADY_CONNECTED_TO_QUIK counts as connected, so a repeated Connect on a
                    // live connection keeps IsConnected true.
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
                var IsFail = false;
                string Result = "";
                try
                {
                    // The 64-bit path connects first and registers the callbacks afterwards, the
                    // reverse of the order in the Trans2Quik branch.
                    rez = Trans2Quik4Bit64.Connect(path, ref error, EMsg, EMsgSz);
                    // Only the low byte of the raw result is named. For example, a raw value of 4
                    // gives "ALREADY_CONNECTED_TO_QUIK", and an unmatched value gives
                    // "UNKNOWN_VALUE".
                    Result = Trans2Quik4Bit64.ResultToString(rez & 0xFF);

                    var del = new Trans2Quik4Bit64.connection_status_callback(Connection_status_callback_Report);
                    var del2 = new Trans2Quik4Bit64.transaction_reply_callback(transaction_reply_callback_impl);
                    // The GCHandles keep both delegates reachable while the library holds them as
                    // callbacks. They are not freed here, so the delegates stay alive after
                    // Connect returns.
                    var gchandle = System.Runtime.InteropServices.GCHandle.Alloc(del);
                    var gchandle2 = System.Runtime.InteropServices.GCHandle.Alloc(del2);
                    EMsg = new byte[50];
                    EMsgSz = 50;
                    uint nExtendedErrorCode = 0;
                    int pnExtendedErrorCode = 0;

                    // The connection-status callback is registered only when the DLL reports
                    // itself connected, while the reply callback is registered in either case.
                    if (Trans2Quik4Bit64.IsDLLConnected())
                    {
                        Trans2Quik4Bit64.set_connection_status_callback(del, nExtendedErrorCode, EMsg, EMsgSz);

                    }
                    Trans2Quik4Bit64.set_transaction_reply_callback(del2, ref pnExtendedErrorCode, EMsg, EMsgSz);
                    OnChangedStatus(msg.ToString(), Key, true, Result);
                }
                catch (Exception exc)
                {
                    IsFail = true;
                }

                if (IsFail)
                {
                    return;
                }

                // Enum ToString yields the member name, so these match the names that
                // ResultToString returns for codes 0 and 4. Any other name leaves IsConnected
                // false.
                if (Result == Trans2Quik.Result.SUCCESS.ToString() ||
                    Result == Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString())
                { IsConnected = true; }
                else { IsConnected = false; return; }
            }
        }

        // определение функции обратного вызова для состояния соединения
        public void Connection_status_callback_Report(Int32 nConnectionEvent, UInt32 nExtendedErrorCode, byte[] lpstrInfoMessage)
        {
            try
            {
                // The event is reported before the flag changes. Events other than the three
                // handled cases leave IsConnected as it was, and any exception, including one from
                // a handler, is swallowed inside this callback.
                OnChangedStatus(Trans2Quik4Bit64.ByteToString(lpstrInfoMessage), this.Key, true, Trans2Quik4Bit64.ResultToString(nConnectionEvent));

                switch (nConnectionEvent)
                {
                    case Trans2Quik4Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                        IsConnected = false; break;
                    case Trans2Quik4Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                        IsConnected = false; break;
                    case Trans2Quik4Bit64.TRANS2QUIK_QUIK_CONNECTED:
                        IsConnected = true; break;
                }
            }
            catch (Exception exc) { }
        }

        /// <summary>
        /// Its signature matches Trans2Quik4Bit64.transaction_reply_callback. dwTransId is cast to
        /// int, so ids above int.MaxValue arrive negative. With no try/catch here, an exception
        /// from OnTransStatus stops the method before IsConnected is updated.
        /// </summary>
        public void transaction_reply_callback_impl(Int32 nTransactionResult, Int32 nTransactionExtendedErrorCode, Int32 nTransactionReplyCode, UInt32 dwTransId, UInt64 nOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransactionReplyDescriptor)
        {            
            OnTransStatus(Trans2Quik4Bit64.ResultToString(nTransactionResult & 0xFF), (int)dwTransId, nOrderNum, TransactionReplyMessage);
            // The report above uses the masked code, but this switch tests the raw value. A
            // successful reply also marks the terminal connected.
            switch (nTransactionResult)
            {
                case Trans2Quik4Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
                    IsConnected = false;
                    return ;
                case Trans2Quik4Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
                    IsConnected = false;
                    return;
                case Trans2Quik4Bit64.TRANS2QUIK_SUCCESS:
                    IsConnected = true;
                    return ;
                default:
                    break;
            }
        }

        /// <summary>
        /// Функция обратного вызова, позволяющая определить состояние соединения с терминалом QUIK 
        /// </summary>
        /// <param name="evnt">Состояние соединения</param>
        /// <param name="err">Код ошибки</param>
        /// <param name="m">Сообщение об ошибке</param>
        private void StatusCallback(Trans2Quik.Result evnt, int err, String m)
        {
            try
            {
                // The enum event is passed straight to the report. Only the three handled events
                // change IsConnected, and any exception is swallowed.
                OnChangedStatus(m, Key, true, evnt);

                switch (evnt)
                {
                    case Trans2Quik.Result.QUIK_DISCONNECTED:
                        IsConnected = false; break;
                    case Trans2Quik.Result.DLL_DISCONNECTED:
                        IsConnected = false; break;
                    case Trans2Quik.Result.QUIK_CONNECTED:
                        IsConnected = true; break;
                }
            }
            catch (Exception exc) { }
        }

        /// <summary>
        /// Функция обратного вызова, позволяющая определить результат выставления транзакции
        /// </summary>
        /// <param name="r">Результат транзакции</param>
        /// <param name="err">Код ошибки</param>
        /// <param name="rc">Детализированное описание результата соединения</param>
        /// <param name="tid">Идентификатор транзакции</param>
        /// <param name="order_id">Номер ордера, выставленного транзакцией</param>
        /// <param name="msg">Сообщение о результате транзакции</param>
        private void TransactionReplyCallback(Trans2Quik.Result r, int err, int rc, int tid, double order_id, string msg)
        {
            // The reply is reported first. DLL_NOT_CONNECTED and QUIK_NOT_CONNECTED clear
            // IsConnected, SUCCESS sets it, and any other result leaves it unchanged.
            OnTransStatus(r, tid, order_id, msg);

            switch (r)
            {
                case Trans2Quik.Result.DLL_NOT_CONNECTED:
                    IsConnected = false; return;
                case Trans2Quik.Result.QUIK_NOT_CONNECTED:
                    IsConnected = false; return;
                case Trans2Quik.Result.SUCCESS:
                    IsConnected = true; return;
            }
        }

        public void Disconnect()
        {
            try
            {
                // The results of both disconnect calls are ignored.
                if (!_is64bit)
                {
                    Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
                }
                else
                {
                    Trans2Quik4Bit64.DisconnectResult();
                }
                // IsConnected is cleared whatever the library returned. Only an exception, which
                // is swallowed, leaves it as it was.
                IsConnected = false;
            } catch( Exception exc)
            {

            }
        }

        /// <summary>
        /// Проверяет, подключена ли QUIK к серверу
        /// </summary>
        /// <returns></returns>
        public bool IsConnectToTerminal()
        {
            // Asks the library on each call instead of reading IsConnected. Any exception and any
            // other result give false.
            try
            {
                if (!_is64bit)
                {
                    Trans2Quik.Result Result = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);
                    // The comparison ignores case and accepts the enum member name spelled with or
                    // without the underscore.
                    if (Result.ToString().ToUpper() == "QUIK_CONNECTED" || Result.ToString().ToUpper() == "QUIKCONNECTED")
                    {
                        return true;
                    }
                }
                else
                {
                    if (Trans2Quik4Bit64.IsQuikConnected())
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
        /// Fire-and-forget: outcomes arrive through the transaction reply callback; a send
        /// refused at once is reported here, as the reply to its transaction id.
        /// </summary>
        public void SendOrder(ParamOfTransactionModel paramOfTransaction)
        {
            if (!_is64bit)
            {
                // Only an immediate refusal is reported here. When the send succeeds, the outcome
                // comes later through TransactionReplyCallback.
                Trans2Quik.Result sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);
                if (sendResult != Trans2Quik.Result.SUCCESS)
                {
                    // If TrandId does not parse, tid is 0. For example, "12a" reports the refusal
                    // against id 0, with order number 0.
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(sendResult, tid, 0, msg.ToString());
                }
            }
            else
            {
                int sendResult = Trans2Quik4Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
                // The result is masked to its low byte before it is compared with the success
                // code.
                if ((sendResult & 0xFF) != Trans2Quik4Bit64.TRANS2QUIK_SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    // The call returns only an integer, so the result name is used for both the
                    // status and the message text.
                    OnTransStatus(Trans2Quik4Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik4Bit64.ResultToString(sendResult & 0xFF));
                }
            }
        }
    }
}
