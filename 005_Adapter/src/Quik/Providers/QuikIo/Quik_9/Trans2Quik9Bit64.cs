using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.Quik.Providers.QuikIo.Quik_9
{
    /// <summary>
    /// P/Invoke bindings for the 64-bit library. Every wrapper masks results with &amp; 0xff before
    /// comparing them to the codes below.
    /// </summary>
    public static class Trans2Quik9Bit64
    {
        #region Public Data Block
        public const string DllName = "TRANS2QUIK_9_64.DLL"; // Name of dll of Trans2Quik, witch includs different functions for trading on Moscow Stock Exchange
                                                            // Коды возврата из функций библиотеки. Название кодов, например как TRANS2QUIK_SUCCESS, указывается в качестве параметров в функциях библиотеки

        public const int TRANS2QUIK_SUCCESS = 0; // Выполнение функции завершилось успешно
        public const int TRANS2QUIK_FAILED = 1; // Ошибка выполнения функции ("ошибка исполнения функции")
        public const int TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND = 2; // Не найден запущенный терминал QUIK 
        public const int TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED = 3; // Версия длл не поддерживается ("данная версия Trans2QUIK.dll" не поддерживается)
        public const int TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK = 4; // Установление связи с запущенным терминалом QUIK ("уже произведена" во время предыдущего вызова функции)
        public const int TRANS2QUIK_WRONG_SYNTAX = 5; // Задан неверный формат параметров транзакции ("задан неверный формат строки параметров" транзакции)
        public const int TRANS2QUIK_QUIK_NOT_CONNECTED = 6; // Терминал QUIK не подключен к серверу 
        public const int TRANS2QUIK_DLL_NOT_CONNECTED = 7; // Библиотека не установила связь с терминалом QUIK ("Trans2Quik.dll не установил" связь с терминалом QUIK)
        public const int TRANS2QUIK_QUIK_CONNECTED = 8; // Cвязь с сервером установлена
        public const int TRANS2QUIK_QUIK_DISCONNECTED = 9; // Связь с сервером отсутствует
        public const int TRANS2QUIK_DLL_CONNECTED = 10; // Библиотека TRANS2QUIK_9_64.DLL инициализирована и готова к работе
        public const int TRANS2QUIK_DLL_DISCONNECTED = 11; // Библиотека TRANS2QUIK_9_64.DLL не инициализирована
        public const int TRANS2QUIK_MEMORY_ALLOCATION_ERROR = 12; // Ошибка выделения памяти под входные параметры функции
        public const int TRANS2QUIK_WRONG_CONNECTION_HANDLE = 13; // Неверный дескриптор подключения
        public const int TRANS2QUIK_WRONG_INPUT_PARAMS = 14; // Неверные входные параметры функции

        /// <summary>
        /// The native side passes lpstrInfoMessage as a byte array, which ByteToString cuts at the
        /// first zero byte.
        /// </summary>
        public delegate void connection_status_callback(Int32 nConnectionEvent, UInt32 nExtendedErrorCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] Byte[] lpstrInfoMessage);
        public delegate void transaction_reply_callback(Int32 nTransactionResult, Int32 nTransactionExtendedErrorCode, Int32 nTransactionReplyCode, UInt32 dwTransId, UInt64 dOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransReplyDescriptor);
        #endregion
        
        #region Public methods
        
        /// <summary>
        /// Установление связи библиотеки с запущенным терминалом QUIK.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall)]
        public static extern int Connect(string lpcstrConnectionParamsString, ref Int32 pnExtendedErrorCode, Byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        /// <summary>
        /// Функция возвращает статус подключения библиотеки к терминалу QUIK. Function OUT: connexion status
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall)]
        static extern int is_quik_connected(ref Int32 pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        /// <summary>
        /// Функция возвращает статус подключения библиотеки к серверу.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED", CallingConvention = CallingConvention.StdCall)]
        static extern int is_dll_connected(ref Int32 pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        /// <summary>
        /// Прекращает работу библиотеки Trans2Quik.dll. Завершить любую работу с библиотекой необходимо вызовом этой функции.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall)]
        static extern int disconnect(ref Int32 pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        /// <summary>Синхронная посылка транзакций на Московскую биржу позволяет дождаться ответа сервера QUIK и получить результат исполнения транзакции в виде кода ошибки, номера присвоенного транзакции и сообщения. Function IN</summary> 
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
        static extern int send_sync_transaction(string lpstTransactionString, ref Int32 pnReplyCode, ref Int32 pdwTransId, ref UInt64 pnOrderNum, Byte[] lpstrResultMessage, UInt32 dwResultMessageSize, ref Int32 pnExtendedErrorCode, Byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        /// <summary>
        /// Регистрация функции обратного вызова для мониторинга состояния соединения. Функция зарегистрирует функцию pfConnectionStatusCallback,
        /// которая будет вызываться при изменении состояния соединения. Function IN: function call back on terminal QUIK
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall)]
        static extern int set_connection_status_callback_impl(connection_status_callback pfConnectionStatusCallback, ref UInt32 pnExtendedErrorCode, Byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        public static int set_connection_status_callback(connection_status_callback pfConnectionStatusCallback, UInt32 pnExtendedErrorCode, Byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize)
        {
            return set_connection_status_callback_impl(pfConnectionStatusCallback, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
        }
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall)]
        public static extern int set_transaction_reply_callback(transaction_reply_callback pfTransactionReplyCallback, ref Int32 pnExtendedErrorCode, Byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        /// <summary>Посылка асинхронных транзакций на Московскую биржу.</summary> 
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
        public static extern int send_async_transaction([MarshalAs(UnmanagedType.LPStr)] string transactionString, ref Int32 nExtendedErrorCode, Byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_PRICE", CallingConvention = CallingConvention.StdCall)]
        public static extern Double TRANS2QUIK_TRANSACTION_REPLY_PRICE(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_QUANTITY", CallingConvention = CallingConvention.StdCall)]
        public static extern Int64 TRANS2QUIK_TRANSACTION_REPLY_QUANTITY(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BALANCE", CallingConvention = CallingConvention.StdCall)]
        public static extern Int64 TRANS2QUIK_TRANSACTION_REPLY_BALANCE(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_FIRMID", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BROKERREF", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(IntPtr tradeDescriptor);
        #endregion
        
        #region Public methods
        /// <summary>
        /// Проверяет, подключен ли терминал QUIK к серверу.
        /// </summary>
        public static bool IsQuikConnected()
        {
            // Each call uses its own 50-byte error buffer, and the text written into it is never
            // read.
            Byte[] _errormessage = new byte[50];
            int pnExtendedErrorCode = 0;
            UInt32 dwErrorMessageSize = 50;
            // Only QUIK_CONNECTED returns true. Any other code, including failures, returns false.
            if ((is_quik_connected(ref pnExtendedErrorCode, _errormessage, dwErrorMessageSize) & 0xff) == TRANS2QUIK_QUIK_CONNECTED)
            {
                // Считаем так: если терминал запущен, то есть связь с сервером, а значит и с терминалом
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Выводит в консоль статус подключения библиотеки к терминалу QUIK.
        /// </summary>
        public static void is_dll_connected_test(Boolean FinalPause)
        {
            Byte[] _errormessage = new byte[50];
            UInt32 dwErrorMessageSize = 50;
            int pnExtendedErrorCode = 0;
            int res = -1;

            res = is_dll_connected(ref pnExtendedErrorCode, _errormessage, dwErrorMessageSize);

            // Prints the low byte together with its name.
            System.Console.WriteLine("test_q.is_dll_connected_test>\t{0} {1}", res & 0xff, ResultToString(res & 0xff));

            if (FinalPause == true) System.Console.ReadLine();
        }
        /// <summary>
        /// Проверяет, установлена ли связь библиотеки с терминалом QUIK.
        /// </summary>
        public static Boolean IsDLLConnected()
        {
            Byte[] _errormessage = new byte[50];
            UInt32 dwErrorMessageSize = 50;
            int pnExtendedErrorCode = 0;

            // Only DLL_CONNECTED counts as linked.
            if ((is_dll_connected(ref pnExtendedErrorCode, _errormessage, dwErrorMessageSize) & 0xff) == TRANS2QUIK_DLL_CONNECTED)
            {
                return true;
            }               
            else return false;
        }

        /// <summary>
        /// Разрывает связь с терминалом QUIK и возвращает результат в виде строки.
        /// </summary>
        public static String DisconnectResult()
        {
            Byte[] _errormessage = new byte[50];
            UInt32 dwErrorMessageSize = 50;
            int pnExtendedErrorCode = 0;
            // The low byte of the result is mapped to a name. The error text is dropped.
            var res = disconnect(ref pnExtendedErrorCode, _errormessage, dwErrorMessageSize) & 0xff;
            return ResultToString(res);
        }

        /// <summary>
        /// Синхронная посылка транзакции с выводом результата в консоль.
        /// </summary>
        public static void send_sync_transaction_test(string transactionStr, ref ulong OrderNum, ref int TransID)
        {            
            System.Console.Write("\ntest_q.send_sync_transaction_test>\n");

            Byte[] _errormessage = new byte[50];
            Byte[] _resultmessage = new byte[50];

            // -100 is the starting value; it stays there if the library never writes the extended
            // code.
            int pnExtendedErrorCode = -100;
            int ret = -1;
            int ReplyCode = 0;

            UInt32 dwResultMessageSize = 50;
            UInt32 dwErrorMessageSize = 50;
            // TransID and OrderNum are passed by reference and are filled by the library.
            ret = send_sync_transaction(transactionStr, ref ReplyCode, ref TransID, ref OrderNum, _resultmessage, dwResultMessageSize, ref pnExtendedErrorCode, _errormessage, dwErrorMessageSize);

            System.Console.WriteLine("{0} {1}", ret & 0xff, ResultToString(ret & 0xff));
            System.Console.WriteLine(" ExtEC={0}, EMsg={1}, EMsgSz={2}"
                , (pnExtendedErrorCode & 0xff).ToString(), ByteToString(_errormessage), dwErrorMessageSize);

            string RMsg = ByteToString(_resultmessage);
            // Trim removes padding around the reply text returned by the library.
            RMsg = RMsg.Trim();
            System.Console.WriteLine(" ReplyCode={0} TransID={1}  OrderNum={2} \n ResMsg={3}, ResMsgSz={4}, Transaction={5}"
                , new object[] { ReplyCode, TransID, OrderNum, RMsg, dwResultMessageSize,transactionStr });
        }

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера. Возвращает код класса
        /// </summary>
        public static String TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE(IntPtr tradeDescriptor)
        {
            // The returned pointer refers to a string owned by the library. It is copied with
            // PtrToStringAnsi, and a null pointer gives null.
            IntPtr result = TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(result);
        }

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера. Возвращает код бумаги
        /// </summary>
        public static String TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE(IntPtr tradeDescriptor)
        {
            IntPtr result = TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(result);
        }

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера. Возвращает ID фирмы
        /// </summary>
        public static String TRANS2QUIK_TRANSACTION_REPLY_FIRMID(IntPtr tradeDescriptor)
        {
            IntPtr result = TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(result);
        }

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера. Возвращает торговый счет
        /// </summary>
	    public static String TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT(IntPtr tradeDescriptor)
        {
            IntPtr result = TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(result);
        }

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера. Возвращает код клиента
        /// </summary>
        public static String TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE(IntPtr tradeDescriptor)
        {
            IntPtr result = TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(result);
        }

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера. Возвращает комментарий транзакции
        /// </summary>
        public static String TRANS2QUIK_TRANSACTION_REPLY_BROKERREF(IntPtr tradeDescriptor)
        {
            IntPtr result = TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(result);
        }

        /// <summary>
        /// Функции, вызываемые из функции обратного вызова для получения параметров транзакции, по которой возвращен ответ сервера. Возвращает код торговой площадки
        /// </summary>
        public static String TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE(IntPtr tradeDescriptor)
        {
            IntPtr result = TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(result);
        }

        /// <summary>
        /// Тестирование асинхронной транзакции
        /// </summary>
        public static int send_async_transaction_test(string transactionString)
        {
            // This buffer is 256 bytes, unlike the 50-byte buffers used elsewhere. The error text
            // is discarded and only the raw result is returned, without the & 0xff mask.
            uint dwErrorMessageSize = 256;
            byte[] lpstrErrorMessage = new byte[dwErrorMessageSize];
            Int32 pnExtendedErrorCode = 0;
            int send_async_transaction_res = send_async_transaction(transactionString, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);

            return send_async_transaction_res;
        }

        /// <summary>
        /// Переводит код результата в читаемую строку
        /// </summary>
        public static string ResultToString(int Result)
        {
            // Expects an already masked code. Anything outside 0..14 becomes UNKNOWN_VALUE.
            switch (Result)
            {
                case TRANS2QUIK_SUCCESS: return "SUCCESS";
                case TRANS2QUIK_FAILED: return "FAILED";
                case TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND: return "QUIK_TERMINAL_NOT_FOUND";
                case TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED: return "DLL_VERSION_NOT_SUPPORTED";
                case TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK: return "ALREADY_CONNECTED_TO_QUIK";
                case TRANS2QUIK_WRONG_SYNTAX: return "WRONG_SYNTAX";
                case TRANS2QUIK_QUIK_NOT_CONNECTED: return "QUIK_NOT_CONNECTED";
                case TRANS2QUIK_DLL_NOT_CONNECTED: return "DLL_NOT_CONNECTED";
                case TRANS2QUIK_QUIK_CONNECTED: return "QUIK_CONNECTED";
                case TRANS2QUIK_QUIK_DISCONNECTED: return "QUIK_DISCONNECTED";
                case TRANS2QUIK_DLL_CONNECTED: return "DLL_CONNECTED";
                case TRANS2QUIK_DLL_DISCONNECTED: return "DLL_DISCONNECTED";
                case TRANS2QUIK_MEMORY_ALLOCATION_ERROR: return "MEMORY_ALLOCATION_ERROR";
                case TRANS2QUIK_WRONG_CONNECTION_HANDLE: return "WRONG_CONNECTION_HANDLE";
                case TRANS2QUIK_WRONG_INPUT_PARAMS: return "WRONG_INPUT_PARAMS";
                default: return "UNKNOWN_VALUE";
            }
        }

        /// <summary>
        /// Преобразует строку байт в обычную строку
        /// </summary>
        public static String ByteToString(byte[] Str)
        {
            // If no zero byte is found, the whole array is decoded. For example,
            // {0x41,0x42,0,0x43} gives "AB".
            int i = Str.Length;
            for (int j = 0; j < Str.Length; ++j)
            {
                if (Str[j] == 0)
                {
                    i = j;
                    break;
                }
            }
            // Decodes with Encoding.Default, which is UTF-8 on .NET 6 rather than the system ANSI
            // code page.
            return System.Text.Encoding.Default.GetString(Str, 0, i);
        }
        #endregion
    }
}
