/*
 * Connects to a QUIK terminal through one of two native bridges and keeps IsConnected in step with
 * it. The Trans2Quik wrapper is used when Connect gets is64 false, and Trans2Quik8Bit64 when it
 * gets true. Connect stores that choice in _is64bit, and Disconnect, IsConnectToTerminal and
 * SendOrder branch on it, so Connect has to run first; before it runs they take the Trans2Quik
 * path. Connect registers a status callback and a transaction-reply callback. The native side then
 * calls them, and each passes the event on through OnChangedStatus or OnTransStatus before setting
 * IsConnected from the event code. SendOrder sends asynchronously, so results normally come back
 * through the reply callback.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Quik.Providers.QuikIo.Quik_8;
using Adapter.Providers.QuikIo;
using Adapter.Model;

namespace Adapter.Quik.Providers.QuikIo.Quik_8
{
    /// <summary>
    /// Для работы с версией 8 quik
    /// </summary>
    internal class QuikTerminal8 : AbstractEventHandlers
    {
        /// <summary>
        /// Written by Connect, both status callbacks, both reply callbacks and Disconnect; an event
        /// code that matches none of their cases leaves it as it was.
        /// </summary>
        public bool IsConnected = false;

        /// <summary>
        /// Receives the extended error code from the Trans2Quik calls, which take it as an out
        /// argument; each call overwrites the previous value.
        /// </summary>
        int error = 0; // recieve info about any errors 
        /// <summary>
        /// Error-text buffer for the Trans2Quik calls; its Capacity of 256 is passed with it as the
        /// buffer size, so buffer and size cannot drift apart.
        /// </summary>
        private StringBuilder msg = new StringBuilder(256);
        private int len;

        public string Key = "";
        public string Path = "";
        Data data;

        /// <summary>
        /// Selects the native library for every later call; only Connect sets it, so until Connect
        /// runs it is false and the Trans2Quik path is taken.
        /// </summary>
        bool _is64bit;
        /// <summary>
        /// Error-text buffer for the 64-bit library; EMsgSz must stay equal to its length, which is
        /// why Connect resets both together.
        /// </summary>
        byte[] EMsg = new byte[50];
        UInt32 EMsgSz = 50;
        /// <summary>
        /// Raw return code of the last 64-bit Connect, kept unmasked.
        /// </summary>
        Int32 rez = -1;

        public QuikTerminal8(string key, Data data)
        {
            Key = key;
            IsConnected = false;
            this.data = data;
        }

        public void Connect(string path, bool is64)
        {
            _is64bit = is64;

            this.Path = path;
            Random rnd = new Random();
            // Random.Next excludes its upper bound, so len falls between 10000 and 999998.
            len = rnd.Next(10000, 999999);

            if (_is64bit == false)
            {
                var statusResult = Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity);

                // In this path the callbacks are registered before CONNECT; the || short-circuits,
                // so if the status registration fails the reply callback is never registered and
                // Connect returns without trying to connect.
                if (statusResult != Trans2Quik.Result.SUCCESS || Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS)
                {
                    this.IsConnected = false;
                    return;
                }

                bool exit = false;
                var responseA = Trans2Quik.Result.SUCCESS;
                try
                {
                    // If CONNECT throws, no status event is raised, Connect returns at once and
                    // IsConnected keeps whatever value it had.
                    responseA = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                    OnChangedStatus(msg.ToString(), Key, true, responseA);
                }
                catch (Exception ex)
                {
                    exit = true;
                }
                if (exit == true) return;
                // ALREADY_CONNECTED_TO_QUIK counts as connected, so a repeated Connect still
                // leaves IsConnected true; every other code sets it false.
                switch (responseA)
                {
                    case Trans2Quik.Result.SUCCESS:
                        this.IsConnected = true;
                        break;
                    case Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK:
                        this.IsConnected = true;
                        break;
                    default:
                        this.IsConnected = false;
                        break;
                }
            }
            else
            {
                bool exit = false;
                string resIs64bit = "";
                try
                {
                    // This path connects first and registers callbacks afterwards; rez keeps the
                    // raw code and only its low byte is turned into a name.
                    rez = Trans2Quik8Bit64.Connect(path, ref error, EMsg, EMsgSz);
                    resIs64bit = Trans2Quik8Bit64.ResultToString(rez & 0xff);
                    Trans2Quik8Bit64.connection_status_callback _scbt = new Trans2Quik8Bit64.connection_status_callback(Connection_status_callback_Report);
                    Trans2Quik8Bit64.transaction_reply_callback _t = new Trans2Quik8Bit64.transaction_reply_callback(transaction_reply_callback_impl);
                    // GCHandle.Alloc keeps both delegates reachable, so the garbage collector does
                    // not reclaim them while the native library holds pointers to them.
                    GCHandle.Alloc(_scbt);
                    GCHandle.Alloc(_t);

                    // A fresh buffer and a matching size are set before the registration calls, so
                    // those calls write into an empty buffer rather than the one Connect filled.
                    EMsg = new byte[50];
                    EMsgSz = 50;
                    UInt32 EC = 0;
                    int handl = 0;

                    // No status callback is set when the library is not linked to the terminal;
                    // the status event still carries the connect result.
                    if (Trans2Quik8Bit64.IsDLLConnected() == true)
                    {
                        Trans2Quik8Bit64.set_connection_status_callback(_scbt, EC, EMsg, EMsgSz);
                    }
                    // The reply callback is registered whether or not the library reports being
                    // linked to the terminal.
                    Trans2Quik8Bit64.set_transaction_reply_callback(_t, ref handl, EMsg, EMsgSz);

                    OnChangedStatus(msg.ToString(), Key, true, resIs64bit);
                }
                catch (Exception ex)
                {
                    exit = true;
                }
                if (exit == true) return;


                // resIs64bit is a name, so it is compared against Trans2Quik enum member names
                // (Enum.ToString yields the member name); the test only matches when
                // ResultToString yields exactly SUCCESS or ALREADY_CONNECTED_TO_QUIK.
                if (resIs64bit != Trans2Quik.Result.SUCCESS.ToString() && resIs64bit != Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString())
                {
                    IsConnected = false;
                }
                else
                {
                    IsConnected = true;
                }
            }

        }

        /// <summary>
        /// Функция обратного вызова для регистрации функций мониторинга состояния соединения.
        /// </summary>
        public void Connection_status_callback_Report(Int32 nConnectionEvent, UInt32 nExtendedErrorCode, byte[] lpstrInfoMessage)
        {
            try
            {
                //Convertation of information messages from byte[] type to string
                OnChangedStatus(Trans2Quik8Bit64.ByteToString(lpstrInfoMessage), Key, true, Trans2Quik8Bit64.ResultToString(nConnectionEvent));
                // The event goes to OnChangedStatus before IsConnected changes, so the flag is
                // updated only after that call returns; any other event code leaves it untouched,
                // and the catch stops exceptions from leaving this method.
                switch (nConnectionEvent)
                {
                    case Trans2Quik8Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                        this.IsConnected = false;
                        break;
                    case Trans2Quik8Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                        this.IsConnected = false;
                        break;
                    case Trans2Quik8Bit64.TRANS2QUIK_QUIK_CONNECTED:
                        this.IsConnected = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }

        }

        public void transaction_reply_callback_impl(Int32 nTransactionResult, Int32 nTransactionExtendedErrorCode, Int32 nTransactionReplyCode, UInt32 dwTransId, UInt64 nOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransactionReplyDescriptor)
        {
            // Every reply is passed on first, with the low byte of the result code turned into a
            // name and the unsigned transaction id cast to int.
            OnTransStatus(Trans2Quik8Bit64.ResultToString(nTransactionResult & 0xff), (int)dwTransId, nOrderNum, TransactionReplyMessage);
            // The reply code also serves as a connection signal: SUCCESS marks the link up and the
            // two not-connected codes mark it down; any other result, such as a rejected
            // transaction, leaves IsConnected unchanged.
            if (nTransactionResult == Trans2Quik8Bit64.TRANS2QUIK_SUCCESS)
            {
                IsConnected = true;
            }
            else if (nTransactionResult == Trans2Quik8Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED)
            {
                IsConnected = false;
            }
            else if (nTransactionResult == Trans2Quik8Bit64.TRANS2QUIK_DLL_NOT_CONNECTED)
            {
                IsConnected = false;
            }
        }

        /// <summary>
        /// Функция возвращает состояние соединения (см. обратный вызов callback-функции для регистрации функций мониторинга состояния соединения).
        /// </summary>
        private void StatusCallback(Trans2Quik.Result evnt, int err, string m)
        {
            try
            {
                // Same order as Connection_status_callback_Report: report first, then change
                // IsConnected only for the three connection events.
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
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Функция, реализующая механизм реагирования на события, поступающие от терминала QUIK
        /// </summary>
        private void TransactionReplyCallback(Trans2Quik.Result r, int err, int rc, int tid, double order_id, string msg)
        {
            // This callback has no try/catch, so an exception from OnTransStatus leaves the method
            // before IsConnected is updated.
            OnTransStatus(r, tid, order_id, msg);

            switch (r)
            {
                case Trans2Quik.Result.SUCCESS: IsConnected = true; break;
                case Trans2Quik.Result.QUIK_NOT_CONNECTED: IsConnected = false; break;
                case Trans2Quik.Result.DLL_NOT_CONNECTED: IsConnected = false; break;
            }

        }

        /// <summary>
        /// Отключение терминала QUIK от DLL
        /// </summary>
        public void Disconnect()
        {

            try
            {
                // Uses the library that Connect chose. The result of either disconnect call is
                // ignored and IsConnected is set false afterwards, unless the call throws, in
                // which case the flag keeps its value.
                if (_is64bit == false)
                {
                    Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
                }
                else
                {
                    Trans2Quik8Bit64.DisconnectResult();
                }
                IsConnected = false;
            }
            catch (Exception ex)
            {

            }
        }

        #region INTERFACE METHOD
        /// <summary>
        /// Вернет true или false
        /// </summary>
        public bool IsConnectToTerminal()
        {
            try
            {
                // Проверка -получаем с квика результат, если полученное значение = "QUIK_CONNECTED" то мы подключены, иначе нет.
                // Возвращает ЛОЖЬ, если:
                // - закрывается программа QUIK или переходит в офлайн режим
                if (_is64bit == false)
                {
                    Trans2Quik.Result statusConnection = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);

                    // The status is matched by its enum name in upper case, and either
                    // QUIK_CONNECTED or QUIKCONNECTED is accepted; any other status falls through
                    // to the false below.
                    if (statusConnection.ToString().ToUpper() == "QUIK_CONNECTED" || statusConnection.ToString().ToUpper() == "QUIKCONNECTED") return true;
                }
                else
                {
                    // The 64-bit library's wrapper returns a bool directly, so no name matching is
                    // needed here.
                    if (Trans2Quik8Bit64.IsQuikConnected() == true)
                    {
                        return true;
                    }
                }

            }
            catch
            {

            }
            // Reached for any status other than connected, and after any exception from the native
            // calls.
            return false;
        }


        public void SendOrder(ParamOfTransactionModel paramOfTransaction)
        {
            if (_is64bit == false)
            {
                // The outcome arrives through TransactionReplyCallback; a send that fails at once
                // is reported here instead.
                var sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);
                if (sendResult != Trans2Quik.Result.SUCCESS)
                {
                    // If TrandId is not a valid int, TryParse sets tid to 0, so the failure is
                    // reported against transaction id 0; the order number is passed as 0.
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(sendResult, tid, 0, msg.ToString());
                }
            }
            else
            {
                int sendResult = Trans2Quik8Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
                // Only the low byte of the result is compared and named, and that name is passed
                // both as the status and as the message text.
                if ((sendResult & 0xFF) != Trans2Quik8Bit64.TRANS2QUIK_SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(Trans2Quik8Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik8Bit64.ResultToString(sendResult & 0xFF));
                }
            }
        }
        #endregion
    }
}
