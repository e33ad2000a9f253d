/*
 * Binds the TRANS2QUIK entry points of one 64-bit library file through P/Invoke and adds thin
 * helpers that allocate their own scratch error buffers and drop the extended error code. Connect
 * and set_transaction_reply_callback are called directly with caller-supplied buffers, while the
 * status checks, disconnect and transaction send go through the helpers. Result and byte-buffer
 * formatting is passed on to the slot 1 wrapper, so every slot that delegates there formats alike.
 */
using System;
using System.Runtime.InteropServices;

namespace Adapter.Quik.Providers.QuikIo.Quik_0
{
    /// <summary>
    /// Wrapper for the 64-bit TRANS2QUIK library of slot 0, with the surface of the other slots' wrappers.
    /// </summary>
    public static class Trans2Quik0Bit64
    {
        /// <summary>
        /// Each slot names a different file, so the runtime loads a separate module and this slot's
        /// connection state stays apart from the others'.
        /// </summary>
        public const string DllName = "TRANS2QUIK_0_64.DLL";

        /// <summary>
        /// Compared against a result masked to its low byte; 8 and 10 are the values the two
        /// connection checks below accept.
        /// </summary>
        public const int TRANS2QUIK_SUCCESS = 0;
        public const int TRANS2QUIK_QUIK_NOT_CONNECTED = 6;
        public const int TRANS2QUIK_DLL_NOT_CONNECTED = 7;
        public const int TRANS2QUIK_QUIK_CONNECTED = 8;
        public const int TRANS2QUIK_QUIK_DISCONNECTED = 9;
        public const int TRANS2QUIK_DLL_CONNECTED = 10;
        public const int TRANS2QUIK_DLL_DISCONNECTED = 11;

        /// <summary>
        /// The info message arrives as a fixed 256-byte array, not a string; this class does not
        /// store the delegate, so the caller must keep it referenced while the library can call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void connection_status_callback(int nConnectionEvent, uint nExtendedErrorCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] lpstrInfoMessage);

        /// <summary>
        /// The order number comes as an unsigned 64-bit value and the reply text as ANSI; the
        /// descriptor pointer is passed through untouched.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void transaction_reply_callback(int nTransactionResult, int nTransactionExtendedErrorCode, int nTransactionReplyCode, uint dwTransId, ulong dOrderNum, [MarshalAs(UnmanagedType.LPStr)] string TransactionReplyMessage, IntPtr pTransReplyDescriptor);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_CONNECT")]
        public static extern int Connect([MarshalAs(UnmanagedType.LPStr)] string lpcstrConnectionParamsString, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED")]
        private static extern int is_quik_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED")]
        private static extern int is_dll_connected(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_DISCONNECT")]
        private static extern int disconnect(ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK")]
        private static extern int set_connection_status_callback_impl(connection_status_callback pfConnectionStatusCallback, ref uint pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        /// <summary>
        /// The error code is taken by value and a copy is passed by ref, so whatever the library
        /// writes there never reaches the caller; only the return code does.
        /// </summary>
        public static int set_connection_status_callback(connection_status_callback pfConnectionStatusCallback, uint pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize)
        {
            return set_connection_status_callback_impl(pfConnectionStatusCallback, ref pnExtendedErrorCode, lpstrErrorMessage, dwErrorMessageSize);
        }

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK")]
        public static extern int set_transaction_reply_callback(transaction_reply_callback pfTransactionReplyCallback, ref int pnExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION")]
        private static extern int send_async_transaction([MarshalAs(UnmanagedType.LPStr)] string transactionString, ref int nExtendedErrorCode, byte[] lpstrErrorMessage, uint dwErrorMessageSize);

        public static bool IsQuikConnected()
        {
            int errCode = 0;
            // Only the low byte is compared: a raw result of 0x108 masks to 8 and counts as
            // connected, while any other byte, failures included, gives false.
            return (is_quik_connected(ref errCode, new byte[50], 50) & 0xff) == TRANS2QUIK_QUIK_CONNECTED;
        }

        public static bool IsDLLConnected()
        {
            int errCode = 0;
            return (is_dll_connected(ref errCode, new byte[50], 50) & 0xff) == TRANS2QUIK_DLL_CONNECTED;
        }

        public static string DisconnectResult()
        {
            int errCode = 0;
            // The disconnect result is masked to its low byte before formatting, and the 50-byte
            // error text is thrown away.
            return ResultToString(disconnect(ref errCode, new byte[50], 50) & 0xff);
        }

        public static int send_async_transaction_test(string transactionString)
        {
            int errCode = 0;
            // Returns the raw result unmasked, unlike the helpers above, and drops the 256-byte
            // error text, so a failure shows only as a code other than 0.
            return send_async_transaction(transactionString, ref errCode, new byte[256], 256);
        }

        public static string ResultToString(int result) => Quik_1.Trans2Quik1Bit64.ResultToString(result);

        public static string ByteToString(byte[] str) => Quik_1.Trans2Quik1Bit64.ByteToString(str);
    }
}
