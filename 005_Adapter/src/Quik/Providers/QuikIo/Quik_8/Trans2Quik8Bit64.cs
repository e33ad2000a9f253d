/*
 * Binds the functions of TRANS2QUIK_8_64.DLL through P/Invoke with the StdCall convention and adds
 * managed helpers around them. Helpers keep only the low byte of each returned int (& 0xFF) before
 * comparing it with the TRANS2QUIK_ codes or turning it into a name with ResultToString. Private
 * imports are reached only through wrappers that allocate their own error buffers, so callers of
 * IsQuikConnected, IsDLLConnected and DisconnectResult pass no buffers. Reply-descriptor accessors
 * return native string pointers, which the string wrappers copy into managed strings with
 * Marshal.PtrToStringAnsi. The methods ending in _test print their results to the console.
 */
#nullable disable
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.Quik.Providers.QuikIo.Quik_8;
public static class Trans2Quik8Bit64
{
    /// <summary>
    /// Every import below names this library, so the loader has to find a file of this name the
    /// first time any of them is called.
    /// </summary>
    public const string DllName = "TRANS2QUIK_8_64.DLL";

    /// <summary>
    /// Result codes as compared by the helpers below; ResultToString gives each of them a name and
    /// expects a value already reduced to its low byte.
    /// </summary>
    public const int TRANS2QUIK_SUCCESS = 0;
    public const int TRANS2QUIK_FAILED = 1;
    public const int TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND = 2; 
    public const int TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED = 3;
    public const int TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK = 4;
    public const int TRANS2QUIK_WRONG_SYNTAX = 5;
    public const int TRANS2QUIK_QUIK_NOT_CONNECTED = 6;
    public const int TRANS2QUIK_DLL_NOT_CONNECTED = 7;
    public const int TRANS2QUIK_QUIK_CONNECTED = 8;
    public const int TRANS2QUIK_QUIK_DISCONNECTED = 9;
    public const int TRANS2QUIK_DLL_CONNECTED = 10;
    public const int TRANS2QUIK_DLL_DISCONNECTED = 11;
    public const int TRANS2QUIK_MEMORY_ALLOCATION_ERROR = 12;
    public const int TRANS2QUIK_WRONG_CONNECTION_HANDLE = 13;
    public const int TRANS2QUIK_WRONG_INPUT_PARAMS = 14;

    /// <summary>
    /// Public and returns the raw int, so the caller must mask it and supply its own error buffer
    /// together with that buffer's real length; the parameter string is marshalled as ANSI.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall)]
    public static extern int Connect([MarshalAs(UnmanagedType.LPStr)] String lpcstrConnectionParamsString, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

    /// <summary>
    /// Reached only through IsQuikConnected.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall)]
    private static extern int is_quik_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

    /// <summary>
    /// Reached through IsDLLConnected and is_dll_connected_test.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED", CallingConvention = CallingConvention.StdCall)]
    private static extern int is_dll_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

    /// <summary>
    /// Reached only through DisconnectResult.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall)]
    private static extern int disconnect(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

    /// <summary>
    /// Used only by send_sync_transaction_test; the reply code, transaction id and order number
    /// come back through the ref parameters, and two separate buffers receive the result text and
    /// the error text.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
    private static extern int send_sync_transaction(
       [MarshalAs(UnmanagedType.LPStr)] String lpstTransactionString,
       ref int pnReplyCode,
       ref int pdwTransId,
       ref UInt64 pnOrderNum,
       byte[] lpstrResultMessage,
       UInt32 dwResultMessageSize,
       ref int pnExtendedErrorCode,
       byte[] lpstrErrorMessage,
       UInt32 dwErrorMessageSize);

    /// <summary>
    /// The delegate passed here must stay reachable for as long as the DLL may call it, because the
    /// marshalled function pointer does not keep the managed delegate alive.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall)]
    public static extern int set_transaction_reply_callback(transaction_reply_callback pfTransactionReplyCallback, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    /// <summary>
    /// Returns the raw result; send_async_transaction_test wraps it with a 256-byte error buffer.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
    public static extern int send_async_transaction([MarshalAs(UnmanagedType.LPStr)] String transactionString, ref int nExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

    /// <summary>
    /// The info message arrives as a fixed 256-byte array; ByteToString cuts it at the first zero
    /// byte.
    /// </summary>
    public delegate void connection_status_callback(Int32 nConnectionEvent, UInt32 nExtendedErrorCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] lpstrInfoMessage);

    /// <summary>
    /// Each of these accessors takes a descriptor pointer. Those returning IntPtr are wrapped by
    /// the string methods further down, while PRICE, QUANTITY and BALANCE return their values
    /// directly.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);

    [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_PRICE", CallingConvention = CallingConvention.StdCall)]
    public static extern double TRANS2QUIK_TRANSACTION_REPLY_PRICE(IntPtr tradeDescriptor);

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

    /// <summary>
    /// Takes the extended error code by ref; callers go through set_connection_status_callback.
    /// </summary>
    [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall)]
    private static extern int set_connection_status_callback_impl(connection_status_callback pfConnectionStatusCallback, ref UInt32 pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

    /// <summary>
    /// pnExtendedErrorCode is a by-value copy, so any code the DLL writes through the ref goes into
    /// this local copy and never reaches the caller; the result is returned unmasked.
    /// </summary>
    public static int set_connection_status_callback(connection_status_callback pfConnectionStatusCallback, UInt32 pnExtendedErrorCode, byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize)
    {
        return set_connection_status_callback_impl(pfConnectionStatusCallback, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
    }
    /// <summary>
    /// Signature that reply callbacks must match: the order number is UInt64, the message is
    /// marshalled from an ANSI pointer, and the descriptor stays a raw IntPtr for the accessors
    /// above.
    /// </summary>
    public delegate void transaction_reply_callback(Int32 nTransactionResult,
      Int32 nTransactionExtendedErrorCode,
      Int32 nTransactionReplyCode,
      UInt32 dwTransId,
      UInt64 dOrderNum,
       [MarshalAs(UnmanagedType.LPStr)] String TransactionReplyMessage,
      IntPtr pTransReplyDescriptor);

    /// <summary>
    /// Allocates a fresh 50-byte buffer on each call and returns true only when the low byte equals
    /// TRANS2QUIK_QUIK_CONNECTED; for example, 0x108 &amp; 0xFF = 8 gives true, while 4
    /// (ALREADY_CONNECTED_TO_QUIK) gives false.
    /// </summary>
    public static bool IsQuikConnected()
    {
        byte[] lpstrErrorMessage = new byte[50];
        int pnExtendedErrorCode = 0;
        uint dwErrorMessageSize = 50;

        int result = is_quik_connected(ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
        if((result & 0xFF) == TRANS2QUIK_QUIK_CONNECTED)
            return true;

        return false;
    }

    /// <summary>
    /// Prints the masked code and its name; when FinalPause is true it then blocks on
    /// Console.ReadLine until a line is entered.
    /// </summary>
    public static void is_dll_connected_test(bool FinalPause)
    {
        byte[] lpstrErrorMessage = new byte[50];
        uint dwErrorMessageSize = 50;
        int pnExtendedErrorCode = 0;
        int result = -1;

        result = is_dll_connected(ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
        Console.WriteLine("test_q.is_dll_connected_test>\t{0} {1}", result & 0xFF, ResultToString(result & 0xFF));

        if(FinalPause)
            Console.ReadLine();
    }

    /// <summary>
    /// True only for a low byte of 10 (TRANS2QUIK_DLL_CONNECTED); every other code, including
    /// failures, gives false, and the error text is discarded.
    /// </summary>
    public static bool IsDLLConnected()
    {
        byte[] lpstrErrorMessage = new byte[50];
        uint dwErrorMessageSize = 50;
        int pnExtendedErrorCode = 0;

        int result = is_dll_connected(ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);

        if((result & 0xFF) == TRANS2QUIK_DLL_CONNECTED)
            return true;

        return false;
    }

    /// <summary>
    /// Returns only the name of the masked result; the error message and extended code are
    /// discarded.
    /// </summary>
    public static string DisconnectResult()
    {
        byte[] lpstrErrorMessage = new byte[50];
        uint dwErrorMessageSize = 50;
        int pnExtendedErrorCode = 0;

        return ResultToString(disconnect(ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize) & 0xFF);
    }

    /// <summary>
    /// OrderNum and TransID are passed by ref, so the caller gets back whatever values the DLL
    /// writes into them.
    /// </summary>
    public static void send_sync_transaction_test(string transactionStr, ref UInt64 OrderNum, ref int TransID)
    {
        Console.Write("\ntest_q.send_sync_transaction_test>\n");

        byte[] lpstrErrorMessage = new byte[50];
        byte[] lpstrResultMessage = new byte[50];
        int pnExtendedErrorCode = -100;
        int SendSyncResult = -1;
        int pnReplyCode = 0;

        uint dwResultMessageSize = 50;
        uint dwErrorMessageSize = 50;
        SendSyncResult = send_sync_transaction(transactionStr, ref pnReplyCode, ref TransID, ref OrderNum, lpstrResultMessage, dwResultMessageSize, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
        Console.WriteLine("{0} {1}", SendSyncResult & 0xFF, ResultToString(SendSyncResult & 0xFF));
        // The extended code is printed masked to its low byte, and EMsgSz shows the buffer size
        // that was passed in, not the length of the message.
        Console.WriteLine(" ExtEC={0}, EMsg={1}, EMsgSz={2}", (pnExtendedErrorCode & 0xFF).ToString(), ByteToString(lpstrErrorMessage), dwErrorMessageSize);

        string ss = ByteToString(lpstrResultMessage);
        // The result text is trimmed before printing, which drops the padding that ByteToString
        // leaves in place.
        ss = ss.Trim();
        Console.WriteLine(" ReplyCode={0} TransID={1}  OrderNum={2} \n ResMsg={3}, ResMsgSz={4}, Transaction={5}", pnReplyCode, TransID, OrderNum, ss, dwResultMessageSize, transactionStr);
    }
    /// <summary>
    /// Marshal.PtrToStringAnsi returns null for a zero pointer, so a field the DLL leaves unset
    /// comes back as null rather than an empty string; the same applies to the wrappers below.
    /// </summary>
    public static string TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE(IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi(TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE(IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi(TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_FIRMID(IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi(TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT(IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi(TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE(IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi(TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_BROKERREF(IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi(TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(tradeDescriptor));
    }

    public static string TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE(IntPtr tradeDescriptor)
    {
        return Marshal.PtrToStringAnsi(TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(tradeDescriptor));
    }

    /// <summary>
    /// Uses a 256-byte error buffer and throws away both the message and the extended code; it
    /// returns the raw int, so the caller has to mask it before comparing.
    /// </summary>
    public static int send_async_transaction_test(string transactionString)
    {
        uint dwErrorMessageSize = 256;
        byte[] lpstrErrorMessage = new byte[dwErrorMessageSize];
        int pnExtendedErrorCode = 0;

        return send_async_transaction(transactionString, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
    }
    /// <summary>
    /// Expects the low byte alone; any value without a case, such as 15 or an unmasked 0x104, maps
    /// to UNKNOWN_VALUE.
    /// </summary>
    public static string ResultToString(int Result)
    {
        switch(Result)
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
            default:
                return "UNKNOWN_VALUE";
        }
    }
    /// <summary>
    /// Decodes bytes up to the first zero with Encoding.Default, which is the ANSI code page on
    /// .NET Framework and UTF-8 on .NET Core. For example, {65,66,0,67} gives "AB". End stays 0
    /// when there is no zero byte or when the first byte is zero, so both cases return no
    /// characters, and a null array throws.
    /// </summary>
    public static string ByteToString(byte[] Str)
     {
        Int32 End = 0;
        for(int i = 0; i < Str.Length; ++i)
        {
            if(Str[i] == 0)
            {
                End = i;
                break;
            }
        }

        return Encoding.Default.GetString(Str, 0, End);
     }
    
}
