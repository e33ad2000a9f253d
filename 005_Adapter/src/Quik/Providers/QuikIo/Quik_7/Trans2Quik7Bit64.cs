using System;
using System.Runtime.InteropServices;

namespace Adapter.Quik.Providers.QuikIo.Quik_7;

public static class Trans2Quik7Bit64
{
    // 64-битная версия DLL
    public const string DllName = "TRANS2QUIK_7_64.DLL";

    // Константы - результаты выполнения функции
    public const int TRANS2QUIK_SUCCESS                   = 0;  // Выполнение команды прошло успешно
    /// <summary>
    /// The codes are compared against the low byte of a function's result, because every caller
    /// masks the raw return value with 0xFF first.
    /// </summary>
    public const int TRANS2QUIK_FAILED                    = 1;  // Произошла ошибка при выполнении команды
    public const int TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND   = 2;  // Терминал QUIK не найден по указанному пути
    public const int TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED = 3;  // Версия используемой библиотеки (TRANS2QUIK.DLL) не поддерживается
    public const int TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK = 4;  // Библиотека уже имеет подключение к терминалу QUIK
    public const int TRANS2QUIK_WRONG_SYNTAX              = 5;  // Неправильный синтаксис запроса из DLL
    public const int TRANS2QUIK_QUIK_NOT_CONNECTED        = 6;  // Отсутствует подключение к терминалу QUIK
    public const int TRANS2QUIK_DLL_NOT_CONNECTED         = 7;  // Отсутствует подключение DRL получила команду от QUIK на отключение установленной ранее функцией TRANS2QUIK_CONNECT
    public const int TRANS2QUIK_QUIK_CONNECTED            = 8;  // Установлено подключение TRANS2QUIK.DLL и терминала QUIK.
    public const int TRANS2QUIK_QUIK_DISCONNECTED         = 9;  // Нет подключения TRANS2QUIK.DLL и терминала QUIK.
    public const int TRANS2QUIK_DLL_CONNECTED             =10;  // Установлено подключение TRANS2QUIK.DLL и Клиента.
    public const int TRANS2QUIK_DLL_DISCONNECTED          =11;  // Нет подключения TRANS2QUIK.DLL и Клиента.
    public const int TRANS2QUIK_MEMORY_ALLOCATION_ERROR   =12;  // Ошибка выделения памяти при приеме данных от QUIK
    public const int TRANS2QUIK_WRONG_CONNECTION_HANDLE   =13;  // Неверный дескриптор соединения. Возникает если хэндл отсутствует в списке, уже обработан или равен 0   
    public const int TRANS2QUIK_WRONG_INPUT_PARAMS        =14;  // Неверные входные параметры


    #region C-style interface (stdcall-compatible methods marked with DllImport attribute)

    //***************************************************************************
    //                    Функции библиотеки Trans2quik.dll
    //***************************************************************************
    // Для того, чтобы воспользоваться функциями стандартной библиотеки, 
    // необходимо объявить их в своей программе. Это можно сделать с помощью
    // директивы DllImport. Директива DllImport предоставляет функциям информацию
    // об именах, параметрах и типах библиотечных функций.
    //***************************************************************************

    // Функция для установления соединения между Вашей программой и терминалом QUIK
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall)]
    public static extern int Connect (
        string                  lpcstrConnectionParamsString,
        ref int                 pnExtendedErrorCode,
        byte[]                  lpstrErrorMessage, 
        uint                    dwErrorMessageSize 
        );

    // Функция для проверки факта соединения между библиотекой и терминалом QUIK
    [DllImport (DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall)]
    private static extern int is_quik_connected(ref int  pnExtendedErrorCode,
                                               byte[] lpstrErrorMessage, uint dwErrorMessageSize); 
    
    // Функция для проверки соединения между Вашей программой и библиотекой Trans2Quik.dll
    [DllImport (DllName, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED", CallingConvention = CallingConvention.StdCall)]
    private static extern int is_dll_connected(ref int  pnExtendedErrorCode,
                                               byte[] lpstrErrorMessage, uint dwErrorMessageSize); 
    
    // Функция для разрыва соединения «терминал QUIK» – «Ваша программа»
    [DllImport (DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall)]
    private static extern int disconnect(ref int  pnExtendedErrorCode,  
                                        byte[] lpstrErrorMessage, uint dwErrorMessageSize); 
    
    // Отсылает транзакцию и ждет ответа об ее исполнении
    [DllImport (DllName, EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
    private static extern int send_sync_transaction(
        string lpstTransactionString,
        ref int pnReplyCode,
        ref int pdwTransId,
        ref ulong pnOrderNum,
        byte[] lpstrResultMessage, 
        uint dwResultMessageSize, 
        ref int pnExtendedErrorCode,
        byte[] lpstrErrorMessage, uint dwErrorMessageSize 
        );

    // Регистрируем функцию, которая будет вызываться из DLL, 
    // когда приходит ответ на транзакцию
    [DllImport (DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall)]
    public static extern int set_transaction_reply_callback (
        transaction_reply_callback pfTransactionReplyCallback,
        ref int pnExtendedErrorCode,
        byte[] lpstrErrorMessage, 
        uint dwErrorMessageSize);


    // Отсылает транзакцию для исполнения и возвращается сразу после отсылки
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
    public static extern int send_async_transaction(
        [MarshalAs(UnmanagedType.LPStr)] string transactionString, 
        ref int nExtendedErrorCode, 
        byte[] lpstrErrorMessage, 
        uint dwErrorMessageSize);

    // Функции для получения параметров ответа на транзакцию
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);

    /// <summary>
    /// The price comes back as a native double and is not converted to a string, unlike the text
    /// fields below.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_PRICE", CallingConvention = CallingConvention.StdCall)]
    public static extern double TRANS2QUIK_TRANSACTION_REPLY_PRICE(IntPtr tradeDescriptor);

    /// <summary>
    /// Quantity and balance are returned as 64-bit integers straight from the reply descriptor.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_QUANTITY", CallingConvention = CallingConvention.StdCall)]
    public static extern long TRANS2QUIK_TRANSACTION_REPLY_QUANTITY(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BALANCE", CallingConvention = CallingConvention.StdCall)]
    public static extern long TRANS2QUIK_TRANSACTION_REPLY_BALANCE(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_FIRMID", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL (IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BROKERREF", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(IntPtr tradeDescriptor);

    /// <summary>
    /// Коллбек для регистрации событий о подключении
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall)]
    private static extern int set_connection_status_callback_impl(
        connection_status_callback pfConnectionStatusCallback // функция обратного вызова
        , ref uint pnExtendedErrorCode
        , byte[] lpstrErrorMessage
        , uint dwErrorMessageSize
        );

    public static int set_connection_status_callback(connection_status_callback pfConnectionStatusCallback, uint pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize)
    {
        return set_connection_status_callback_impl(pfConnectionStatusCallback, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
    }

    #endregion


    #region C# interface

    //***************************************************************************
    //                        Функции для использования из C#
    //***************************************************************************

    // Объявление делегата для callback-функции соединения (соответствует прототипу в Win32,
    //      stdcall convention, ANSI strings, Api-style results)
    public delegate void connection_status_callback(
            int             nConnectionEvent, 
            uint            nExtendedErrorCode, 
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[]          lpstrInfoMessage);


    // Объявление делегата для callback-функции транзакции (соответствует прототипу в Win32,
    //      stdcall convention, ANSI strings, Api-style results)
    public delegate void transaction_reply_callback (
        int             nTransactionResult,
        int             nTransactionExtendedErrorCode,
        int             nTransactionReplyCode,
        uint            dwTransId,
        ulong             dOrderNum,
        [MarshalAs (UnmanagedType.LPStr)] string TransactionReplyMessage,
        IntPtr          pTransReplyDescriptor);

    // статический конструктор
    static Trans2Quik7Bit64()
    {
    }

    public static bool IsQuikConnected()
    {
        byte[] EMsg;						// Буфер для получения сообщения об ошибке
        uint EMsgSz;						// Размер буфера для получения сообщения об ошибке
        int ExtByte;						// Расширенный код ошибки
        int Byte;							// Буфера для получения кода результата выполнения
        // The size passed to the library must match the array length, here 50 bytes, so the
        // library never writes past the buffer.
        EMsg = new byte[50];
        ExtByte = 0;
        EMsgSz = 50;
        // Only the low byte is compared with QUIK_CONNECTED (8). Any other code, including an
        // error code, gives false, and the extended error code and message are discarded.
        if (((Byte = is_quik_connected(ref ExtByte, EMsg, EMsgSz)) & 0xFF) == TRANS2QUIK_QUIK_CONNECTED)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // Вызов и обработка результатов функции is_dll_connected
    public static void is_dll_connected_test(bool FinalPause)
    {
        byte[] EMsg;						// Буфер для получения сообщения об ошибке
        uint EMsgSz;						// Размер буфера для получения сообщения об ошибке
        int ExtByte;						// Расширенный код ошибки
        int Byte;							// Буфера для получения кода результата выполнения
        Byte = -1;
        EMsg = new byte[50];
        EMsgSz = 50;
        ExtByte = 0;

        Byte = is_dll_connected (ref ExtByte, EMsg, EMsgSz);
        // Both the number and the name are printed from the same masked code, so a raw result of
        // 0x10A prints as "10 DLL_CONNECTED".
        Console.WriteLine("test_q.is_dll_connected_test>\t{0} {1}", Byte & 0xFF, ResultToString(Byte & 0xFF));

        // When FinalPause is true, this blocks on console input until a line is entered.
        if (FinalPause) Console.ReadLine();
    }

    // Проверка подключения к коннектору
    public static bool IsDLLConnected()
    {
        byte[] EMsg;						// Буфер для получения сообщения об ошибке
        uint EMsgSz;						// Размер буфера для получения сообщения об ошибке
        int ExtByte;						// Расширенный код ошибки
        int Byte;							// Буфера для получения кода результата выполнения
        EMsg = new byte[50];
        EMsgSz = 50;
        ExtByte = 0;
        // Only DLL_CONNECTED (10) counts as connected. Every other code, failures included, gives
        // false.
        if (((Byte = is_dll_connected (ref ExtByte, EMsg, EMsgSz)) & 0xFF) == TRANS2QUIK_DLL_CONNECTED)
        {
            return true;
        }
        else
        {
            // Ошибка или отсутствие связи с библиотекой
            return false;
        }
    }// IsDLLConnected()

    // Отключение от сервера Quik
    public static string DisconnectResult()
    {
        byte[] EMsg;						// Буфер для получения сообщения об ошибке
        uint EMsgSz;						// Размер буфера для получения сообщения об ошибке
        int ExtByte;						// Расширенный код ошибки
        ExtByte = 0;
        EMsgSz = 50;
        EMsg = new byte[50];
        // The extended error code and the message buffer are filled by the library but not used.
        // Only the result code's name is returned.
        int Byte = disconnect(ref ExtByte, EMsg, EMsgSz);

        return ResultToString(Byte & 0xFF);
    }


    /// <summary>
    /// This is the synchronous path. The call does not return until the terminal replies, and
    /// TransID and OrderNum are overwritten through their ref parameters.
    /// </summary>
    public static void send_sync_transaction_test(string transactionStr, ref ulong OrderNum, ref int TransID  )
    {
        Console.Write("\ntest_q.send_sync_transaction_test>\n");
        byte[] EMsg;						        // буфер для получения сообщения об ошибке
        byte[] ResMsg;						        // буфера для получения сообщения о результате выполнения команды
        int    ExtByte;
        int    Byte;
        int    ReplyCode;
        uint   ResMsgSz = 50;
        uint   EMsgSz = 50;
        
        // The extended error code is preset to -100, so a value left unchanged by the library can
        // be told apart in the printed output.
        ExtByte = -100;
        Byte = -1;
        EMsg = new byte[50];
        ResMsg = new byte[50];
        ReplyCode = 0;

        // Both message buffers are 50 bytes. A longer reply or error text is limited to what fits
        // in them.
        Byte = send_sync_transaction (transactionStr, ref ReplyCode, ref TransID, ref OrderNum, ResMsg, ResMsgSz, ref ExtByte, EMsg, EMsgSz);
        Console.WriteLine("{0} {1}", Byte & 0xFF, ResultToString(Byte & 0xFF));
        Console.WriteLine(" ExtEC={0}, EMsg={1}, EMsgSz={2}",
                            (ExtByte & 0xFF).ToString(), ByteToString(EMsg), EMsgSz);
        
        string ResStr = ByteToString(ResMsg);
        // Trim drops surrounding whitespace before printing. The text has already been cut at the
        // first zero byte.
        ResStr = ResStr.Trim();
        Console.WriteLine(" ReplyCode={0} TransID={1}  OrderNum={2} \n ResMsg={3}, ResMsgSz={4}, Transaction={5}",
            ReplyCode, TransID, OrderNum, ResStr, ResMsgSz, transactionStr);
    }// send_sync_transaction_test()


    // Функции для получения отдельных параметров из структуры транзакции: вызывают одноименные функции
    //  из DLL и преобразуют результат к string
    public static string TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE (IntPtr tradeDescriptor)
    {
        // PtrToStringAnsi returns null when the native function returns a zero pointer, so callers
        // of these wrappers can receive null.
        return Marshal.PtrToStringAnsi (TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL (tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE (IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi (TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL (tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_FIRMID (IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi (TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL (tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT (IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi (TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL (tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE (IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi (TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL (tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_BROKERREF (IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi (TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL (tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE (IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi (TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL (tradeDescriptor));
    }

    // отсылка асинхронной транзакции в Quik, функция обратного вызова должна быть зарегистрирована отдельно
    public static int send_async_transaction_test(string transactionString)
    {
        // The 256-byte error buffer and the extended error code are local and discarded. Only the
        // raw, unmasked result code reaches the caller.
        byte[] msg = new byte[256];
        int ext_byte = 0;
        uint mlen = 256;
        // The call returns right after sending. The outcome arrives later through the reply
        // callback, so that callback has to be registered before this call.
        return send_async_transaction(transactionString, ref ext_byte, msg, mlen);
    }

    //***************************************************************************
    //              Функции для отображения результатов
    //***************************************************************************
    // Функция для преобразования кода результата в строку
    public static string ResultToString (int Result)
    {
        // Callers pass the masked code 0..255. Only values 0..14 have names, and anything else
        // maps to "UNKNOWN_VALUE".
        switch (Result)
        {
            case  TRANS2QUIK_SUCCESS:
                return "SUCCESS";
            case  TRANS2QUIK_FAILED:
                return "FAILED";
            case  TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND:
                return "QUIK_TERMINAL_NOT_FOUND";
            case  TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED:
                return "DLL_VERSION_NOT_SUPPORTED";
            case  TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK:
                return "ALREADY_CONNECTED_TO_QUIK";
            case  TRANS2QUIK_WRONG_SYNTAX:
                return "WRONG_SYNTAX";
            case  TRANS2QUIK_QUIK_NOT_CONNECTED:
                return "QUIK_NOT_CONNECTED";
            case  TRANS2QUIK_DLL_NOT_CONNECTED:
                return "DLL_NOT_CONNECTED";
            case  TRANS2QUIK_QUIK_CONNECTED:
                return "QUIK_CONNECTED";
            case  TRANS2QUIK_QUIK_DISCONNECTED:
                return "QUIK_DISCONNECTED";
            case  TRANS2QUIK_DLL_CONNECTED:
                return "DLL_CONNECTED";
            case  TRANS2QUIK_DLL_DISCONNECTED:
                return "DLL_DISCONNECTED";
            case  TRANS2QUIK_MEMORY_ALLOCATION_ERROR:
                return "MEMORY_ALLOCATION_ERROR";
            case  TRANS2QUIK_WRONG_CONNECTION_HANDLE:
                return "WRONG_CONNECTION_HANDLE";
            case  TRANS2QUIK_WRONG_INPUT_PARAMS:
                return "WRONG_INPUT_PARAMS";
            default:
                return "UNKNOWN_VALUE";
        }// switch
    }// ResultToString

    // Вспомогательные функции для преобразования результата, отдаваемого функциями из DLL, к строке
    // на выходе: длина не больше длины самой Str
    public static string ByteToString (byte[] Str)
    {
        // If the buffer contains no zero byte, keyEnd stays 0 and an empty string is returned,
        // even though the buffer holds text.
        int keyEnd = 0;
        for (int i = 0; i < Str.Length; ++i) // ищем первое вхождение '\0'
        {
            // The scan stops at the first zero byte. For the bytes {0x41, 0x42, 0, 0x43}, the
            // result is "AB".
            if (Str[i] == 0)
            {
                keyEnd = i;
                break;
            }
        }
        // Encoding.Default is UTF-8 on .NET 6, so single-byte code-page text from the native
        // library is decoded as UTF-8.
        return System.Text.Encoding.Default.GetString (Str, 0, keyEnd);
    }

    #endregion
}; 
/* class Trans2Quik7Bit64 */
