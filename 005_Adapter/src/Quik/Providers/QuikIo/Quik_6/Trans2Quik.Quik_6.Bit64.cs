using System;
using System.Runtime.InteropServices;

namespace Adapter.Quik.Providers.QuikIo.Quik_6
{
  /// <summary>
  /// Общие константы, определения и прототипы функций для 64-битовых приложений
  /// </summary>
  public static class Trans2Quik6Bit64
  {
    //------------------------------------------------------------------------------
    //  Константы
    //------------------------------------------------------------------------------
    /// <summary>
    /// Имя библиотеки
    /// </summary>
    public const string DllName = "TRANS2QUIK_6_64.DLL";

    /// <summary>
    /// Error codes
    /// Коды ошибок
    /// </summary>
    public const int TRANS2QUIK_SUCCESS = 0; //Успешное выполнение
    public const int TRANS2QUIK_FAILED = 1; //Неизвестная ошибка
    public const int TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND = 2; //Терминал QUIK не найден
    public const int TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED = 3; //Версия библиотеки TRANS2QUIK.DLL с которой работает терминал, не поддерживается
    public const int TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK = 4; //Уже есть активное подключение к терминалу QUIK
    public const int TRANS2QUIK_WRONG_SYNTAX = 5; //Неверный формат строки параметров подключения. Строка должна иметь вид: "address=server:port,login=login,password=password" или "login,password,server:port"
    public const int TRANS2QUIK_QUIK_NOT_CONNECTED = 6; //Терминал QUIK не подключен к серверу
    public const int TRANS2QUIK_DLL_NOT_CONNECTED = 7; //Библиотека Trans2QUIK.dll не установила соединение с сервером QUIK
    public const int TRANS2QUIK_QUIK_CONNECTED = 8; //Соединение с сервером QUIK успешно установлено
    public const int TRANS2QUIK_QUIK_DISCONNECTED =	9; //Соединение с сервером QUIK разорвано
    public const int TRANS2QUIK_DLL_CONNECTED =	10;	//Библиотека Trans2QUIK.dll установила соединение с сервером QUIK
    public const int TRANS2QUIK_DLL_DISCONNECTED = 11; //Библиотека Trans2QUIK.dll разорвала соединение с сервером QUIK
    public const int TRANS2QUIK_MEMORY_ALLOCATION_ERROR = 12; //Ошибка выделения памяти под переменную
    public const int TRANS2QUIK_WRONG_CONNECTION_HANDLE = 13; //Неверный дескриптор подключения
    public const int TRANS2QUIK_WRONG_INPUT_PARAMS = 14; //Неверные входные параметры функции

    // callback ответа функций SET_CONNECTION_STATUS_CALLBACK или TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK
    public delegate void connection_status_callback(int nConnectionEvent,	uint nExtendedErrorCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] lpstrInfoMessage);
    // callback ответа функций SET_TRANSACTIONS_REPLY_CALLBACK или TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK
    public delegate void transaction_reply_callback(int nTransactionResult, int nTransactionExtendedErrorCode, int nTransactionReplyCode, 
                                                    uint dwTransId, UInt64 dOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransReplyDescriptor);
    
    //---------------------------------------
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_CONNECT")]
    public static extern int Connect(string lpcstrConnectionParamsString, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);
    //---------------------------------------
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED")]
    static extern int is_quik_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);
    //---------------------------------------
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED")]
    static extern int is_dll_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);
    //---------------------------------------
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_DISCONNECT")]
    static extern int disconnect(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);
    //---------------------------------------
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION")]
    static extern int send_sync_transaction(string lpstTransactionString, ref int pnReplyCode, 
                                            ref int pdwTransId, ref UInt64 pnOrderNum, byte[] lpstrResultMessage, uint dwResultMessageSize, 
                                            ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    /// <summary>
    /// Функция устанавливает функцию обратного вызова, которая будет вызываться при получении ответа на транзакцию.
    /// </summary>
    /// <param name="pfTransactionReplyCallback">Указатель на callback функцию. Эта функция будет автоматически вызываться при получении каждого ответа на транзакцию.</param>
    /// <param name="pnExtendedErrorCode"> Код ошибки в случае ошибки</param>
    /// <param name="lpstrErrorMessage">Буфер, куда копируется сообщение об ошибке </param>
    /// <param name="dwErrorMessageSize">Размер буфера lpstrErrorMessage</param>
    /// <returns>
    /// Код ошибки выполнения функции. 
    /// TRANS2QUIK_SUCCESS - в случае успешного выполнения. 
    /// TRANS2QUIK_FAILED - в случае ошибки. 
    /// TRANS2QUIK_WRONG_SYNTAX - в случае ошибки неправильной инициализации указателей. Подробная информация об ошибки записывается в буфер lpstrErrorMessage размером dwErrorMessageSize.
    /// </returns>
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK")]
    public static extern int set_transaction_reply_callback(
      Trans2Quik6Bit64.transaction_reply_callback pfTransactionReplyCallback,
      ref int pnExtendedErrorCode,
      byte[] lpstrErrorMessage,
      uint dwErrorMessageSize);

    //---------------------------------------


    /// <summary>
    /// Функция предназначена для исполнения асинхронных транзакций.
    /// </summary>
    /// <param name="transactionString">Строка транзакции.</param>
    /// <param name="nExtendedErrorCode">код расширенной ошибки. </param>
    /// <param name="lpstrErrorMessage">Буфер, куда будет возвращено сообщение об ошибке</param>
    /// <param name="dwErrorMessageSize">Размер буфера в котором будет возвращено сообщение об ошибке</param>
    /// <returns>
    /// 0 - если команда успешна выполнена.
    /// 2 - если командный файл TRANS2QUIK.EXE не найден.
    /// 3 - если версия файла TRANS2QUIK.DLL несовместима с версией файла TRANS2QUIK.EXE.
    /// 4 - если библиотека TRANS2QUIK.DLL уже установила соединение с сервером QUIK.
    /// 5 - если неверный синтаксис в файле TRANS2QUIK.INI.
    /// 6 - если терминал QUIK не установил соединение с сервером.
    /// 7 - если библиотека TRANS2QUIK.DLL не установила соединение с сервером QUIK (но терминал QUIK может быть с сервером установил ранее, т.е. если библиотека TRANS2QUIK.DLL подключилась позже).
    /// 8 - если соединение с сервером QUIK успешно установлено.
    /// 9 - если соединение с сервером QUIK разорвано (также устанавливается после выхода из Windows).
    /// 10 - если библиотека Trans2QUICK.DLL установила соединение с сервером QUIK.
    /// 11 - если библиотека Trans2QUICK.DLL разорвала соединение с сервером QUIK или библиотека не начала перерабатывать команды.
    /// 12 - если ошибка выделения памяти под переменную.
    /// 13 - если неверный дескриптор подключения.
    /// 14 - если неверные входные параметры функции.
    /// </returns>
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION")]
    public static extern int send_async_transaction([MarshalAs(UnmanagedType.LPStr)] string transactionString, ref int nExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize );
    //---------------------------------------

    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE")]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE")]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_PRICE")]
    public static extern double TRANS2QUIK_TRANSACTION_REPLY_PRICE(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_QUANTITY")]
    public static extern long TRANS2QUIK_TRANSACTION_REPLY_QUANTITY(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BALANCE")]
    public static extern long TRANS2QUIK_TRANSACTION_REPLY_BALANCE(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_FIRMID")]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT")]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE")]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BROKERREF")]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(IntPtr tradeDescriptor);
    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE")]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(IntPtr tradeDescriptor);
    //---------------------------------------

    /// <summary>
    /// Функция устанавливает функцию обратного вызова, которая будет вызываться терминалом QUIK при подключении/отключении терминала QUIK к серверу.
    /// </summary>
    /// <param name="pfConnectionStatusCallback">Указатель на callback функцию. Эта функция будет автоматическии вызываться терминалом QUIK всякий раз при изменении статуса подключения терминала QUIK к серверу.</param>
    /// <param name="pnExtendedErrorCode"> Код ошибки в случае ошибки</param>
    /// <param name="lpstrErrorMessage">Буфер, куда копируется сообщение об ошибке </param>
    /// <param name="dwErrorMessageSize">Размер буфера lpstrErrorMessage</param>
    /// <returns>
    /// Код ошибки выполнения функции. 
    /// TRANS2QUIK_SUCCESS - в случае успешного выполнения. 
    /// TRANS2QUIK_FAILED - в случае ошибки. 
    /// TRANS2QUIK_WRONG_SYNTAX - в случае ошибки неправильной инициализации указателей. Подробная информация об ошибки записывается в буфер lpstrErrorMessage размером dwErrorMessageSize.
    /// </returns>
    public static int set_connection_status_callback(
      Trans2Quik6Bit64.connection_status_callback pfConnectionStatusCallback,
      uint pnExtendedErrorCode,
      byte[] lpstrErrorMessage,
      uint dwErrorMessageSize)
    {
      int extended_error_code = unchecked((int)pnExtendedErrorCode);
      return set_connection_status_callback_impl(pfConnectionStatusCallback, ref extended_error_code, lpstrErrorMessage, dwErrorMessageSize);
    }

    [DllImport(Trans2Quik6Bit64.DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK")]
    private static extern int set_connection_status_callback_impl(
      Trans2Quik6Bit64.connection_status_callback pfConnectionStatusCallback,
      ref int pnExtendedErrorCode,
      byte[] lpstrErrorMessage,
      uint dwErrorMessageSize);
    //---------------------------------------
    static Trans2Quik6Bit64()
    {
    }
    //------------------------------------------------------------------------------
    // Работа с терминалом
    //------------------------------------------------------------------------------
    // ф-я запрашивает у терминала состояние соединения
    public static bool IsQuikConnected()
    {
      // The extended code and the 50-byte message buffer are filled by the library but never read
      // here; only the return code decides the result.
      int extended_error_code = 0;
      byte[] error_message = new byte[50];
      uint error_message_size = 50;
      int return_value = is_quik_connected(ref extended_error_code, error_message, error_message_size);

      // Only the low byte of the native return code is compared, so a value such as 0x108 still
      // counts as TRANS2QUIK_QUIK_CONNECTED (8). Any other status, including
      // TRANS2QUIK_QUIK_NOT_CONNECTED, gives false.
      if ((return_value & 0xFF) == TRANS2QUIK_QUIK_CONNECTED)
      {
        return true;
      }
      return false;
    }
    //------------------------------------------------------------------------------
    /// <summary>
    /// ф-я запрашивает у терминала состояние соединения dll с сервером Quik
    /// 1 - dll запущена, соединение установлено
    /// </summary>
    /// <param name="FinalPause"></param>
    public static void is_dll_connected_test(bool FinalPause)
    {
      byte[] error_message = new byte[50];
      uint error_message_size = 50;
      int extended_error_code = 0;
      int return_value = -1;

      return_value = is_dll_connected(ref extended_error_code, error_message, error_message_size);
      // The same masked low byte is both printed and mapped to a name, so the number and the text
      // on the console always agree.
      Console.WriteLine("test_q.is_dll_connected_test>\t{0} {1}", return_value & 0xFF, ResultToString(return_value & 0xFF));
      if (FinalPause)
      {
        // When FinalPause is set, this blocks until a line is read from the console.
        Console.ReadLine();
      }
    }
    //------------------------------------------------------------------------------
    /// <summary>
    /// ф-я запрашивает у терминала состояние соединения dll с сервером Quik
    /// 1 - dll запущена, соединение установлено
    /// </summary>
    public static bool IsDLLConnected()
    {
      byte[] error_message = new byte[50];
      uint error_message_size = 50;
      int extended_error_code = 0;

      // True only for TRANS2QUIK_DLL_CONNECTED (10) in the low byte. A terminal that is connected
      // to the server while the library is not still returns false here.
      if ((is_dll_connected(ref extended_error_code, error_message, error_message_size) & 0xFF) == TRANS2QUIK_DLL_CONNECTED)
      {
        return true;
      }
      return false;
    }
    //------------------------------------------------------------------------------
    //
    /// <summary>
    /// ф-я отключающиеся от сервера и отсоединяющиеся от Quik
    /// </summary>
    public static string DisconnectResult()
    {
      byte[] error_message = new byte[50];
      uint error_message_size = 50;
      int extended_error_code = 0;

      // The disconnect status is not thrown or checked. It is only turned into a name, so callers
      // must read the returned string to detect a failure.
      int ret = disconnect(ref extended_error_code, error_message, error_message_size);

      // For example, a return of 11 gives "DLL_DISCONNECTED", and any code above 14 gives
      // "UNKNOWN_VALUE".
      return ResultToString(ret & 0xFF);
    } //disconnect_result()
    //------------------------------------------------------------------------------
    /// <summary>
    /// Отправляем синхронную транзакцию
    /// </summary>
    /// <param name="transactionStr">строка транзакции</param>
    /// <param name="OrderNum">номер заявки</param>
    /// <param name="TransID">идент транзакции</param>
    public static void send_sync_transaction_test(string transactionStr, ref ulong OrderNum, ref int TransID)
    {
      Console.Write("\ntest_q.send_sync_transaction_test>\n");

      byte[] error_message = new byte[50];
      var result_message = new byte[50];
      // This starts at -100 so the printout shows whether the library overwrote the extended code.
      int extended_error_code = -100;
      int ret = -1;
      int reply_code = 0;
      uint dwResMsgSize = 50;
      uint EmsgSz = 50;

      // TransID and OrderNum are passed by reference, so the caller's variables receive the
      // transaction id and order number assigned by the library.
      ret = send_sync_transaction(transactionStr, ref reply_code, ref TransID, ref OrderNum, result_message, dwResMsgSize, ref extended_error_code, error_message, EmsgSz);
      Console.WriteLine("{0} {1}", ret & 0xFF, ResultToString(ret & 0xFF));
      // Only the low byte of the extended error code is printed, and the message is cut at its
      // first zero byte.
      Console.WriteLine(" ExtEC={0}, EMsg={1}, EMsgSz={2}", (extended_error_code & 0xFF).ToString(), ByteToString(error_message), EmsgSz);
      string result_str = (ByteToString(result_message));
      // Trim removes padding around the result text, which has already been cut at the first zero
      // byte.
      result_str = result_str.Trim();
      Console.WriteLine(" ReplyCode={0} TransID={1}  OrderNum={2} \n ResMsg={3}, ResMsgSz={4}, Transaction={5}", reply_code, TransID, OrderNum, result_str, dwResMsgSize, transactionStr);
    }//send_sync_transaction_test()

    /// <summary>
    /// The descriptor is valid only as it arrives in a transaction reply callback, and these
    /// readers are meant to be called from inside that callback.
    /// </summary>
    public static string TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE(System.IntPtr tradeDescriptor)
    {
        // The library returns a pointer to a zero-terminated ANSI string. PtrToStringAnsi copies
        // it into a managed string and returns null if the pointer is zero.
        IntPtr hostBstr = TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(hostBstr);
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE(System.IntPtr tradeDescriptor)
    {
        IntPtr hostBstr = TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(hostBstr);
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_FIRMID(System.IntPtr tradeDescriptor)
    {
        IntPtr hostBstr = TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(hostBstr);
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT(System.IntPtr tradeDescriptor)
    {
        IntPtr hostBstr = TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(hostBstr);
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE(System.IntPtr tradeDescriptor)
    {
        IntPtr hostBstr = TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(hostBstr);
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_BROKERREF(System.IntPtr tradeDescriptor)
    {
        IntPtr hostBstr = TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(hostBstr);
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE(System.IntPtr tradeDescriptor)
    {
        IntPtr hostBstr = TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(tradeDescriptor);
        return Marshal.PtrToStringAnsi(hostBstr);
    }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Отправляем транзакцию асинхронным способом.
        /// В ответ «библиотека Trans2QUIK.dll» вернет ответ.
        /// </summary>
        /// <param name="transactionString">Строка транзакции.</param>
        /// <returns></returns>
        public static int send_async_transaction_test(string transactionString)
    {
      // The buffer size passed to the library must equal the array length, or the library could
      // write past the end of the array.
      uint error_msg_sz = 256; // размер описания ошибки
      byte[] error_msg = new byte[error_msg_sz]; // установить размер массива строк + 1 
      // The library fills this code, so it must start at 0; otherwise a stale value could be
      // mistaken for an error.
      int extErCode = 0;  // обязательно установить в 0

      // The raw code is returned unmasked, so callers must apply & 0xFF before comparing it with
      // the TRANS2QUIK_* constants.
      return send_async_transaction(transactionString, ref extErCode, error_msg, error_msg_sz);
    }//send_async_transaction_test()
    //------------------------------------------------------------------------------

    /// <summary>
    /// Конвертируем результаты функций в строку
    /// </summary>
    public static string ResultToString(int Result)
    {
      string retStr;

      // Callers pass the masked low byte. Any value outside 0..14 falls through to the default
      // case.
      switch (Result)
      {
        case Trans2Quik6Bit64.TRANS2QUIK_SUCCESS:
          retStr = "SUCCESS";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_FAILED:
          retStr = "FAILED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND:
          retStr = "QUIK_TERMINAL_NOT_FOUND";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED:
          retStr = "DLL_VERSION_NOT_SUPPORTED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK:
          retStr = "ALREADY_CONNECTED_TO_QUIK";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_WRONG_SYNTAX:
          retStr = "WRONG_SYNTAX";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
          retStr = "QUIK_NOT_CONNECTED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
          retStr = "DLL_NOT_CONNECTED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_QUIK_CONNECTED:
          retStr = "QUIK_CONNECTED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
          retStr = "QUIK_DISCONNECTED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_DLL_CONNECTED:
          retStr = "DLL_CONNECTED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_DLL_DISCONNECTED:
          retStr = "DLL_DISCONNECTED";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_MEMORY_ALLOCATION_ERROR:
          retStr = "MEMORY_ALLOCATION_ERROR";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_WRONG_CONNECTION_HANDLE:
          retStr = "WRONG_CONNECTION_HANDLE";
          break;
        case Trans2Quik6Bit64.TRANS2QUIK_WRONG_INPUT_PARAMS:
          retStr = "WRONG_INPUT_PARAMS";
          break;
        default:
          retStr = "UNKNOWN_VALUE";
          break;
      }
    return retStr;
    }//resultToString()
    //------------------------------------------------------------------------------
    /// <summary>
    /// переводим байты в строку
    /// </summary>
    /// <returns></returns>
    public static string ByteToString(byte[] Str)
    {
      // If the buffer has no zero byte, i stays 0 and an empty string is returned instead of the
      // full buffer contents.
      int i = 0;

      // Finds the first zero byte, which ends the C string copied into the buffer.
      for (int index = 0; index < Str.Length; ++index)
      {
        if (Str[index] == 0)
          {i = index; break;}
      }

      // The bytes are decoded with the default encoding of the process, which must match the code
      // page the library writes in.
      return System.Text.Encoding.Default.GetString(Str, 0, i);
    }//byte_to_string()

  }//class_Trans2Quik6Bit64
}
