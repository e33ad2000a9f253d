/*
 * Declares P/Invoke bindings to TRANS2QUIK_5_64.DLL, with thin helpers for connecting, checking
 * connection state, disconnecting, sending transactions and reading fields of a transaction reply.
 * Every import uses the StdCall convention. Integer results are masked to their low byte before
 * they are compared with the TRANS2QUIK_* codes or named by ResultToString. The helpers allocate
 * their own buffers on each call and keep no state, and most of them discard the extended error
 * code and message the DLL writes. Byte buffers become strings through ByteToString, and string
 * fields of a reply come back as native pointers read with Marshal.PtrToStringAnsi.
 */
using Adapter.Model;
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Adapter.Quik.Providers.QuikIo.Quik_5
{
    public static class Trans2Quik5Bit64
    {
        /// <summary>
        /// The DllImport attributes below repeat the library name as a literal rather than using
        /// this constant, so renaming the DLL means editing each attribute.
        /// </summary>
        public const string DllName = "TRANS2QUIK_5_64.DLL";

        /// <summary>
        /// The status message is marshaled as a fixed 256-byte array, so ByteToString is needed to
        /// cut it at the first zero byte.
        /// </summary>
        public delegate void connection_status_callback(Int32 nConnectionEvent, UInt32 nExtendedErrorCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] lpstrInfoMessage);

        /// <summary>
        /// The trans id arrives as an unsigned 32-bit value and the order number as an unsigned
        /// 64-bit value. The reply message is marshaled from an ANSI string pointer.
        /// </summary>
        public delegate void transaction_reply_callback(Int32 nTransactionResult, int nTransactionExtendedErrorCode, Int32 nTransactionReplyCode, UInt32 dwTransId, UInt64 dOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransReplyDescriptor);

        /// <summary>
        /// Result codes from 0 to 14. Raw results are compared with these only after masking with
        /// 0xFF, and ResultToString maps each code to its name.
        /// </summary>
        public const Int32 TRANS2QUIK_SUCCESS = 0;
        public const Int32 TRANS2QUIK_FAILED = 1;
        public const Int32 TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND = 2;
        public const Int32 TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED = 3;
        public const Int32 TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK = 4;
        public const Int32 TRANS2QUIK_WRONG_SYNTAX = 5;
        public const Int32 TRANS2QUIK_QUIK_NOT_CONNECTED = 6;
        public const Int32 TRANS2QUIK_DLL_NOT_CONNECTED = 7;
        public const Int32 TRANS2QUIK_QUIK_CONNECTED = 8;
        public const Int32 TRANS2QUIK_QUIK_DISCONNECTED = 9;
        public const Int32 TRANS2QUIK_DLL_CONNECTED = 10;
        public const Int32 TRANS2QUIK_DLL_DISCONNECTED = 11;
        public const Int32 TRANS2QUIK_MEMORY_ALLOCATION_ERROR = 12;
        public const Int32 TRANS2QUIK_WRONG_CONNECTION_HANDLE = 13;
        public const Int32 TRANS2QUIK_WRONG_INPUT_PARAMS = 14;

        /// <summary>
        /// Public and unwrapped: the caller supplies the extended-code variable, the error buffer
        /// and its size, and must mask the returned int itself.
        /// </summary>
        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall)]
        public static extern int Connect(string lpcstrConnectionParamsString, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        /// <summary>
        /// These imports are private and reached only through IsQuikConnected, IsDLLConnected,
        /// is_dll_connected_test and DisconnectResult.
        /// </summary>
        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall)]
        static extern int is_quik_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED", CallingConvention = CallingConvention.StdCall)]
        static extern int is_dll_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall)]
        static extern int disconnect(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        /// <summary>
        /// Private, and used only by send_sync_transaction_test. The reply code, trans id and order
        /// number are written back through the ref parameters.
        /// </summary>
        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
        static extern int send_sync_transaction(string lpstTransactionString, ref int pnReplyCode, ref int pdwTransId, ref UInt64 pnOrderNum, byte[] lpstrResultMessage, uint dwResultMessageSize, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall)]
        public static extern int set_transaction_reply_callback(transaction_reply_callback pfTransactionReplyCallback, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
        public static extern int send_async_transaction([MarshalAs(UnmanagedType.LPStr)] string transactionString, ref int nExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        /// <summary>
        /// String-valued reply fields return a native char pointer, which the public wrappers
        /// further down turn into strings.
        /// </summary>
        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);

        /// <summary>
        /// Numeric reply fields such as price, quantity and balance are returned directly, with no
        /// wrapper.
        /// </summary>
        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_PRICE", CallingConvention = CallingConvention.StdCall)]
        public static extern double TRANS2QUIK_TRANSACTION_REPLY_PRICE(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_QUANTITY", CallingConvention = CallingConvention.StdCall)]
        public static extern long TRANS2QUIK_TRANSACTION_REPLY_QUANTITY(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BALANCE", CallingConvention = CallingConvention.StdCall)]
        public static extern long TRANS2QUIK_TRANSACTION_REPLY_BALANCE(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_FIRMID", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BROKERREF", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(IntPtr tradeDescriptor);

        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(IntPtr tradeDescriptor);

        /// <summary>
        /// The extended error code is taken by value here, unlike the ref parameter of the other
        /// imports, so it is not reported back to the caller.
        /// </summary>
        [DllImport("TRANS2QUIK_5_64.DLL", EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall)]
        static extern int set_connection_status_callback_impl(connection_status_callback pfConnectionStatusCallback, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        /// <summary>
        /// Copies the uint into a local int so it can satisfy the ref parameter. In an unchecked
        /// context, values above int.MaxValue wrap; for example, 4294967295 becomes -1.
        /// </summary>
        public static int set_connection_status_callback(connection_status_callback pfConnectionStatusCallback, uint pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize)
        {
            var extendedErrorCode = (int)pnExtendedErrorCode;
            return set_connection_status_callback_impl(pfConnectionStatusCallback, ref extendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
        }

        /// <summary>
        /// Returns true only for QUIK_CONNECTED (8) after masking, so a raw 0x108 also gives true.
        /// Every other code, including QUIK_NOT_CONNECTED, gives false.
        /// </summary>
        public static bool IsQuikConnected()
        {
            var bM = new byte[50];
            var eC = 0;
            int dwErrorMessageSize = 50;
            if ((is_quik_connected(ref eC, bM, (uint)dwErrorMessageSize) & 0xFF) == TRANS2QUIK_QUIK_CONNECTED)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Diagnostic only: it prints the masked code and its name to the console, and when
        /// FinalPause is true it blocks until a line is read.
        /// </summary>
        public static void is_dll_connected_test(bool FinalPause)
        {
            var msg = new byte[50];
            var size = (uint)50;

            var extended_errorcode = 0;
            int res = -1;

            res = is_dll_connected(ref extended_errorcode, msg, size);
            Console.WriteLine("test_q.is_dll_connected_test>\t{0} {1}", res & 0xFF, ResultToString(res & 0xFF));
            if (FinalPause)
                Console.ReadLine();
        }

        /// <summary>
        /// Returns true only when the masked result is DLL_CONNECTED (10). The 50-byte message and
        /// the extended code are discarded.
        /// </summary>
        public static bool IsDLLConnected()
        {
            var msg = new byte[50];
            var size = (uint)50;

            var extended_errorcode = 0;
            if ((is_dll_connected(ref extended_errorcode, msg, size) & 0xFF) == TRANS2QUIK_DLL_CONNECTED)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns only the name of the masked result. The extended code and the message are
        /// dropped, so a caller can tell success only by comparing with "SUCCESS".
        /// </summary>
        public static string DisconnectResult()
        {
            var msg = new byte[50];
            var size = (uint)50;

            var extended_errorcode = 0;
            int res = disconnect(ref extended_errorcode, msg, size);
            return ResultToString(res & 0xFF);
        }

        /// <summary>
        /// OrderNum and TransID pass by ref straight through to the DLL, so the caller receives the
        /// values it writes.
        /// </summary>
        public static void send_sync_transaction_test(string transactionStr, ref UInt64 OrderNum, ref int TransID)
        {
            Console.Write("\ntest_q.send_sync_transaction_test>\n");
            var ErrMess = new byte[50];
            var ResMsg = new byte[50];
            // The extended code is printed masked to its low byte, so if it is still at this -100
            // starting value it prints as 156.
            int extendedErrorCode = -100;

            int res = -1;
            int ReplyCode = 0;
            uint ResMsgSz = 50;
            uint ErrMsgSz = 50;

            // ResMsgSz and ErrMsgSz are passed by value, so the sizes printed below are the 50
            // bytes supplied, not lengths written by the DLL.
            res = send_sync_transaction(transactionStr, ref ReplyCode, ref TransID, ref OrderNum, ResMsg, ResMsgSz, ref extendedErrorCode, ErrMess, ErrMsgSz);
            Console.WriteLine("{0} {1}", res & 0xFF, ResultToString(res & 0xFF));
            Console.WriteLine(" ExtEC={0}, EMsg={1}, EMsgSz={2}", (extendedErrorCode & 0xFF).ToString(), ByteToString(ErrMess), ErrMsgSz);

            var ResMsgRes = ByteToString(ResMsg);
            // Trim removes the surrounding whitespace from the decoded reply text before it is
            // printed.
            ResMsgRes = ResMsgRes.Trim();
            Console.WriteLine(" ReplyCode={0} TransID={1}  OrderNum={2} \n ResMsg={3}, ResMsgSz={4}, Transaction={5}", ReplyCode, TransID, OrderNum, ResMsgRes, ResMsgSz, transactionStr);
        }

        public static string TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE(IntPtr tradeDescriptor)
        {
            // PtrToStringAnsi returns null when the DLL returns a zero pointer, so callers of
            // these wrappers can receive null.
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

        public static int send_async_transaction_test(string transactionString)
        {
            // Uses a 256-byte error buffer, larger than the 50 bytes the other helpers use, and
            // discards its contents and the extended code after the call.
            uint errSize = 256;
            var ErrMess = new byte[errSize];
            var extendedErrorCode = 0;
            int res = send_async_transaction(transactionString, ref extendedErrorCode, ErrMess, errSize);
            // Returned raw and unmasked, so the caller must apply 0xFF before comparing it with
            // TRANS2QUIK_SUCCESS.
            return res;
        }


        /// <summary>
        /// Expects an already masked code. Values outside 0 to 14, such as -1 or 15, return
        /// "UNKNOWN_VALUE".
        /// </summary>
        public static string ResultToString(int Result)
        {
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
                default:
                    return "UNKNOWN_VALUE";
            }
        }

        public static string ByteToString(byte[] Str)
        {
            // count starts at the full length, so a buffer with no zero byte is decoded entirely.
            // A null array throws on this line.
            int count = Str.Length;
            for (int i = 0; i < Str.Length; i++)
            {
                if (Str[i] == 0)
                {
                    // Stops at the first zero byte. With a zero at index 2, only bytes 0 and 1 are
                    // decoded.
                    count = i;
                    break;
                }
            }
            // Encoding.Default depends on the runtime and the system settings, so the same bytes
            // can decode differently on different machines.
            return System.Text.Encoding.Default.GetString(Str, 0, count);
        }
    }
}
