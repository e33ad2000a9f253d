/*
 * Declares the 32-bit TRANS2QUIK binding ten times, once per slot, each class importing the same
 * entry points from a differently named library file. Trans2QuikBase supplies the shared Result
 * codes and both callback signatures; each slot class derives from it only to use those nested
 * types unqualified and has only static members. Callback registration goes through the public
 * SET_ wrappers, which put the delegate into a static field of that slot before native code
 * receives it, keeping it reachable by the garbage collector. Results come back as Result values
 * without masking, and error text is written into a caller-supplied StringBuilder.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Quik.Providers.QuikIo
{
    /// <summary>
    /// 32-bit TRANS2QUIK interface shared by the slot wrappers: result codes and the two callbacks.
    /// </summary>
    public abstract class Trans2QuikBase
    {
        /// <summary>
        /// The marshaler casts the native int straight to this enum, so a code outside 0–11 arrives
        /// as an unnamed Result value, not an error; 0 and 6–11 match the constants of the 64-bit
        /// wrappers.
        /// </summary>
        public enum Result
        {
            SUCCESS = 0,
            FAILED = 1,
            QUIK_TERMINAL_NOT_FOUND = 2,
            DLL_VERSION_NOT_SUPPORTED = 3,
            ALREADY_CONNECTED_TO_QUIK = 4,
            WRONG_SYNTAX = 5,
            QUIK_NOT_CONNECTED = 6,
            DLL_NOT_CONNECTED = 7,
            QUIK_CONNECTED = 8,
            QUIK_DISCONNECTED = 9,
            DLL_CONNECTED = 10,
            DLL_DISCONNECTED = 11
        }

        /// <summary>
        /// Ansi lets the native info text arrive as a managed string, and the event is typed as
        /// Result so handlers compare it with members such as QUIK_CONNECTED.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void CONNECTION_STATUS_CALLBACK(Result connectionEvent, int extendedErrorCode, string infoMessage);

        /// <summary>
        /// This 32-bit reply signature carries the order number as a double and has no descriptor
        /// pointer, so it cannot be swapped with the 64-bit wrappers' reply delegate.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void TRANSACTION_REPLY_CALLBACK(Result transactionResult, int extendedErrorCode, int replyCode, int transId, double orderNum, string replyMessage);
    }
}

namespace Quik.Providers.QuikIo.Quik_0
{
    /// <summary>
    /// Slot 0: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// A differently named file loads as its own module with its own native state, so giving
        /// two slots the same name would make them share one connection.
        /// </summary>
        private const string DllName = "TRANS2QUIK_0.DLL";
        /// <summary>
        /// Static because native code keeps using the callback after the registering call returns;
        /// this reference keeps the delegate from being collected while the library holds only a
        /// raw function pointer.
        /// </summary>
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        /// <summary>
        /// The caller sizes the StringBuilder; errorMessageSize should not exceed its capacity,
        /// because the library is told it may write that many characters.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// The assignment inside the argument stores the delegate first and then passes that same
        /// instance, so the field already holds it when native code gets the pointer.
        /// </summary>
        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_1
{
    /// <summary>
    /// Slot 1: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// Apart from the namespace, only this name differs between the ten slot classes, so a
        /// change to one slot's imports needs the same change in all of them.
        /// </summary>
        private const string DllName = "TRANS2QUIK_1.DLL";
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        /// <summary>
        /// Each slot class has its own pair of static fields, so registrations on different slots
        /// never overwrite each other.
        /// </summary>
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        /// <summary>
        /// extendedErrorCode is an out parameter, so the compiler treats it as assigned after any
        /// result; its value is whatever the library wrote.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Calling this again replaces the stored delegate and leaves the earlier one collectable;
        /// the field is overwritten even when the library returns a failure code, so it reflects
        /// the last attempt.
        /// </summary>
        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_2
{
    /// <summary>
    /// Slot 2: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        private const string DllName = "TRANS2QUIK_2.DLL";
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        /// <summary>
        /// All strings here use the ANSI code page, so characters it cannot represent are altered
        /// before they reach the library.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// DISCONNECT does not touch the static callback fields, so the delegates registered for
        /// this slot stay referenced afterwards.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// The Result comes back unmasked, unlike in the 64-bit wrappers; those treat 8,
        /// Result.QUIK_CONNECTED, as the connected answer of this entry point.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Private, so code outside the class can register a status callback only through the
        /// wrapper that also stores it.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// The delegate is stored before the library's Result is known, so the field alone does not
        /// show whether registration succeeded.
        /// </summary>
        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_3
{
    /// <summary>
    /// Slot 3: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// Every slot class is named Trans2Quik, so callers choose slot 3 only by namespace or
        /// alias.
        /// </summary>
        private const string DllName = "TRANS2QUIK_3.DLL";
        /// <summary>
        /// One static field per slot means every user of slot 3 in the process shares this
        /// registration; a later registration from anywhere replaces it.
        /// </summary>
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        /// <summary>
        /// Keep the StringBuilder capacity at least errorMessageSize, since the library may write
        /// that many characters into it.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// A native code outside 0–11 shows up as an unnamed Result that matches no case of a
        /// switch over the enum.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Passing the assignment as the argument keeps the store and the native registration in
        /// one expression, with the store first.
        /// </summary>
        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_4
{
    /// <summary>
    /// Slot 4: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// Slot 4 shares its index with Trans2Quik4Bit64, but this class lives in another
        /// namespace, imports the 32-bit file and uses the 32-bit callback types, so the two do not
        /// mix.
        /// </summary>
        private const string DllName = "TRANS2QUIK_4.DLL";
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        /// <summary>
        /// Holds the reply delegate so the garbage collector cannot reclaim it while the library
        /// may still call it for slot 4.
        /// </summary>
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Disconnecting leaves _statusCallback and _replyCallback set; only a new SET_ call
        /// replaces them.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// The reply callback passes the order number as a double, so integer order numbers above
        /// 2^53 cannot all be represented exactly.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        /// <summary>
        /// Stores, then registers; whatever Result the library returns, the stored delegate stays
        /// in place.
        /// </summary>
        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_5
{
    /// <summary>
    /// Slot 5: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// The runtime resolves this name when a slot 5 import is first called, so a missing or
        /// renamed file fails at that call, not at startup.
        /// </summary>
        private const string DllName = "TRANS2QUIK_5.DLL";
        /// <summary>
        /// Without this field the only reference to the callback would be the argument of the
        /// registering call, and the garbage collector could reclaim it once that call returns.
        /// </summary>
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        /// <summary>
        /// The native result is cast straight to Result; check it against SUCCESS before relying on
        /// the connection.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Unlike the 64-bit IsQuikConnected, this returns the whole Result, so callers see
        /// QUIK_NOT_CONNECTED or failure codes instead of a bool.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// A new status callback replaces the old one both in the field and in the library in a
        /// single call.
        /// </summary>
        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_6
{
    /// <summary>
    /// Slot 6: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// Slot 6 loads its own module, so connecting slot 6 does not change whether any other slot
        /// is connected.
        /// </summary>
        private const string DllName = "TRANS2QUIK_6.DLL";
        /// <summary>
        /// Written only by SET_CONNECTION_STATUS_CALLBACK; holding the reference is what keeps the
        /// delegate alive for native calls.
        /// </summary>
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Takes no connection string; the error code and text use the same out-and-StringBuilder
        /// pattern as CONNECT.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// The Result tells only how the library answered this call, and any error text lands in
        /// errorMessage.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Private import; SET_TRANSACTIONS_REPLY_CALLBACK below is the only way to reach it, and
        /// it stores the delegate first.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        /// <summary>
        /// A null callback would be stored as null and passed as a null pointer.
        /// </summary>
        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_7
{
    /// <summary>
    /// Slot 7: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// If this file is not where the Windows loader searches, the first call into this class
        /// throws DllNotFoundException.
        /// </summary>
        private const string DllName = "TRANS2QUIK_7.DLL";
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        /// <summary>
        /// Registering a reply callback on slot 7 leaves slot 7's status field and every other
        /// slot's fields untouched.
        /// </summary>
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        /// <summary>
        /// CharSet.Ansi applies to both the path argument and the StringBuilder, so the error text
        /// is read back from a single-byte buffer.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// Returns a Result rather than a bool; the 64-bit wrappers treat 8 from this entry point,
        /// Result.QUIK_CONNECTED, as connected.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// The delegate must match the StdCall, Ansi signature of CONNECTION_STATUS_CALLBACK; the
        /// field keeps that exact instance alive for the library.
        /// </summary>
        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        /// <summary>
        /// Both setters share the out code and StringBuilder parameters with the imports, so they
        /// report errors the same way.
        /// </summary>
        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_8
{
    /// <summary>
    /// Slot 8: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// Slot 8 depends only on TRANS2QUIK_8.DLL; each class binds only its own file.
        /// </summary>
        private const string DllName = "TRANS2QUIK_8.DLL";
        /// <summary>
        /// Once set, it stays until replaced, because nothing in this class clears it.
        /// </summary>
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// DISCONNECT's result is returned as is, whereas the 64-bit wrappers mask it to the low
        /// byte and format it as text.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// ANSI marshaling converts the transaction string to the system code page before the call,
        /// and the Result is not masked.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// This reply delegate type has six parameters and a double order number, so a delegate
        /// built for the 64-bit signature will not convert to it.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        /// <summary>
        /// The field is assigned inside the argument expression, so the store happens before the
        /// native registration runs.
        /// </summary>
        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}

namespace Quik.Providers.QuikIo.Quik_9
{
    /// <summary>
    /// Slot 9: its own copy of the 32-bit library, so every terminal keeps its own connection.
    /// The registered callbacks are kept here while the library holds them.
    /// </summary>
    public sealed class Trans2Quik : Trans2QuikBase
    {
        /// <summary>
        /// Slot 9 is the last class here; all ten slots differ only in namespace and this constant.
        /// </summary>
        private const string DllName = "TRANS2QUIK_9.DLL";
        /// <summary>
        /// Holds slot 9's status delegate so native code can still call it after
        /// SET_CONNECTION_STATUS_CALLBACK returns.
        /// </summary>
        private static CONNECTION_STATUS_CALLBACK _statusCallback;
        private static TRANSACTION_REPLY_CALLBACK _replyCallback;

        /// <summary>
        /// Every import is StdCall with ANSI strings, matching the base delegates, so arguments and
        /// callbacks use one calling convention.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_CONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result CONNECT(string path, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_DISCONNECT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result DISCONNECT(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// By the rule of the 64-bit helpers, any value other than QUIK_CONNECTED, failure codes
        /// included, means the terminal is not connected.
        /// </summary>
        [DllImport(DllName, EntryPoint = "TRANS2QUIK_IS_QUIK_CONNECTED", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result IS_QUIK_CONNECTED(out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SEND_ASYNC_TRANSACTION", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern Result SEND_ASYNC_TRANSACTION(string transaction, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetConnectionStatusCallback(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        [DllImport(DllName, EntryPoint = "TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern Result SetTransactionsReplyCallback(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize);

        /// <summary>
        /// A registration on slot 9 never affects the callback fields of slots 0–8.
        /// </summary>
        public static Result SET_CONNECTION_STATUS_CALLBACK(CONNECTION_STATUS_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetConnectionStatusCallback(_statusCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);

        /// <summary>
        /// Like every setter here, it returns the library's Result without masking and keeps the
        /// delegate in _replyCallback.
        /// </summary>
        public static Result SET_TRANSACTIONS_REPLY_CALLBACK(TRANSACTION_REPLY_CALLBACK callback, out int extendedErrorCode, StringBuilder errorMessage, int errorMessageSize) =>
            SetTransactionsReplyCallback(_replyCallback = callback, out extendedErrorCode, errorMessage, errorMessageSize);
    }
}
