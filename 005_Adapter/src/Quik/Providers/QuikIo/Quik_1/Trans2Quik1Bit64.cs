using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.Quik.Providers.QuikIo.Quik_1
{
    /// <summary>
    ///
    ///
    /// Error Handling The following error codes may be returned by the DLL-functions as int or in the error callback function,
    /// for those functions having a parameter for an optional/extended error code. Numeric value
    /// Add-on name Description
    /// #define TRANS2QUIK_SUCCESS 0 SUCCESS Successful call. No error. No result info.
    /// #define TRANS2QUIK_FAILED 1 FAILED Function call failed. There was an error or exception on DLL level in the function call. Bad alloc, access to null or unexpected error in try-catch-block are the known causes.
    /// #define TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND 2 QUIK_TERMINAL_NOT_FOUND The DLL could not connect to the QUIK Terminal. The terminal application could not be launched by the TRANS2QUIK_CONNECT function. QUIK Terminal is not started or otherwise inaccessible.
    /// #define TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED 3 DLL_VERSION_NOT_SUPPORTED The DLL version is not supported by the QUIK Terminal application. The QUIK Terminal application returned the lowest DLL version number that it can support.
    /// #define TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK 4 ALREADY_CONNECTED_TO_QUIK The DLL is already connected to the QUIK Terminal application.
    /// #define TRANS2QUIK_WRONG_SYNTAX 5 WRONG_SYNTAX The function has been called with a wrong argument value or wrong syntax for a call parameter. A typical case is passing a transaction string in wrong format to the send transaction function. For details e.g. call GetSecurityInfo with incorrect class code.
    /// #define TRANS2QUIK_QUIK_NOT_CONNECTED 6 QUIK_NOT_CONNECTED The DLL is not connected to QUIK Terminal application. Trying to call a function without having called the TRANS2QUIK_CONNECT function successfully.
    /// #define TRANS2QUIK_DLL_NOT_CONNECTED 7 DLL_NOT_CONNECTED The DLL is not connected to QUIK Terminal. Possibly the QUIK Terminal has been closed. Data transmission errors or miscommunications can also cause this error.
    /// #define TRANS2QUIK_QUIK_CONNECTED 8 QUIK_CONNECTED The DLL is now connected to the QUIK Terminal. Status notification due to operation of the TRANS2QUIK_CONNECT function.
    /// #define TRANS2QUIK_QUIK_DISCONNECTED 9 QUIK_DISCONNECTED The DLL is now disconnected from the QUIK Terminal. The TRANS2QUIK_DISCONNECT function called in the DLL. Failure of the QUIK Terminal to respond, for example due to a high work-load.
    /// #define TRANS2QUIK_DLL_CONNECTED 10 DLL_CONNECTED The Terminal is now connected to the DLL. Status notification due to operation of the TRANS2QUIK_CONNECT function.
    /// #define TRANS2QUIK_DLL_DISCONNECTED 11 DLL_DISCONNECTED The Terminal is now disconnected from the DLL. Status notification due to operation of the TRANS2QUIK_DISCONNECT function. Possibly the QUIK Terminal has been closed.
    /// #define TRANS2QUIK_MEMORY_ALLOCATION_ERROR 12 MEMORY_ALLOCATION_ERROR Failed to allocate memory.
    /// #define TRANS2QUIK_WRONG_CONNECTION_HANDLE 13 WRONG_CONNECTION_HANDLE The function has been called with wrong connection handle.
    /// #define TRANS2QUIK_WRONG_INPUT_PARAMS 14 WRONG_INPUT_PARAMS The function has been called with missing, empty or unspecified parameter or with invalid parameter array size.
    /// </summary>
    public static class Trans2Quik1Bit64
    {
        /// <summary>
        /// The native library file name the P/Invoke declarations below bind to; it must be found
        /// on the DLL search path when the first call is made.
        /// </summary>
        public const string DllName = "TRANS2QUIK_1_64.DLL";
        /// <summary>
        /// The result codes below mirror the native return values 0 to 14, and ResultToString maps
        /// the same numbers to names, so the two lists must be kept in step.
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


        ///  <summary>
        ///
        ///
        /// FUNCTION TRANS2QUIK_CONNECT
        /// PURPOSE: Load the DLL and connect to the QUIK terminal.
        /// Operation to load the DLL and establish a connection to the QUIK Terminal application. The connection to the QUIK Terminal is required for the other functions in the DLL to work, and to deliver the results of heir operation.
        /// ARGS: [] lpcstrConnectionParamsString - Command line for QUIK terminal
        /// pnExtendedErrorCode - DLL return error code
        /// lpstrErrorMessage - The location of a variable into which the quik terminal returns a verbal error message
        /// dwErrorMessageSize - Size of buffer passed to DLL
        /// RETURNS: 0						- TRANS2QUIK_SUCCESS
        ///			TRANS2QUIK_FAILED
        ///			TRANS2QUIK_QUIK_TERMINAL_NOT_FOUND
        ///			TRANS2QUIK_DLL_VERSION_NOT_SUPPORTED
        ///			TRANS2QUIK_ALREADY_CONNECTED_TO_QUIK
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_CONNECT")]
        public static extern int Connect(string lpcstrConnectionParamsString,
                                            ref int pnExtendedErrorCode,
                                            byte[] lpstrErrorMessage,
                                            uint dwErrorMessageSize);
        ///  <summary>
        ///
        /// FUNCTION TRANS2QUIK_IS_QUIK_CONNECTED
        /// PURPOSE: Check connection to the QUIK terminal
        /// Operation requesting the connection state of the QUIK Terminal application. It works like the TRANS2QUIK_IS_DLL_CONNECTED function above, but queries the current connection state of the QUIK Terminal application.
        /// ARGS: Same as the TRANS2QUIK_CONNECT function above
        /// RETURNS: 8 (TRANS2QUIK_QUIK_CONNECTED) if still connected
        ///          6 (TRANS2QUIK_QUIK_NOT_CONNECTED) if not connected
        ///---------------... other errors
        ///--------------- In QLUA, the connection check is performed automatically
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED")]
        private static extern int is_quik_connected(ref int pnExtendedErrorCode,
                                                    byte[] lpstrErrorMessage,
                                                    uint dwErrorMessageSize);
        /// <summary>
        /// Asks the native side whether the terminal is connected to the QUIK server; true only
        /// when the masked result equals TRANS2QUIK_QUIK_CONNECTED (8).
        /// </summary>
        public static bool IsQuikConnected()
        {
            // The error buffer is allocated on every call and its size is passed alongside it, so
            // the two values must stay equal or the native side may write past the array.
            byte[] message = new byte[50];
            int err_code = 0;
            uint message_size = 50;
            
            // Only the low byte of the return value is compared, so for example a raw value of
            // 0x108 is read as 8 and counts as connected.
            int rez = is_quik_connected(ref err_code, message, message_size) & 0xff;
            if (rez == TRANS2QUIK_QUIK_CONNECTED)
                return true;
            else
                return false;
        }
        ///  <summary>
        ///
        /// FUNCTION TRANS2QUIK_IS_DLL_CONNECTED:
        /// PURPOSE: Check DLL connection to the QUIK terminal
        /// This function checks the DLL connection state with the QUIK Terminal application. It is required to call the TRANS2QUIK_CONNECT function before using this function.
        /// ARGS: [out] int32_t* pnExtendedErrorCode - not used
        /// [out] char* lpstrErrorMessage - not used
        /// [in] uint32_t dwErrorMessageSize - not used
        /// RETURNS: 10 (TRANS2QUIK_DLL_CONNECTED) if still connected //---------- other error codes
        /// IMPLEMENTATION NOTE: Disconnected DLL can be caused by the QUIK ---- terminal not being responsive (stopped by overload, de-blocked etc.)
        /// You may need to restart DLL in such situaion.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_IS_DLL_CONNECTED")]
        private static extern int is_dll_connected(ref int pnExtendedErrorCode,
                                                    byte[] lpstrErrorMessage,
                                                    uint dwErrorMessageSize);
        /// <summary>
        /// Console diagnostic that prints the masked result of the DLL connection check and
        /// optionally waits for Enter before returning.
        /// </summary>
        public static void is_dll_connected_test(bool FinalPause)
        {
            byte[] message = new byte[50];
            uint message_size = 50;
            int err_code = 0;
            // The -1 start value is overwritten by the native call before it is printed.
            int rez = -1;
            rez = is_dll_connected(ref err_code, message, message_size);
            // The result is masked to its low byte both for the number shown and for the name
            // lookup, so values above 255 print under the name of their low byte.
            Console.WriteLine("test_q.is_dll_connected_test>\t{0} {1}", rez & 0xff, ResultToString(rez & 0xff));
            if (FinalPause)
                Console.ReadLine();
        }
        /// <summary>
        /// True only when the masked result is TRANS2QUIK_DLL_CONNECTED (10); every other code,
        /// including errors, reads as not connected.
        /// </summary>
        public static bool IsDLLConnected()
        {
            byte[] message = new byte[50];
            uint message_size = 50;
            int err_code = 0;
            int rez = -1;
            rez = is_dll_connected(ref err_code, message, message_size);
            if ((rez & 0xff) == TRANS2QUIK_DLL_CONNECTED)
                return true;
            else
                return false;
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_DISCONNECT()
        /// PURPOSE: Tear down connection to the QUIK term inal.
        /// The function terminates the connection between the DLL and the QUIK Terminal. The function does not
        /// stop the QUIK Terminal application, but prevents the DLL to connect or access the Terminal until the
        /// function TRANS2QUIK_CONNECT is called.
        /// </summary>
        /// <param name="pnExtendedErrorCode"></param>
        /// <param name="lpstrErrorMessage"></param>
        /// <param name="dwErrorMessageSize"></param>
        /// <returns> 0 - OK? </returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_DISCONNECT")]
        private static extern int disconnect(ref int pnExtendedErrorCode,
                                            byte[] lpstrErrorMessage,
                                            uint dwErrorMessageSize);
        /// <summary>
        /// Calls the native disconnect and returns the name of its masked result; the extended
        /// error code and the message buffer are filled but never read.
        /// </summary>
        public static string DisconnectResult()
        {
            byte[] message = new byte[50];
            uint message_size = 50;
            int err_code = 0;
            return ResultToString(disconnect(ref err_code, message, message_size) & 0xff);
        }

        /// <summary>
        /// FUNCTION TRANS2QUIK_SEND_SYNC_TRANSACTION
        /// Operation allowing insertion of new transaction requests, and returning a result notification with the result of the transaction in a synchronous mode - the return values from the TRANS2QUIK_SEND_SYNC_TRANSACTION function will be available as soon as possible before the function returns, i.e. the user does not need to wait for the callback function handling the reply message from the QUIK Terminal and to correlate transaction IDs.
        /// Note: In synchronous mode a transaction reply callback is also issued by the QUIK Terminal.
        /// </summary>
        /// <param name="lpstrTrans2QuikTransactionString">Caller provided transaction string</param>
        /// <param name="pnReplyCode"></param>
        /// <param name="pdwTransId">transaction id optionally provided by the caller if the transaction is successfully queued this id is reserved in the QUIK client for the completion of the synchronous transaction and cannot be reused with an asynchronous transaction request</param>
        /// <param name="pnOrderNum"> QUIK order number corresponding to the completed and fulfilled transaction</param>
        /// <param name="lpstrResultMessage"> Caller provided buffer where a meesage is left to the calle with descriptive result of the transaction (e.g. is filled with the same content as the QUIK Terminal log)</param>
        /// <param name="dwResultMessageSize">size of the callee provided buffer size</param>
        /// <param name="pnExtendedErrorCode">Location of a location in callee provided memory where an error code is left</param>
        /// <param name="lpstrErrorMessage">Caller provided buffer where a message is left to the callee with a descriptive error message relevant mostly for logging</param>
        /// <param name="dwErrorMessageSize">size of the caller provided buffer</param>
        /// <returns>0 if the transaction has been successfully queued</returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SEND_SYNC_TRANSACTION")]
        private static extern int send_sync_transaction(string lpstTransactionString,
                                                        ref int pnReplyCode,
                                                        ref int pdwTransId,
                                                        ref ulong pnOrderNum,
                                                        byte[] lpstrResultMessage,
                                                        uint dwResultMessageSize,
                                                        ref int pnExtendedErrorCode,
                                                        byte[] lpstrErrorMessage,
                                                        uint dwErrorMessageSize);
        /// <summary>
        /// Sends a transaction in synchronous mode and writes the result, the reply code, the transaction id and the order number to the console.
        /// Note: you need to be aware of sleep mode on the computer hosting terminal, it really gets on the way this returns invalid.
        /// </summary>
        public static void send_sync_transaction_test(string transactionStr, ref ulong OrderNum , ref int TransID)
        {
            // Console diagnostic for a synchronous send; TransID and OrderNum are passed by ref so
            // the native side can write the transaction id and order number back to the caller.
            Console.Write("\ntest_q.send_sync_transaction_test>\n");
            byte[] message = new byte[50];
            byte[] result = new byte[50];
            // -100 lies outside the known code range, so a printed value derived from it shows the
            // native side did not write the extended error code.
            int pnExtendedErrorCode = -100;
            int rez = -1;
            int reply_code = 0;
            // Both sizes must match the 50 byte arrays above; a longer native message is cut to
            // fit the buffer.
            uint result_message_size = 50, message_size = 50;
            // Blocks until the native side returns the synchronous reply, so calling this on a UI
            // thread freezes it for the length of the round trip.
            rez = send_sync_transaction(transactionStr, ref reply_code, ref TransID, ref OrderNum, result, result_message_size, ref pnExtendedErrorCode, message, message_size);
            Console.WriteLine("{0} {1}", rez & 0xff, ResultToString(rez & 0xff));

            // The printed buffer size is the constant passed in, not the length of the message
            // actually written.
            Console.WriteLine(" ExtEC={0}, EMsg={1}, EMsgSz={2}", (pnExtendedErrorCode & 0xff).ToString(), ByteToString(message), message_size);
            string result2 = ByteToString(result);
            // Trim removes the padding around the text that ByteToString cut at the first zero
            // byte.
            result2 = result2.Trim();

            Console.WriteLine(" ReplyCode={0} TransID={1}  OrderNum={2} \n ResMsg={3}, ResMsgSz={4}, Transaction={5}", reply_code, TransID, OrderNum, result2, result_message_size, transactionStr);
        }
        /// <summary>
        ///
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE
        /// PURPOSE: Get trade class code by TransactionTradeDescriptor
        ///
        /// This function provides pointer to string of trade class code, which is returned by TRANS2QUIK_TRANSACTION_REPLY callback.
        /// TRANS2QUIK_TRANSACTION_REPLY callbacks (synchronous and asynchronous) may be arbitary thread managed, because QUIK API is multithreading. Pointer to string is NOT thread safe.
        /// For safety use ::strdup(result_pointer) and ::free(result_pointer) to copy string result.
        /// ARGS:
        /// RETURNS: const char*
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE")]
        public static extern System.IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Copies the native class code string into a managed string right away; the returned
        /// pointer belongs to the native side and is valid only during the reply callback.
        /// </summary>
        public static string TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE(IntPtr tradeDescriptor)
        {
            // A zero pointer makes Marshal.PtrToStringAnsi return null, so callers must handle a
            // null class code.
            var x = TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(x);
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE
        /// PURPOSE: Get security code by TransactionTradeDescriptor
        /// This function provides pointer to string of security code, which is returned by TRANS2QUIK_TRANSACTION_REPLY callback.
        /// TRANS2QUIK_TRANSACTION_REPLY callbacks (synchronous and asynchronous) may be arbitary thread managed, because QUIK API is multithreading. Pointer to string is NOT thread safe.
        /// For safety use ::strdup(result_pointer) and ::free(result_pointer) to copy string result.
        /// ARGS:
        /// RETURNS: const char*
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE")]
        public static extern System.IntPtr TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Same copy pattern as the class code: the native security code string is read into a
        /// managed string before the callback returns.
        /// </summary>
        public static string TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE(IntPtr tradeDescriptor)
        {
            var x = TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(x);
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_PRICE
        /// PURPOSE: Get price of trade by TransactionTradeDescriptor
        /// This function provides price of current and self transaction.
        /// ARGS: LPARAM lParam  transaction trade descriptor
        /// RETURNS: double
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_PRICE")]
        public static extern double TRANS2QUIK_TRANSACTION_REPLY_PRICE(IntPtr tradeDescriptor);
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_QUANTITY
        /// PURPOSE: Get filling volume of transaction by TransactionTradeDescriptor
        /// This function provides filling volume of current and self transaction, which is done by QUIK server partially or completely. 
        /// If nonzero quantity of transaction is filled (at least partially)_then correspond trade is appeared in trade table of a QUIK terminal.
        /// ARGS: LPARAM lParam  transaction trade descriptor
        /// RETURNS: long
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_QUANTITY")]
        public static extern Int64 TRANS2QUIK_TRANSACTION_REPLY_QUANTITY(IntPtr tradeDescriptor);
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_BALANCE
        /// PURPOSE: Get quantity balance of transaction, which has to be filled by TransactionTradeDescriptor 
        /// This function provides quantity of transaction, which is left to be filled by the QUIK server (is not filled yet) in QUIK trading database.
        /// ARGS: LPARAM lParam  transaction trade descriptor
        /// RETURNS: long
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BALANCE")]
        public static extern Int64 TRANS2QUIK_TRANSACTION_REPLY_BALANCE(IntPtr tradeDescriptor);
        /// <summary>
        /// TRANS2QUIK_TRANSACTION_REPLY_FIRMID
        /// PURPOSE: Get a firm identifiser of a trade by TransactionTradeDescriptor
        /// This function provides maximum 12-symbol string identifying the company, which has created the order, corresponding to a given trade.
        /// ARGS: LPARAM lParam  transaction trade descriptor
        /// RETURNS: const char *
        /// </summary>
         [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_FIRMID")]
        public static extern System.IntPtr TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Copies the native firm id, at most 12 characters, into a managed string; a zero pointer
        /// gives null.
        /// </summary>
        public static string TRANS2QUIK_TRANSACTION_REPLY_FIRMID(IntPtr tradeDescriptor)
        {
            var x = TRANS2QUIK_TRANSACTION_REPLY_FIRMID_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(x);
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT
        /// PURPOSE: Get the account of a transaction by the TransactionTradeDescriptor
        /// This function provides string with maximum 12-symbols length of account of a transaction, which is defined by lParam
        /// ARGS:	LPARAM lParam - transaction trade descriptor
        /// RETURNS: const char *
        /// </summary>
        /// <param name="tradeDescriptor"></param>
        /// <returns></returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT")]
        public static extern System.IntPtr TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Copies the native account string, at most 12 characters, into a managed string while the
        /// descriptor is still valid.
        /// </summary>
        public static string TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT(IntPtr tradeDescriptor)
        {
            var x = TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(x);
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE
        /// PURPOSE: Get the client key for a trade by the TransactionTradeDescriptor
        /// This function provides maximum 12-symbol string identifying the client on behalf of which the transaction is concluded.
        /// ARGS: LPARAM lParam - transaction trade descriptor
        /// RETURNS: const char *
        /// </summary>
        /// <param name="tradeDescriptor"></param>
        /// <returns></returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE")]
        public static extern System.IntPtr TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Copies the native client code, at most 12 characters; like the other getters it must be
        /// called inside the reply callback that supplied the descriptor.
        /// </summary>
        public static string TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE(IntPtr tradeDescriptor)
        {
            var x = TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(x);
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_BROKERREF
        /// PURPOSE: Get the comment for a trade by the TransactionTradeDescriptor
        /// This function provides maximum 20-symbol string comment of a trade, which is defined by lParam.
        /// The string is known as BROKERREF
        /// ARGS: LPARAM lParam - transaction trade descriptor
        /// RETURNS: const char *
        /// </summary>
        /// <param name="tradeDescriptor"></param>
        /// <returns></returns> 
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_BROKERREF")]
        public static extern System.IntPtr TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Copies the native broker reference comment, at most 20 characters, into a managed
        /// string.
        /// </summary>
        public static string TRANS2QUIK_TRANSACTION_REPLY_BROKERREF(IntPtr tradeDescriptor)
        {
            var x = TRANS2QUIK_TRANSACTION_REPLY_BROKERREF_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(x);
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE
        /// PURPOSE: Get trade number by TransactionTradeDescriptor
        /// This function provides maximum 12-symbol string of trade number, defined by lParam.
        /// ARGS:
        /// RETURNS: const char *
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE")]
        public static extern System.IntPtr TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(IntPtr tradeDescriptor);
        /// <summary>
        /// Copies the native exchange code string into a managed string; a zero pointer gives null.
        /// </summary>
        public static string TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE(IntPtr tradeDescriptor)
        {
            var x = TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE_IMPL(tradeDescriptor);
            return Marshal.PtrToStringAnsi(x);
        }
        /// <summary>
        /// FUNCTION TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK
        /// PURPOSE: Operation setting for the status callback function for establishing and terminating connection between the DLL and the QUIK Terminal. 
        /// This is an optional call.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK")]
        private static extern int set_connection_status_callback_impl([MarshalAs(UnmanagedType.FunctionPtr)] connection_status_callback pfConnectionStatusCallback,
                                                         ref int pnExtendedErrorCode,
                                                         byte[] lpstrErrorMessage,
                                                         uint dwErrorMessageSize);
        public static int set_connection_status_callback(connection_status_callback pfConnectionStatusCallback,
                                                         uint pnExtendedErrorCode,
                                                         byte[] lpstrErrorMessage,
                                                         uint dwErrorMessageSize)
        {
            int extended_error_code = (int)pnExtendedErrorCode;
            return set_connection_status_callback_impl(pfConnectionStatusCallback, ref extended_error_code, lpstrErrorMessage, dwErrorMessageSize);
        }
        /// <summary>
        /// Native signature for connection events; nConnectionEvent carries one of the result codes
        /// above, such as 8, 9, 10 or 11.
        /// </summary>
        public delegate void connection_status_callback(int nConnectionEvent, uint nExtendedErrorCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] byte[] lpstrInfoMessage);
        ///  <summary>
        ///
        ///
        /// FUNCTION TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK
        /// PURPOSE: Set callback function for asynchornous transaction reply.
        /// Operation setting for the callback function for receiving notifications following insertion of new transaction requests, and returning a result notification on the result of the transaction. The parameters are similar to the SEND function. IMPLEMENTATION NOTE: Callback notification cannot be enabled for transactions which are defined as synchronous. For asynchronous transaction, however, you can return notification both synchronously (together with the notice in the function return parameter) and asynchronously by specifying the transaction ID in a notification callback issued by the QUIK Terminal.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK")]
        public static extern int set_transaction_reply_callback([MarshalAs(UnmanagedType.FunctionPtr)] transaction_reply_callback pfTransactionReplyCallback,
                                                                ref int pnExtendedErrorCode,
                                                                byte[] lpstrErrorMessage,
                                                                uint dwErrorMessageSize);
        /// <summary>
        /// typedef void (TRANS2QUIK_API *TRANSACTION_REPLY_CALLBACK) (int32_t nTransactionResult,
        ///                                int32_t nTransactionExtendedErrorCode,
        ///                                int32_t nTransactionReplyCode,
        ///                                uint32_t dwTransId,
        ///                                uint64_t dOrderNum,
        ///                                const char* TransactionReplyMessage,
        ///                                PTRANS2QUIK_TRANSACTION_REPLY_DESCRIPTOR pTransReplyDescriptor);
        /// </summary>
        /// <param name="nTransactionResult"></param>
        /// <param name="nTransactionExtendedErrorCode"></param>
        /// <param name="nTransactionReplyCode"></param>
        /// <param name="dwTransId"></param>
        /// <param name="dOrderNum"></param>
        /// <param name="TransactionReplyMessage"></param>
        /// <param name="pTransReplyDescriptor"></param>
        public delegate void transaction_reply_callback(int nTransactionResult, int nTransactionExtendedErrorCode, int nTransactionReplyCode, uint dwTransId, ulong dOrderNum, [MarshalAs(UnmanagedType.LPStr)] String TransactionReplyMessage, IntPtr pTransReplyDescriptor);
        /// <summary>
        ///
        /// FUNCTION TRANS2QUIK_SEND_ASYNC_TRANSACTION
        /// PURPOSE: Insert a new transaction request while not waiting for the result in a synchronous mode 
        /// Operation allowing insertion of new transaction requests, but does not require to be waiting for the result notification in a synchronous mode. The status of the transaction can be obtained by handling the notifications as they are received in a transaction result notification callback function.
        /// </summary>
        /// <param name="transactionString">transaction string</param>
        /// <param name="pnExtendedErrorCode">error code</param>
        /// <param name="lpstrErrorMessage">error message</param>
        /// <param name="dwErrorMessageSize">size of the caller provided buffer</param>
        /// <returns>0 if the transaction has been successfully queued</returns>
        [DllImport(DllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION")]
        public static extern int send_async_transaction([MarshalAs(UnmanagedType.LPStr)] string transactionString
                                                        , ref int nExtendedErrorCode
                                                        , byte[] lpstrErrorMessage
                                                        , uint dwErrorMessageSize
                                                        );
        /// <summary>
        /// Sends a transaction in asynchronous mode and returns the result code of the call.
        /// </summary>
        /// <returns></returns>
        static public int send_async_transaction_test(string transactionString)
        { 
            // This path uses a 256 byte error buffer, unlike the 50 byte buffers elsewhere, and
            // the size passed must match the array.
            uint size = 256;
            byte[] message = new byte[size];
            int extended_error_code = 0;
            // Only the native return code is handed back; the extended error code and the message
            // are discarded, so callers see just whether the request was queued.
            return send_async_transaction(transactionString, ref extended_error_code, message, size);
        }


        /// <summary>
        /// Maps a result code from 0 to 14 to its name; any other number, including unmasked values
        /// above 255, gives "UNKNOWN_VALUE".
        /// </summary>
        public static string ResultToString(int Result)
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
                default: return "UNKNOWN_VALUE";
            }
        }

        /// <summary>
        /// Decodes a zero-terminated byte buffer with the system default encoding, up to the first
        /// zero byte.
        /// </summary>
        public static string ByteToString(byte[] Str)
        {
            // Stays 0 when no zero byte is found, so a buffer with no terminator decodes to an
            // empty string rather than its full contents.
            int i = 0;
            for (int k = 0; k < Str.Length; k++)
                if (Str[k] == 0) { i = k; break; }

            return Encoding.Default.GetString(Str, 0, i);
        }

    }
}
