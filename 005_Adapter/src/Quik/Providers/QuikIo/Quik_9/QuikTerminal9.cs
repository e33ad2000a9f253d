/*
 * Connects to a QUIK terminal through either the Trans2Quik wrapper or the Trans2Quik9Bit64
 * bindings, and tracks whether the link is up in IsConnected. The is64 argument of Connect picks
 * the library and is kept in _is64bit; Disconnect, IsConnectToTerminal and SendOrder branch on
 * that flag, so they use the Trans2Quik path until Connect has run. Connect registers a
 * connection-status callback and a transaction-reply callback. Those callbacks forward each native
 * event through OnChangedStatus or OnTransStatus and then set IsConnected from the event code.
 * SendOrder only queues a transaction; its outcome comes back later through the reply callback.
 */
using Adapter.Model;
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_9;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;


namespace Adapter.Quik.Providers.QuikIo.Quik_9
{
  internal class QuikTerminal9: AbstractEventHandlers
  {
        public bool IsConnected = false;
 
        /// <summary>
        /// Out argument for the extended error code of the Trans2Quik calls; each call overwrites
        /// it.
        /// </summary>
        int error = 0; // recieve info about any errors 
        /// <summary>
        /// Error text from the Trans2Quik calls is written here; its Capacity of 256 is passed as
        /// the buffer size.
        /// </summary>
        private StringBuilder msg = new StringBuilder(256);
        private int len;

        public string Key = "";
        public string Path = "";
        Data data;

        /// <summary>
        /// Set only by Connect; until then it is false, so the other methods call the Trans2Quik
        /// wrapper.
        /// </summary>
        bool _is64bit;
        /// <summary>
        /// Error-text buffer for the 64-bit library; EMsgSz has to equal its length, so Connect
        /// replaces both at once.
        /// </summary>
        byte[] EMsg = new byte[50];
        UInt32 EMsgSz = 50;
        /// <summary>
        /// Raw result of the last Trans2Quik9Bit64.Connect, kept before masking.
        /// </summary>
        Int32 rez = -1;

        public QuikTerminal9(string key, Data data)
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
            // Random.Next excludes its upper bound, so len is between 10000 and 999998.
            len = rnd.Next(10000, 999999);
                        
            if (_is64bit == false)
            {
                var statusResult = Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity);

                // Both callbacks are registered before CONNECT; because || short-circuits, a
                // failed status registration skips the reply registration, and Connect returns
                // with IsConnected false.
                if (statusResult != Trans2Quik.Result.SUCCESS || Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS)
                {
                    this.IsConnected = false;
                    return;
                }

                bool exit = false;
                var responseA = Trans2Quik.Result.SUCCESS;
                try
                {
                    // If CONNECT throws, the status event is skipped, Connect returns early and
                    // IsConnected is left as it was.
                    responseA = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);
                    OnChangedStatus(msg.ToString(), Key, true, responseA);
                }
                catch (Exception ex)
                {
                    exit = true;
                }
                if (exit == true) return;
                // A repeated connect answers ALREADY_CONNECTED_TO_QUIK, which is treated like
                // SUCCESS; any other code sets IsConnected false.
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
                        // Only the low byte is named: for example a raw 4 gives
                        // "ALREADY_CONNECTED_TO_QUIK", and anything outside 0–14 after masking
                        // gives "UNKNOWN_VALUE".
                        rez = Trans2Quik9Bit64.Connect(path, ref error, EMsg, EMsgSz);
                        resIs64bit = Trans2Quik9Bit64.ResultToString(rez & 0xff);
                        Trans2Quik9Bit64.connection_status_callback _scbt = new Trans2Quik9Bit64.connection_status_callback(Connection_status_callback_Report);
                        Trans2Quik9Bit64.transaction_reply_callback _t = new Trans2Quik9Bit64.transaction_reply_callback(transaction_reply_callback_impl);
                        // Keeps both delegates reachable through GC handles, so the garbage
                        // collector does not reclaim them while the native library can still call
                        // through them.
                        GCHandle.Alloc(_scbt);
                        GCHandle.Alloc(_t);

                        // The registration calls get a new empty buffer and a matching size rather
                        // than the one Connect wrote into.
                        EMsg = new byte[50];
                        EMsgSz = 50;
                        UInt32 EC = 0;
                        int handl = 0;

                        // If the library reports it is not linked to the terminal, no status
                        // callback is set; the status event and IsConnected still follow the
                        // connect result.
                        if (Trans2Quik9Bit64.IsDLLConnected() == true)
                        {
                            Trans2Quik9Bit64.set_connection_status_callback(_scbt, EC, EMsg, EMsgSz);
                        }
                        // The reply callback is registered in either case, regardless of the
                        // IsDLLConnected check above.
                        Trans2Quik9Bit64.set_transaction_reply_callback(_t, ref handl, EMsg, EMsgSz);

                    OnChangedStatus(msg.ToString(), Key, true, resIs64bit);
                }
                    catch (Exception ex)
                    {
                        exit = true;
                    }
                    if (exit == true) return;


                // Compares names, not numbers: ResultToString output is matched against Trans2Quik
                // enum member names. For example, a raw result of 0 gives "SUCCESS" and sets
                // IsConnected true, while 2 gives "QUIK_TERMINAL_NOT_FOUND" and sets it false.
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
                OnChangedStatus(Trans2Quik9Bit64.ByteToString(lpstrInfoMessage), Key, true, Trans2Quik9Bit64.ResultToString(nConnectionEvent));
                // IsConnected changes only after OnChangedStatus returns, and only for the three
                // events below; for example, event 10 (DLL_CONNECTED) is reported but leaves the
                // flag as it was. The catch keeps exceptions from leaving this method.
                switch (nConnectionEvent)
                {
                    case Trans2Quik9Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                        this.IsConnected = false;                              
                        break;
                    case Trans2Quik9Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                        this.IsConnected = false;
                        break;
                    case Trans2Quik9Bit64.TRANS2QUIK_QUIK_CONNECTED:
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
            // The reply is forwarded first: the low byte of the result becomes a name and the
            // unsigned transaction id is cast to int.
            OnTransStatus(Trans2Quik9Bit64.ResultToString(nTransactionResult & 0xff), (int)dwTransId, nOrderNum, TransactionReplyMessage);

            // The transaction result doubles as a connection signal. SUCCESS sets IsConnected true
            // and the two not-connected codes set it false; anything else, for example
            // WRONG_SYNTAX (5), leaves it unchanged.
            switch (nTransactionResult)
            {
                case Trans2Quik9Bit64.TRANS2QUIK_SUCCESS: this.IsConnected = true; break;
                case Trans2Quik9Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED: this.IsConnected = false; break;
                case Trans2Quik9Bit64.TRANS2QUIK_DLL_NOT_CONNECTED: this.IsConnected = false; break;
            }                      
           
        }


        /// <summary>
        /// Функция возвращает состояние соединения (см. обратный вызов callback-функции для регистрации функций мониторинга состояния соединения).
        /// </summary>
        private void StatusCallback(Trans2Quik.Result evnt, int err, string m)
        {
            try
            {
                // Reports the event first, then updates IsConnected only for the three connection
                // events; other events change nothing.
                OnChangedStatus(m, Key, true, evnt);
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
            // No try/catch here, so if OnTransStatus throws, the switch below does not run.
            OnTransStatus(r, tid, order_id, msg);

            switch (r)
            {
                case Trans2Quik.Result.SUCCESS: this.IsConnected = true; break;
                case Trans2Quik.Result.QUIK_NOT_CONNECTED: this.IsConnected = false; break;
                case Trans2Quik.Result.DLL_NOT_CONNECTED: this.IsConnected = false; break;
            }
           
        }


        /// <summary>
        /// Отключение терминала QUIK от DLL
        /// </summary>
        public void Disconnect()
        {
           
            try
            {
                // Goes to whichever library Connect selected. The name returned by
                // DisconnectResult is discarded, and IsConnected becomes false unless the call
                // throws.
                if (_is64bit == false)
                {
                    Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
                }
                else
                {
                    Trans2Quik9Bit64.DisconnectResult();
                }
                IsConnected = false;
            }
            catch (Exception ex)
            {
                
            }
        }

        #region INTERFACE METHOD
        public bool IsConnectToTerminal()
        {
            try
            {
                // Проверка -получаем с квика результат, если полученное значение = "QUIK_CONNECTED" то мы подключены, иначе нет.
                // Возвращает ЛОЖЬ, если:
                // - закрывается программа QUIK или переходит в офлайн режим
                if (_is64bit == false)
                {
                    // The status is matched by its upper-cased enum name, and both QUIK_CONNECTED
                    // and QUIKCONNECTED count as connected; any other status ends in the false
                    // below.
                    Trans2Quik.Result statusConnection = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);

                    if (statusConnection.ToString().ToUpper() == "QUIK_CONNECTED" || statusConnection.ToString().ToUpper() == "QUIKCONNECTED") return true;
                }
                else
                {
                    // IsQuikConnected is true only when the masked result equals
                    // TRANS2QUIK_QUIK_CONNECTED (8); every other code gives false.
                    if (Trans2Quik9Bit64.IsQuikConnected() == true) 
                    {                       
                        return true;
                    }                   
                }
            }
            catch
            {
            }
            // Reached when the terminal is not connected or a native call threw.
            return false;
        }

        /// <summary>
        /// Асинхронная посылка транзакции в терминал QUIK
        /// </summary>
        /// <param name="paramOfTransaction">Параметры ордера</param>
        public void SendOrder(ParamOfTransactionModel paramOfTransaction)
        {
            // The outcome is known through the reply callback; a send refused at once is
            // reported here, as the reply to its transaction id.
            if (_is64bit == false)
            {
                Trans2Quik.Result sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);
                if (sendResult != Trans2Quik.Result.SUCCESS)
                {
                    // A TrandId that does not parse leaves tid at 0, so the failure is reported
                    // for transaction id 0, with order number 0.
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(sendResult, tid, 0, msg.ToString());
                }
            }
            else
            {
                // send_async_transaction_test returns only the raw code and keeps its error text
                // to itself, so the name of the masked code is used as both status and message;
                // for example, 5 is reported as "WRONG_SYNTAX" twice.
                int sendResult = Trans2Quik9Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
                if ((sendResult & 0xFF) != Trans2Quik9Bit64.TRANS2QUIK_SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(Trans2Quik9Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik9Bit64.ResultToString(sendResult & 0xFF));
                }
            }
        }
        #endregion INTERFACE METHOD


    }

   
}
