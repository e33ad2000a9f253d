using Adapter.Model;
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_5;
using System;
using Result = Quik.Providers.QuikIo.Quik_5.Trans2Quik.Result;

namespace Adapter.Quik.Providers.QuikIo.Quik_5
{
    /// <summary>
    /// Wraps one terminal connection through the 32-bit or the 64-bit transaction library and keeps
    /// IsConnected up to date from the library's callbacks.
    /// </summary>
    class QuikTerminal5 : AbstractEventHandlers
    {

        public bool IsConnected = false;  // true - установлена связь с Quik
        private int error;  //код ошибки
        private int len;    // длина сообщения об ошибки
        private Data data;

        // описание ошибки (больше 255 символов)
        private System.Text.StringBuilder msg = new System.Text.StringBuilder(256);

        // идентификатор клиента
        public string Key = "";
        public string Path = "";
        private bool _is64bit;

        // длина и описание ошибки при 64 разрядной версии

        private byte[] EMsg = new byte[50];
        private uint EMsgSz = 50;

        private int rez = -1;

        public QuikTerminal5(string key, Data data)
        {
            Key = key;  // идентификатор клиента
            IsConnected = false; // состояние связи с терминалом
            this.data = data;
        }// Quik_terminal()

        //QUIK Terminal Connect
        public void Connect(string path, bool is64)
        {
            _is64bit = is64;
            Path = path;
            Random rnd = new Random();

            // len is set to a random value in 10000..999998, but no code here reads it.
            len = rnd.Next(10000, 999999);
            if (!_is64bit)
            {
                //в начале установить обработчик подключения
                if (Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(StatusCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS)
                {   // устанавливаем с помощью пользовательских функций с необходимыми параметрами

                    IsConnected = false;
                    return;
                }

                // обработчик событий
                // устанавливаем с помощью пользовательких функций с необходимыми параметрами
                // эта функция вызывается на каждый ответ на посланную транзакцию
                // ответы должны быть в специальной очереди, что-то наподобии 
                // просто запоминать, можно в структуры, так как
                // есть параметр - id сообщения и по ним связать
                // после получения из цикла, пробегая этот массив
                if (Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(TransactionReplyCallback, out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS)
                {
                    IsConnected = false;
                    return;
                }

                // попытка соединения
                bool is_error = false;
                var result = Result.SUCCESS;
                // The status is reported before the switch below, so listeners also hear about
                // failed results. If CONNECT throws, nothing is reported and IsConnected keeps its
                // old value.
                try { result = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity); OnChangedStatus(msg.ToString(), Key, true, result); }
                catch (Exception) { is_error = true; }

                if (is_error) { return; }

                switch (result)
                {   // обработка результата попытки соединиться
                    case Result.SUCCESS:
                    // An existing connection is treated as success, so calling Connect twice still
                    // leaves IsConnected true.
                    case Result.ALREADY_CONNECTED_TO_QUIK: //уже есть соединение

                        IsConnected = true;
                        break;
                    default:
                        IsConnected = false; //ошибка связи с Quik
                        return;
                }//switch
            }//if !_is64
            else
            {// если 64 битный вызываем DLL

                // попытка соединения
                bool is_error = false;
                var result = "";
                try
                {
                    rez = Trans2Quik5Bit64.Connect(path, ref error, EMsg, EMsgSz);
                    result = Trans2Quik5Bit64.ResultToString(rez & 0xFF);

                    Trans2Quik5Bit64.connection_status_callback connection_status_callback = Connection_status_callback_Report;
                    Trans2Quik5Bit64.transaction_reply_callback transaction_reply_callback = transaction_reply_callback_impl;
                    // The handles keep both delegates alive for as long as native code may call
                    // them, and they are never freed. Without them the collector could reclaim the
                    // delegates and the library would call into freed memory.
                    System.Runtime.InteropServices.GCHandle.Alloc(connection_status_callback);
                    System.Runtime.InteropServices.GCHandle.Alloc(transaction_reply_callback);

                    // The buffer is replaced after Connect, so its error message is discarded.
                    EMsg = new byte[50];
                    EMsgSz = 50;
                    uint nExtendedErrorCode = 0;
                    int pnExtendedErrorCodeOut = 0;

                    // The status callback is registered only once the library reports
                    // TRANS2QUIK_DLL_CONNECTED. A failed connect still raises the status event with
                    // its result and clears IsConnected below.
                    if (Trans2Quik5Bit64.IsDLLConnected())
                    {
                        Trans2Quik5Bit64.set_connection_status_callback(connection_status_callback, nExtendedErrorCode, EMsg, EMsgSz);
                    }
                    Trans2Quik5Bit64.set_transaction_reply_callback(transaction_reply_callback, ref pnExtendedErrorCodeOut, EMsg, EMsgSz);
                    OnChangedStatus(msg.ToString(), Key, true, result);
                }
                catch (Exception) { is_error = true; }

                if (is_error) { return; }

                // The names from the 32-bit Result enum are compared with the text from
                // Trans2Quik5Bit64.ResultToString. This only matches if the two spell the names
                // identically.
                if (result == Trans2Quik.Result.SUCCESS.ToString() || result == Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString())
                {
                    IsConnected = true;
                }
                else
                {
                    IsConnected = false;
                }
            }//if 64
        }//Connect()

        public void Connection_status_callback_Report(int nConnectionEvent, uint nExtendedErrorCode, byte[] lpstrInfoMessage)
        {
            try
            {
                // The event code is mapped to a name without a mask, unlike the transaction reply
                // handler.
                OnChangedStatus(Trans2Quik5Bit64.ByteToString(lpstrInfoMessage), Key, true, Trans2Quik5Bit64.ResultToString(nConnectionEvent));

                // Any other event, such as TRANS2QUIK_DLL_CONNECTED, leaves IsConnected unchanged.
                switch (nConnectionEvent)
                {
                    //разрыв связи
                    case Trans2Quik5Bit64.TRANS2QUIK_QUIK_DISCONNECTED: IsConnected = false; break;
                    case Trans2Quik5Bit64.TRANS2QUIK_DLL_DISCONNECTED: IsConnected = false; break;
                    //соединение установлено
                    case Trans2Quik5Bit64.TRANS2QUIK_QUIK_CONNECTED: IsConnected = true; break;

                }//switch
            }
            catch (Exception) { }
        }//Connection_status_callback_Report()


        //--------------------------------------------------------
        /// <summary>
        /// Метод только для 64-битовых приложений.
        /// Обработчик событий получения ответа на транзакции
        /// </summary>
        /// <param name="nTransactionResult"></param>
        public void transaction_reply_callback_impl(int nTransactionResult, int nTransactionExtendedErrorCode, int nTransactionReplyCode,
                                                    uint dwTransId, UInt64 nOrderNum, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransactionReplyDescriptor)
        {
            // The name is built from the low byte, but the switch below uses the full value, so a
            // code with high bits set is reported yet does not change IsConnected.
            OnTransStatus(Trans2Quik5Bit64.ResultToString(nTransactionResult & 0xFF), (int)dwTransId, nOrderNum, TransactionReplyMessage);
            switch (nTransactionResult)
            {
                case Trans2Quik5Bit64.TRANS2QUIK_SUCCESS: IsConnected = true; break;
                case Trans2Quik5Bit64.TRANS2QUIK_DLL_NOT_CONNECTED: IsConnected = false; break;
                case Trans2Quik5Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED: IsConnected = false; break;
            }//switch
        }// transaction_reply_callback_impl()
        //--------------------------------------------------------

        /// <summary>
        /// обработчик событий состояния связи с терминалом и валидности логина/пароля
        /// </summary>
        private void StatusCallback(Result evnt, int err, string m)
        {
            try
            {
                OnChangedStatus(m, Key, true, evnt);

                switch (evnt)
                {
                    //разрыв связи
                    case Result.QUIK_DISCONNECTED: IsConnected = false; break;
                    case Result.DLL_DISCONNECTED: IsConnected = false; break;
                    //соединение установлено
                    case Result.QUIK_CONNECTED: IsConnected = true; break;

                }//switch
            }
            catch (Exception) { }
        }//StatusCallback

        /// <summary>
        /// обработчик результатов транзакций отправки заявок
        /// 
        /// </summary>
        private void TransactionReplyCallback(Result r, int err, int rc, int tid, double order_id, string msg)
        {   // /Документацию/Общие принципы работы с ACIIquik-и DDE-серверами.pdf. Возвращаемые значения 
            OnTransStatus(r, tid, order_id, msg);
            switch (r)
            {
                case Result.SUCCESS: IsConnected = true; break;
                case Result.DLL_NOT_CONNECTED: IsConnected = false; break;
                case Result.QUIK_NOT_CONNECTED: IsConnected = false; break;

            }//swith
        }//TransactionReplyCallback()

        // отключение от Quik
        public void Disconnect()
        {
            try
            {
                if (!_is64bit)
                {   // если используем 32
                    Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
                }
                else
                {
                    Trans2Quik5Bit64.DisconnectResult();
                }

                // признак отключения
                IsConnected = false;
            }
            catch (Exception) { }
        }//Disconnect()

        /// <summary>
        /// Проверяем связь с терминалом.
        /// 1 - если есть связь и пользователь входил под своим личным логином и паролем,
        ///     если не выполнить входа под своим логином, то будет возвращаться 0
        /// 0 - нет связи
        /// </summary>
        public bool IsConnectToTerminal()
        {
            try
            {
                if (!_is64bit)
                {   // ф-я возвращает состояние связи терминала Quik с сервером.
                    // может проверять, отображаются ли данные в Quik
                    // всегда показывает 0, так как почти никогда не происходит полного обрыва связи
                    // обрыв идет по соединению с митингом
                    Trans2Quik.Result r = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);
                    // Both spellings are accepted so the check works whichever name the enum
                    // defines for this status.
                    if (r.ToString().ToUpper() == "QUIK_CONNECTED" || r.ToString().ToUpper() == "QUIKCONNECTED")
                        return true; // состояние связи терминала с сервером
                }
                else
                {
                    if (Trans2Quik5Bit64.IsQuikConnected())
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }
            return false;
        }//IsConnectToTerminal()

        /// <summary>
        /// выполнение собственно транзакционного запроса (asynchronous format)
        /// соответствует директории "[transactions_send_asinc_async_description]" в файле 
        /// "describe_send_transaction_interface.html".
        /// </summary>
        public void SendOrder(ParamOfTransactionModel paramOfTransaction)
        {
            if (!_is64bit)
            {
                //создаем транзакцию на стороне Quik
                var sendResult = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);
                if (sendResult != Result.SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(sendResult, tid, 0, msg.ToString());
                }
            }
            else
            { //64 bit
                // The result of an asynchronous order arrives later through
                // transaction_reply_callback_impl; a send refused at once is reported here.
                var res = Trans2Quik5Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
                if ((res & 0xFF) != Trans2Quik5Bit64.TRANS2QUIK_SUCCESS)
                {
                    int.TryParse(paramOfTransaction.TrandId, out int tid);
                    OnTransStatus(Trans2Quik5Bit64.ResultToString(res & 0xFF), tid, 0, Trans2Quik5Bit64.ResultToString(res & 0xFF));
                }
            }
        }//SendOrder()
    }//QuikTerminal
}
