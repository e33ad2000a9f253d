/*
 * Exposes the 64-bit TRANS2QUIK library to QuikTerminal3 through P/Invoke. It provides the numeric
 * result codes, extern entry points, the two callback delegate shapes, and wrappers that own their
 * buffers and turn raw returns into booleans or names. Status-returning externs give an Int32
 * whose low byte (& 0xFF) the wrappers read as a code from 0 to 14, and text is returned in
 * caller-owned byte arrays sized by the length argument. ByteToString and ResultToString turn
 * those raw results into strings for the status and transaction events.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.Quik.Providers.QuikIo.Quik_3
{
    #region 64BIT
    /// <summary>
    /// QUIK Transaction &amp; Order Interface Library 3 64 BIT
    /// </summary>
    public static class Trans2Quik3Bit64
    {

        #region DLL FILE NAME
        /// <summary>
        /// Each DllImport in this class names this file; it is resolved on the first call to any
        /// extern, so a missing file surfaces as DllNotFoundException at that call.
        /// </summary>
        public const string DllName = "TRANS2QUIK_3_64.DLL";
        #endregion

        #region Result codes
        /// <summary>
        /// Codes compared against masked native results; ResultToString maps each of these 15
        /// values to a name and must be kept in step with this list.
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
        
        #endregion
        #region Implemented
        /// <summary>
        /// The parameter string is marshaled as ANSI (LPStr). The extended error code returns
        /// through the ref argument, and the error text through the [Out] array of
        /// dwErrorMessageSize bytes.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 Connect([MarshalAs(UnmanagedType.LPStr)] string lpcstrConnectionParamsString,
              ref Int32 pnExtendedErrorCode, [Out()] byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

        /// <summary>
        /// Private: callers use IsQuikConnected, which supplies the buffer and masks the result.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 is_quik_connected(ref Int32 pnExtendedErrorCode, [Out()]byte[] lpstrErrorMessage,
                            UInt32 dwErrorMessageSize);

        /// <summary>
        /// Private: reached through IsDLLConnected and is_dll_connected_test.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 is_dll_connected(ref Int32 pnExtendedErrorCode, [Out()]byte[] lpstrErrorMessage,
                            UInt32 dwErrorMessageSize);

        /// <summary>
        /// Private: reached only through DisconnectResult.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 disconnect(ref Int32 pnExtendedErrorCode, [Out()]byte[] lpstrErrorMessage,
                            UInt32 dwErrorMessageSize);

        /// <summary>
        /// Blocking send, reached only through send_sync_transaction_test; the reply code,
        /// transaction id and order number come back through the ref arguments.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
        private extern static Int32 send_sync_transaction([MarshalAs(UnmanagedType.LPStr)] string lpstTransactionString, ref Int32 pnReplyCode, ref Int32 pdwTransId, 
                        ref UInt64 pnOrderNum, [Out()] byte[] lpstrResultMessage, UInt32 dwResultMessageSize, ref Int32 pnExtendedErrorCode, [Out()] byte[] lpstrErrorMessage,
                        UInt32 dwErrorMessageSize);
        /// <summary>
        /// The extended error code is taken by ref here and goes back to the caller's variable.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 set_transaction_reply_callback(transaction_reply_callback pfTransactionReplyCallback,
                ref Int32 pnExtendedErrorCode, [Out()] byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);
        /// <summary>
        /// Called through send_async_transaction_test, which supplies a 256-byte error buffer.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall)]
        public extern static Int32 send_async_transaction([MarshalAs(UnmanagedType.LPStr)] string transactionString,
                                        ref Int32 nExtendedErrorCode, [Out()] byte[] lpstrErrorMessage, UInt32 dwErrorMessageSize);

        /// <summary>
        /// The getters below read fields from the descriptor pointer handed to
        /// transaction_reply_callback; each *_IMPL returns a raw ANSI pointer that a same-named
        /// wrapper converts.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Price, quantity and balance come back as plain numbers, with no wrapper.
        /// </summary>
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


        #region Callbacks

        /// <summary>
        /// This delegate has no UnmanagedFunctionPointer attribute, so the marshaler uses the
        /// platform default, which is StdCall on Windows. SizeConst = 256 copies 256 bytes of the
        /// info message into the managed array.
        /// </summary>
        public delegate void connection_status_callback(
                                    [MarshalAs(UnmanagedType.I4)]
                                    Int32 nConnectionEvent,
                                    [MarshalAs(UnmanagedType.U4)]
                                    UInt32 nExtendedErrorCode,
                                    [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] lpstrInfoMessage
                                    );

        /// <summary>
        /// The reply text is marshaled as an ANSI string, and the descriptor stays a raw pointer
        /// for the TRANS2QUIK_TRANSACTION_REPLY_* getters.
        /// </summary>
        public delegate void transaction_reply_callback(
                                    [MarshalAs(UnmanagedType.I4)]
                                    Int32 nTransactionResult,
                                    [MarshalAs(UnmanagedType.I4)]
                                    Int32 nTransactionExtendedErrorCode,
                                    [MarshalAs(UnmanagedType.I4)]
                                    Int32 nTransactionReplyCode,
                                    [MarshalAs(UnmanagedType.U4)]
                                    UInt32 dwTransId,
                                    [MarshalAs(UnmanagedType.U8)]
                                    UInt64 dOrderNum,
                                    [MarshalAs(UnmanagedType.LPStr)]
                                    string TransactionReplyMessage,
                                    IntPtr pTransReplyDescriptor);
        #endregion

        #region Wrappers


        /// <summary>
        /// Unlike the other wrappers, the extended error code here is taken by value, so the
        /// code the library writes does not reach the caller.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall)]
            private static extern Int32 set_connection_status_callback_impl(connection_status_callback pfConnectionStatusCallback, ref UInt32 pnExtendedErrorCode, [Out()]byte[] lpstrErrorMessage,
                    UInt32 dwErrorMessageSize);

            /// <summary>
            /// Passes its own by-value parameter by ref, so the native signature's UInt32 needs no
            /// conversion; QuikTerminal3 passes 0.
            /// </summary>
            public static Int32 set_connection_status_callback(connection_status_callback pfConnectionStatusCallback, UInt32 pnExtendedErrorCode, [Out()]byte[] lpstrErrorMessage,
                    UInt32 dwErrorMessageSize)
            {
                return set_connection_status_callback_impl(pfConnectionStatusCallback, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
            }
        #endregion
        /// <summary>
        /// True only when the masked result equals QUIK_CONNECTED (8); any other code, for example
        /// QUIK_NOT_CONNECTED (6), gives false.
        /// </summary>
        public static bool IsQuikConnected()
        {
            byte[] errormessage = new Byte[50];
            Int32 code = 0;
            UInt32 sz = 50;
            if ((Trans2Quik3Bit64.is_quik_connected(ref code, errormessage, sz) & 0xFF) == Trans2Quik3Bit64.TRANS2QUIK_QUIK_CONNECTED)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Console diagnostic that prints the masked code and its name, then, with FinalPause set,
        /// waits on Console.ReadLine.
        /// </summary>
        public static void is_dll_connected_test(bool FinalPause)
        {
            byte[] errormessage = new Byte[50];
            UInt32 sz = 50;
            Int32 exterror = 0;

            Int32 rez = -1;

            rez = is_dll_connected(ref exterror, errormessage, sz);

            System.Console.WriteLine("test_q.is_dll_connected_test>\t{0} {1}", (rez & 0xFF), ResultToString(rez & 0xFF));

            if (FinalPause)
            {
                System.Console.ReadLine();
            }
        }

        /// <summary>
        /// Compares against DLL_CONNECTED (10), not SUCCESS; QuikTerminal3.Connect registers the
        /// status callback only when this is true.
        /// </summary>
        public static bool IsDLLConnected()
        {
            byte[] errormessage = new Byte[50];
            UInt32 sz = 50;
            Int32 exterror = 0;
            if ((Trans2Quik3Bit64.is_dll_connected(ref exterror, errormessage,  sz ) & 0xFF) == Trans2Quik3Bit64.TRANS2QUIK_DLL_CONNECTED )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the masked result as a name, for example 11 gives DLL_DISCONNECTED; the error
        /// text is dropped.
        /// </summary>
        public static string DisconnectResult()
        {
            byte[] errormessage = new Byte[50];
            UInt32 sz = 50;
            Int32 exterror = 0;
           return ResultToString((disconnect(ref exterror, errormessage,  sz) & 0xFF) );
        }

        /// <summary>
        /// Console diagnostic for a blocking send. exterr starts at -100, so if it comes back
        /// unchanged the printed ExtEC is 156, the low byte of -100.
        /// </summary>
        public static void send_sync_transaction_test(string transactionStr, ref UInt64 OrderNum, ref Int32 TransID)
        {
            System.Console.Write("\ntest_q.send_sync_transaction_test>\n");
            byte[] errormessage = new Byte[50];
            byte[] resmsg = new Byte[50];
            Int32 exterr = -100;

            Int32 rez = -1;
            Int32 ScriptMessage = 0;
            UInt32 msgsz = 50;

            UInt32 ressz = 50;
            // TransID and OrderNum are the caller's ref arguments and receive what the library
            // writes; both text buffers are 50 bytes.
            rez = send_sync_transaction(transactionStr, ref ScriptMessage, ref TransID, ref OrderNum, resmsg, ressz, ref exterr, errormessage, msgsz);

            System.Console.WriteLine("{0} {1}", (rez & 0xFF), ResultToString(rez & 0xFF) );
            System.Console.WriteLine(" ExtEC={0}, EMsg={1}, EMsgSz={2}", (exterr & 0xFF).ToString(), ByteToString(errormessage), msgsz);
            // The reply text is cut at the first zero byte and trimmed before printing.
            string s = ByteToString(resmsg);
            s = s.Trim();
            System.Console.WriteLine(" ReplyCode={0} TransID={1}  OrderNum={2} \n ResMsg={3}, ResMsgSz={4}, Transaction={5}", ScriptMessage, TransID, OrderNum, s, ressz, transactionStr);
     
        }


        /// <summary>
        /// Marshal.PtrToStringAnsi returns null for a zero pointer, so an absent field becomes null
        /// in this and the following wrappers.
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
        /// Used by QuikTerminal3.SendOrder. It returns the raw code for the caller to mask and
        /// discards the extended error and the 256-byte message buffer.
        /// </summary>
        public static Int32 send_async_transaction_test(string transactionString)
        {

            UInt32 ressz = 256;
            byte[] errormessage = new Byte[ressz];
            Int32 exterr = 0;
            return send_async_transaction(transactionString, ref exterr, errormessage, ressz);

        }
       

        #region helpers
        /// <summary>
        /// Maps a code to its name; any value outside 0–14, for example 15 or -1, gives
        /// UNKNOWN_VALUE. The names for 0 and 4 must match Trans2Quik.Result member names, because
        /// QuikTerminal3.Connect compares them as strings.
        /// </summary>
        public static string ResultToString(Int32 Result)
        {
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


                default:
                    return "UNKNOWN_VALUE";
            };
        }

        /// <summary>
        /// Decodes a zero-terminated buffer: idx starts at the array length and drops to the first
        /// zero byte, so { 0x41, 0, 0x42 } decodes only byte 0 and a buffer with no zero is decoded
        /// whole. An empty array gives an empty string, and a null array throws.
        /// </summary>
        public static string ByteToString(byte[] Str)
        {
            Int32 idx = Str.Length;
            for (int i = 0; i < Str.Length; i++)
            {
                if (Str[i] == 0)
                {
                    idx = i;
                    break;
                }

            }
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core, so the result depends on the runtime.
            return Encoding.Default.GetString(Str, 0, idx);

        }

        #endregion
    }
    #endregion
}
