namespace Adapter.Quik.Providers.QuikIo.Quik_2;

using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Adapter.Providers.QuikIo;
using Adapter.Model;


/// <summary>
/// Библиотека с обертками для управления QUIK через внешние программы.
/// Библиотека реализует механизмы установки соединения с терминалом QUIK, отслеживания состояния подключения
/// и отправки транзакций.
/// </summary>
public static class Trans2Quik2Bit64
{
    /// //////////////////////////////////////////////////////////////////////////////
    /// DLL function import
    /// //////////////////////////////////////////////////////////////////////////////

    // external DLL
    public const string DllName = @"TRANS2QUIK_2_64.DLL";

    /// <summary>
    ///  Результат выполнения вызванной функции  (success)
    /// </summary>
    public const int TRANS2QUIK_SUCCESS = 0;

    /// <summary>
    ///  Ошибка выполнения текущей функции  (fail)
    /// </summary>
    public const int TRANS2QUIK_FAILED = 1;

    /// <summary>
    ///  Ошибка: Не найден QUIK
    /// </summary>
    public const int TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND = 2;

    /// <summary>
    ///  Ошибка: Не пройдена верификация  dll библиотеки Trans2QUIK.dll
    /// </summary>
    public const int TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED = 3;

    /// <summary>
    ///  Ошибка: Уже подключено к терминалу QUIK
    /// </summary>
    public const int TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK = 4;

    /// <summary>
    ///  Ошибка: Неверный синтаксис
    /// </summary>
    public const int TRANS2QUIK_WRONG_SYNTAX = 5;

    /// <summary>
    ///  Ошибка: НЕТ СВЯЗИ с сервером QUIK. Задержка обработки  пакета. Нет связи между сервером QUIK и сервером брокера.
    /// </summary>
    public const int TRANS2QUIK_QUIK_NOT_CONNECTED = 6;

    /// <summary>
    ///  Ошибка: DLL не подключена. Задержка в обработке команды. Библиотека  не  подключена к серверу брокера.
    /// </summary>
    public const int TRANS2QUIK_DLL_NOT_CONNECTED = 7;

    /// <summary>
    ///  Получено состояние соединения с сервером QUIK: QUIK подключен к серверу брокера
    /// </summary>
    public const int TRANS2QUIK_QUIK_CONNECTED = 8;

    /// <summary>
    ///  Получено состояние соединения с сервером QUIK: QUIK отключен от сервера брокера
    /// </summary>
    public const int TRANS2QUIK_QUIK_DISCONNECTED = 9;

    /// <summary>
    ///  Получено состояние соединения: Библиотека Trans2QUIK соединена с сервером брокера
    /// </summary>
    public const int TRANS2QUIK_DLL_CONNECTED = 10;

    /// <summary>
    ///  Получено состояние соединения: Библиотека Trans2QUIK отключена от сервера брокера
    /// </summary>
    public const int TRANS2QUIK_DLL_DISCONNECTED = 11;

    /// <summary>
    ///  Ошибка выделения памяти в ходе выполнения функции
    /// </summary>
    public const int TRANS2QUIK_MEMORY_ALLOCATION_ERROR = 12;

    /// <summary>
    ///  Ошибка: Неверный хэндл подключения
    /// </summary>
    public const int TRANS2QUIK_WRONG_CONNECTION_HANDLE = 13;

    /// <summary>
    ///  Ошибка: Неверные входные параметры функции
    /// </summary>
    public const int TRANS2QUIK_WRONG_INPUT_PARAMS = 14;


    /// <summary>
    /// Установка соединения с заданными параметрами подключения к терминалу QUIK.
    ///     
    /// <para>lpcstrConnectionParamsString - Указатель на строку с параметрами подключения к терминалу QUIK.
    /// (параметры разделены символом ';'). Формат строки:
    /// path=%путь к папке QUIK%;key=%путь к файлу ключа% </para>
    /// 
    ///  Пример:  QuikPath= C:\Users\QUIK 
    /// //C:\\QUIK Junior DEMO\\info.exe
    /// </summary>
    /// <param name="lpcstrConnectionParamsString">  // Указатель на строку с параметрами подключения к терминалу QUIK.
    ///  // (параметры разделены символом ';'). Формат строки: path=%путь к папке QUIK%;key=%путь к файлу ключа% </param>
    /// <param name="pnExtendedErrorCode">  // Указатель на целочисленную
    /// переменную – расширенный код ошибки		 *</param>
    /// <param name="lpstrErrorMessage">    // Указатель на строку – сообщение об ошибке в ходе выполнения функции</param>
    /// <param name="dwErrorMessageSize">   // Размер строки lpstrErrorMessage </param>
    /// <returns>  // / TRANS2QUIK_SUCCESS – если успешно
    /// // / TRANS2QUIK_FAILED – если ошибка
    /// // / TRANS2QUIK_WRONG_SYNTAX – неправильный формат входной строки</returns>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall)]
    public static extern int Connect(string lpcstrConnectionParamsString, ref int pnExtendedErrorCode,
        [In] [Out] byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    /// <summary>
    /// Получение состояния подключения к терминалу QUIK.
    /// </summary>
    /// <param name="pnExtendedErrorCode">		 // Указатель на целочисленную переменную – расширенный код ошибки</param>
    /// <param name="lpstrErrorMessage">    // Указатель на строку – сообщение об ошибке в ходе выполнения функции</param>
    /// <param name="dwErrorMessageSize">        // Размер строки lpstrErrorMessage </param>
    /// <returns>Если успешно – возвращает состояние соединения с терминалом QUIK
    ///	// TRANS2QUIK_QUIK_CONNECTED – QUIK подключен к серверу
    ///	// TRANS2QUIK_QUIK_DISCONNECTED – QUIK не подключен к серверу
    /// // Если ошибка, то возвращает одно из значений: 
    ///	// TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND – Был инициализирован перехват функции StartSpy, но запущенный терминал QUIK не найден. 
    ///	// TRANS2QUIK_DLL_NOT_CONNECTED – функция вызывается до вызова функции Connect
    /// 	// TRANS2QUIK_MEMORY_ALLOCATION_ERROR – ошибка выделения памяти
    ///  	// TRANS2QUIK_FAILED – ошибка в ходе выполнения функции</returns>

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall)]
    static extern int is_quik_connected(ref int pnExtendedErrorCode, [In] [Out] byte[] lpstrErrorMessage,
        uint dwErrorMessageSize);

    /// <summary>
    /// Returns true only when the masked return code equals TRANS2QUIK_QUIK_CONNECTED; every
    /// failure code, including DLL_NOT_CONNECTED before Connect, reads as false.
    /// </summary>
    public static bool IsQuikConnected()
    {
        // The native side writes its error text into this 50-byte buffer, so the size passed below
        // must match the array length or the library may write past its end.
        byte[] psMessage = new Byte[50];
        uint psMessageSize = 50;
        int pnExtendedErrorCode = 0;
        int ret = -1;

        ret = is_quik_connected(ref pnExtendedErrorCode, psMessage, psMessageSize);

        // Only the low byte of the native result is compared, so 0x0108 and 8 both count as
        // QUIK_CONNECTED; the higher bits are dropped on purpose in every wrapper here.
        if ((ret & 0xFF) == TRANS2QUIK_QUIK_CONNECTED)
            return true;

        return false;
    }


    /// <summary>
    /// Получение состояния соединения с сервером.
    /// </summary>
    /// <param name="pnExtendedErrorCode">		 // Указатель на целочисленную переменную – расширенный код ошибки</param>
    /// <param name="lpstrErrorMessage">    // Указатель на строку – сообщение об ошибке в ходе выполнения функции</param>
    /// <param name="dwErrorMessageSize">        // Размер строки lpstrErrorMessage </param>
    /// <returns>
    /// Если успешно – возвращает состояние соединения:	 
    /// // TRANS2QUIK_DLL_CONNECTED –  есть соединение, функции можно вызывать
    /// // TRANS2QUIK_DLL_DISCONNECTED – нет соединения, вызовы функций игнорируются
    /// // Если ошибка, то возвращает одно из значений:
    /// // TRANS2QUIK_DLL_NOT_CONNECTED – dll не подключена к серверу QUIK
    /// 	// TRANS2QUIK_MEMORY_ALLOCATION_ERROR – ошибка выделения памяти
    ///  	// TRANS2QUIK_FAILED – ошибка в ходе выполнения функции</returns>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED", CallingConvention = CallingConvention.StdCall)]
    static extern int is_dll_connected(ref int pnExtendedErrorCode, [In] [Out] byte[] lpstrErrorMessage,
        uint dwErrorMessageSize);

    /// <summary>
    /// Diagnostic helper that prints the DLL connection state to the console; with FinalPause true
    /// it blocks on Console.ReadLine until a line is entered.
    /// </summary>
    public static void is_dll_connected_test(bool FinalPause)
    {
        byte[] psMessage = new Byte[50];
        uint psMessageSize = 50;
        int pnExtendedErrorCode = 0;
        int ret = -1;

        ret = is_dll_connected(ref pnExtendedErrorCode, psMessage, psMessageSize);
        Console.WriteLine($"test_q.is_dll_connected_test>\t{(ret & 0xFF).ToString()} {ResultToString(ret & 0xFF)}");

        if (FinalPause == true)
        {
            Console.ReadLine();
        }
    }

    /// <summary>
    /// Reports whether the library itself holds a connection, which is a different state from the
    /// terminal's link to the broker checked by IsQuikConnected.
    /// </summary>
    public static bool IsDLLConnected()
    {
        byte[] psMessage = new Byte[50];
        uint psMessageSize = 50;
        int pnExtendedErrorCode = 0;
        int ret = -1;

        ret = is_dll_connected(ref pnExtendedErrorCode, psMessage, psMessageSize);

        if ((ret & 0xFF) == TRANS2QUIK_DLL_CONNECTED)
            return true;

        return false;
    }

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall)]
    static extern int disconnect(ref int pnExtendedErrorCode, [In] [Out] byte[] lpstrErrorMessage,
        uint dwErrorMessageSize);

    /// <summary>
    /// Disconnects and returns the masked result as text; the native error message buffer is filled
    /// but never read.
    /// </summary>
    public static string DisconnectResult()
    {
        byte[] psMessage = new Byte[50];
        uint psMessageSize = 50;
        int pnExtendedErrorCode = 0;


        // The mask keeps the returned name within the known codes; for example 0x0100 becomes 0
        // and is reported as SUCCESS.
        return ResultToString(disconnect(ref pnExtendedErrorCode, psMessage, psMessageSize) & 0xFF);
    }

    /// <summary>
    /// Отправка транзакции для снятия/постановки заявки, с немедленным возвратом результата.
    /// </summary>
    /// 
    /// <param name="lpstTransactionString"> // Указатель на уникальную строку в кодировке windows-1251 с транзакцией.	
    /// Параметры транзакции передаются в формате:
    /// &lt;Имя параметра1&gt;=&lt;Значение параметра1&gt;;&lt;Имя параметра2&gt;=&lt;Значение параметра2&gt;;
    /// </param>
    /// <param name="pnReplyCode"> //Указатель на целочисленную	переменную, которая получает результат выполнения транзакции.
    /// // / TRANS2QUIK_SUCCESS – транзакция выполнена успешно, но это далеко не факт исполнения заявки.
    /// // TRANS2QUIK_FAILED – внутренняя ошибка в ходе выполнения функции
    /// // / TRANS2QUIK_QUIK_NOT_CONNECTED - QUIK не подключен к серверу брокера
    /// // / TRANS2QUIK_DLL_NOT_CONNECTED - dll не подключена к серверу QUIK
    /// // / TRANS2QUIK_TRANS2QUIK_MEMORY_ALLOCATION_ERROR – ошибка выделения памяти
    /// // / TRANS2QUIK_WRONG_SYNTAX – неправильный формат строки транзакции
    /// //Если было вызвано что-либо ещё, - то это код транзакции в КВИК, - что бы это ни было.
    /// //Код: 5-999 - Транзакция выполнена, код указывает на её порядковый номер в системе КВИК.
    /// </param>
    /// <param name="pdwTransId">// Указатель на переменную, которая в случае успешного вызова функции содержит идентификатор транзакции,	
    /// присвоенный клиентом при формировании транзакции, или автоматически назначенный библиотекой в случае, если клиент не присвоил свой идентификатор	
    /// транзакции. В качестве пользовательских идентификаторов можно использовать числа от 1 до 2147483647.	
    /// В случае если в ходе выполнения функции произошла ошибка, то	присваивается значение поля TRANS_ID входной строки.
    /// </param>
    /// <param name="pnOrderNum"> // Указатель на переменную, которая 
    /// // заполняется нулём при ошибке в функции.
    /// //	Если параметр подтверждения транзакции равен Да, то по окончании выполнения функции, если значение pnReplyCode равно TRANS2QUIK_SUCCESS, эта 
    /// //	переменная содержит номер заявки, которая выставлена транзакцией. 
    /// </param>                   
    /// <param name="lpstrResultMessage"> // Указатель на строку в которую записывается краткое сообщение, по результатам выполнения функции на языке,
    /// установленном в m_lpcstrOutputMessageLanguage.
    /// </param>
    /// <param name="dwResultMessageSize"> // Размер строки lpstrResultMessage.</param>
    /// <param name="pnExtendedErrorCode"> // Указатель на целочисленную переменную – расширенный код ошибки		
    /// </param>                                                                                          
    /// <param name="lpstrErrorMessage"> // Указатель на строку – сообщение об ошибке в ходе выполнения функции
    /// </param>
    /// <param name="dwErrorMessageSize"> // Размер строки lpstrErrorMessage 
    /// </param>

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
    static extern int send_sync_transaction(string lpstTransactionString, ref int pnReplyCode, ref int pdwTransId,
        ref UInt64 pnOrderNum, [In] [Out] byte[] lpstrResultMessage, uint dwResultMessageSize,
        ref int pnExtendedErrorCode, [In] [Out] byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    /// <summary>
    /// Sends a transaction synchronously and logs every output; TransID and OrderNum are passed by
    /// reference so the caller receives the identifier and order number the library assigns.
    /// </summary>
    public static void send_sync_transaction_test(string transactionStr, ref UInt64 OrderNum, ref int TransID)
    {
        Console.Write("\ntest_q.send_sync_transaction_test>\n");

        byte[] psResult = new Byte[50];
        byte[] psMessage = new Byte[50];
        // Starts at -100 so the log can show when the library left the extended code unchanged.
        int pnExtendedErrorCode = -100;
        int ret = -1;

        int pnReplyCode = 0;
        uint dwResultMessageSize = 50;
        uint psMessageSize = 50;

        // Both buffer sizes must match their arrays, since the library writes up to that many
        // bytes into each of them.
        ret = send_sync_transaction(transactionStr, ref pnReplyCode, ref TransID, ref OrderNum, psResult,
            dwResultMessageSize, ref pnExtendedErrorCode, psMessage, psMessageSize);

        Console.WriteLine($"{ret & 0xFF} {ResultToString(ret & 0xFF)}");
        Console.WriteLine($" ExtEC={(pnExtendedErrorCode & 0xFF).ToString()}, EMsg={ByteToString(psMessage)}," +
                          $" EMsgSz={psMessageSize}");

        string pS = ByteToString(psResult);
        // Trimming removes surrounding whitespace from the result message before it is logged.
        pS = pS.Trim();
        Console.WriteLine(
            $" ReplyCode={pnReplyCode} TransID={TransID}  OrderNum={OrderNum} \n ResMsg={pS}, ResMsgSz={dwResultMessageSize}, Transaction={transactionStr}");
    }

    /// <summary>
    /// Установка функции обратного вызова для получения извещений о выполнении транзакций. Если в ходе выполнения транзакции возникнет ошибка, функция реагирует на эту
    /// ошибку, возвращая код ошибки в nExtendedErrorCode и сообщение об ошибке в lpstrErrorMessage.
    /// 
    /// </summary>
    /// <param name="pfTransactionReplyCallback">//  Указатель на функцию обратного вызова, которая будет обрабатывать извещения о выполнении транзакций
    ///		 // Если указатель на функцию обратного вызова NULL, то установка колбек-функции сбрасывается
    ///		 // Если pfTransactionReplyCallback = NULL, то извещения о выполнении транзакций 
    ///		 // будут поступать только с помощью функции TRANS2QUIK_SEND_ASYNC_TRANSACTION
    /// </param>
    /// <param name="pnExtendedErrorCode"> // 	Указатель на целочисленную переменную – расширенный код ошибки		
    /// </param>
    /// <param name="lpstrErrorMessage"> // Указатель на строку – сообщение об ошибке в ходе выполнения функции
    /// </param>
    /// <param name="dwErrorMessageSize"> Размер строки lpstrErrorMessage 
    /// </param>
    /// <returns>//  Если успешно – TRANS2QUIK_SUCCESS,
    /// // 	Если ошибка, то возвращает одно из значений:
    /// // 	TRANS2QUIK_MEMORY_ALLOCATION_ERROR – ошибка выделения памяти
    /// // 	TRANS2QUIK_FAILED – ошибка в ходе выполнения функции</returns>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall)]
    public static extern int set_transaction_reply_callback(transaction_reply_callback pfTransactionReplyCallback,
        ref int pnExtendedErrorCode, [In] [Out] byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    /// <summary>
    /// Асинхронная отправка транзакции для снятия/постановки заявки. При отправке с помощью этой функции необходимо установить клиентский callback-TransactionReplyCallback с помощью функции TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK, через этот callback библиотека
    /// будет возвращать ответы на транзакции. 
    /// 
    /// </summary>
    /// <param name="transactionString">// Указатель на уникальную строку в кодировке windows-1251 с транзакцией.	
    ///	Параметры транзакции передаются в формате:
    /// &lt;Имя параметра1&gt;=&lt;Значение параметра1&gt;;&lt;Имя параметра2&gt;=&lt;Значение параметра2&gt;;
    /// </param>
    /// <param name="nExtendedErrorCode"> // 	Указатель на целочисленную переменную – расширенный код ошибки		
    /// </param>
    /// <param name="lpstrErrorMessage"> //Указатель на строку – сообщение об ошибке в ходе выполнения функции
    /// </param>
    /// <param name="dwErrorMessageSize"> Размер строки lpstrErrorMessage 
    /// </param>
    /// <returns>// Возвращаемые значения:
    /// // TRANS2QUIK_SUCCESS – транзакция успешно отправлена на сервер
    /// // TRANS2QUIK_FAILED – внутренняя ошибка в ходе выполнения функции
    ///// TRANS2QUIK_QUIK_NOT_CONNECTED – QUIK не подключен к серверу брокера
    ///// TRANS2QUIK_DLL_NOT_CONNECTED – dll не подключена к серверу QUIK
    ///// TRANS2QUIK_MEMORY_ALLOCATION_ERROR – ошибка выделения памяти
    ///// TRANS2QUIK_WRONG_SYNTAX – неправильный формат строки транзакции</returns>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
    public static extern int send_async_transaction(
        [MarshalAs(UnmanagedType.LPStr)] string transactionString,
        ref int nExtendedErrorCode, [In] [Out] byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    // Получение поля CLASS_CODE структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);

    /// <summary>
    /// The native function returns a pointer to an ANSI C string, and PtrToStringAnsi copies it
    /// into a managed string; the same pattern repeats in each text-field accessor below.
    /// </summary>
    public static string TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE(IntPtr tradeDescriptor)
    {
        IntPtr szMarshaled = TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(szMarshaled);
    }

    // Получение поля SECCODE структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);

    public static string TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE(IntPtr tradeDescriptor)
    {
        IntPtr szMarshaled = TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(szMarshaled);
    }

    // Получение поля PRICE структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_PRICE", CallingConvention = CallingConvention.StdCall)]
    public static extern double TRANS2QUIK_TRANSACTION_REPLY_PRICE(IntPtr tradeDescriptor);

    // Получение поля QTY структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_QUANTITY", CallingConvention = CallingConvention.StdCall)]
    public static extern Int64 TRANS2QUIK_TRANSACTION_REPLY_QUANTITY(IntPtr tradeDescriptor);

    // Получение поля BALANCE структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BALANCE", CallingConvention = CallingConvention.StdCall)]
    public static extern Int64 TRANS2QUIK_TRANSACTION_REPLY_BALANCE(IntPtr tradeDescriptor);

    // Получение поля FIRMID структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_FIRMID", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(IntPtr tradeDescriptor);

    public static string TRANS2QUIK_TRANSACTION_REPLY_FIRMID(IntPtr tradeDescriptor)
    {
        IntPtr szMarshaled = TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(szMarshaled);
    }


    // Получение поля ACCOUNT структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(IntPtr tradeDescriptor);

    public static string TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT(IntPtr tradeDescriptor)
    {
        IntPtr szMarshaled = TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(szMarshaled);
    }

    // Получение поля CLIENT_CODE структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(IntPtr tradeDescriptor);

    public static string TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE(IntPtr tradeDescriptor)
    {
        IntPtr szMarshaled = TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(szMarshaled);
    }

    // Получение поля BROKERREF структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BROKERREF", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(IntPtr tradeDescriptor);

    public static string TRANS2QUIK_TRANSACTION_REPLY_BROKERREF(IntPtr tradeDescriptor)
    {
        IntPtr szMarshaled = TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(szMarshaled);
    }

    // Получение поля EXCHANGE_CODE структуры trans_reply_descriptor
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(IntPtr tradeDescriptor);

    public static string TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE(IntPtr tradeDescriptor)
    {
        IntPtr szMarshaled = TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(szMarshaled);
    }

    /// <summary>
    /// StdCall must match the native declaration; a mismatch corrupts the stack when the library
    /// calls back.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void connection_status_callback(int nConnectionEvent, uint nExtendedErrorCode,
        [In, Out] byte[] lpstrInfoMessage);

    /// <summary>
    /// The delegate instance passed to the library must stay reachable for as long as callbacks can
    /// arrive, or the garbage collector may collect it while native code still holds its pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void transaction_reply_callback(
        int nTransactionResult, int nTransactionExtendedErrorCode, int nTransactionReplyCode, uint dwTransId,
        UInt64 dOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage,
        IntPtr pTransReplyDescriptor);

    /// <summary>
    /// Установка функции обратного вызова для получения состояния подключения.
    /// 
    /// Для получения состояния соединения с сервером требуется установить колбек-функцию с помощью данной функции.
    /// </summary>
    /// <param name="pfConnectionStatusCallback">Указатель на функцию обратного вызова, которая будет вызываться при изменении состояния
    /// подключения к серверу.</param>
    /// <param name="pnExtendedErrorCode">В pnExtendedErrorCode возвращается расширенный код ошибки</param>
    /// <param name="lpstrErrorMessage">В lpstrErrorMessage возвращается сообщение об ошибке</param>
    /// <param name="dwErrorMessageSize"> // Размер строки lpstrErrorMessage </param>
    /// <returns>Возвращаемое значение:
    /// Если фuнкция выполнилась успешно, то TRANS2QUIK_SUCCESS
    /// При ошибке возвращается код ошибки, который можно получить с помощью функции TRANS2QUIK_GET_RETURN_CODE, а расшифровку кода ошибки можно узнать с
    /// помощью функции
    /// TRANS2QUIK_GET_ERROR_MESSAGE</returns>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall)]
    private static extern int set_connection_status_callback_impl(connection_status_callback pfConnectionStatusCallback,
        ref int pnExtendedErrorCode, [In, Out] byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    public static int set_connection_status_callback(connection_status_callback pfConnectionStatusCallback,
        uint pnExtendedErrorCode, [In, Out] byte[] lpstrErrorMessage, uint dwErrorMessageSize)
    {
        int extendedErrorCode = unchecked((int)pnExtendedErrorCode);
        return set_connection_status_callback_impl(pfConnectionStatusCallback, ref extendedErrorCode,
            lpstrErrorMessage, dwErrorMessageSize);
    }


    /// /////////////////////////////////////////////////////////////////////////
    /// API implementation
    /// /////////////////////////////////////////////////////////////////////////
    public static int send_async_transaction_test(string transactionString)
    {
        // A 256-byte error buffer is used here, unlike the 50-byte buffers elsewhere; the extended
        // code and the message are discarded, and only the return code reaches the caller.
        uint psMessageSize = 256;
        byte[] psMessage = new Byte[psMessageSize];
        int pnExtendedErrorCode = 0;
        return send_async_transaction(transactionString, ref pnExtendedErrorCode, psMessage, psMessageSize);
    }

    // Convert the result of function execution to a string
    public static string ResultToString(int Result)
    {
        // Callers pass the masked low byte; any value outside 0..14 falls through to
        // UNKNOWN_VALUE.
        switch (Result)
        {
            case TRANS2QUIK_SUCCESS:
                return "SUCCESS";
            case TRANS2QUIK_FAILED:
                return "FAILED";
            case TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND:
                return "QUIK_TERMINAL_NOT_FOUND";
            case TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED:
                return "DLL_VERSION_NOT_SUPPORTED";
            case TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK:
                return "ALREADY_CONNECTED_TO_QUIK";
            case TRANS2QUIK_WRONG_SYNTAX:
                return "WRONG_SYNTAX";
            case TRANS2QUIK_QUIK_NOT_CONNECTED:
                return "QUIK_NOT_CONNECTED";
            case TRANS2QUIK_DLL_NOT_CONNECTED:
                return "DLL_NOT_CONNECTED";
            case TRANS2QUIK_QUIK_CONNECTED:
                return "QUIK_CONNECTED";
            case TRANS2QUIK_QUIK_DISCONNECTED:
                return "QUIK_DISCONNECTED";
            case TRANS2QUIK_DLL_CONNECTED:
                return "DLL_CONNECTED";
            case TRANS2QUIK_DLL_DISCONNECTED:
                return "DLL_DISCONNECTED";
            case TRANS2QUIK_MEMORY_ALLOCATION_ERROR:
                return "MEMORY_ALLOCATION_ERROR";
            case TRANS2QUIK_WRONG_CONNECTION_HANDLE:
                return "WRONG_CONNECTION_HANDLE";
            case TRANS2QUIK_WRONG_INPUT_PARAMS:
                return "WRONG_INPUT_PARAMS";
        }

        return "UNKNOWN_VALUE";
    }


    // Convert from c-string to string
    public static string ByteToString(byte[] Str)
    {
        // If no zero terminator is found, the whole array is decoded; an empty or all-zero buffer
        // yields an empty string.
        int indx = Str.Length;
        for (int i = 0; i < Str.Length; i++)
        {
            if (Str[i] == 0x00)
            {
                indx = i;
                break;
            }
        }

        // Encoding.Default is the process default encoding, so the text decodes correctly only
        // when it matches the encoding the library wrote.
        return System.Text.Encoding.Default.GetString(Str, 0, indx);
    }
}
