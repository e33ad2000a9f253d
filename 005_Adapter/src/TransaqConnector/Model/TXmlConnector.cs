/*
 * Binds ten native library files, one per class and each under its own file name, and plugs them
 * into TXmlConnectorBase, which holds the shared logic. Every class declares private static extern
 * entries for the five exported functions, forwards the base's abstract hooks to them and owns an
 * OnNewData event. The base's Createsubscribe first calls Subscribe to attach the item's handler
 * to that event, then calls Initialize and SetCallback. Native data then flows through the base's
 * OnData and TakeString into RaiseNewData, which fires the event, and Unsubscribe detaches the
 * handler before UnInitialize.
 */
using System;
using System.Runtime.InteropServices;

namespace Adapter.TransaqConnector.Model
{
    /// <summary>
    /// Коннектор 1: библиотека txmlconnector64.dll
    /// </summary>
    public class TXmlConnector : TXmlConnectorBase
    {
        /// <summary>
        /// The bare file name is resolved by the runtime's native library search at the first
        /// P/Invoke call, which is Initialize inside Createsubscribe, so a missing file surfaces
        /// there as DllNotFoundException rather than when the object is constructed. Because the
        /// entries are static, two instances of this class share one loaded module; separate
        /// sessions need different classes, each with its own file name.
        /// </summary>
        private const string DllName = "txmlconnector64.dll";

        /// <summary>
        /// Each connector class nests its own args type, so the ten OnNewData events have ten
        /// distinct EventHandler types. Since item.OnNewDataConnector is attached to all of them,
        /// it must accept a parameter type that each of these converts to, or be overloaded for
        /// each.
        /// </summary>
        public class NewDataEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the text taken by TakeString. It is null when the library passed a zero
            /// pointer, and the native buffer has already been given back through FreeMemory before
            /// any handler sees the event.
            /// </summary>
            public string data;
        }

        /// <summary>
        /// This is an instance event, unlike the static native entries; Subscribe adds and removes
        /// handlers here, and RaiseNewData fires it for whatever is attached at that moment.
        /// </summary>
        public event EventHandler<NewDataEventArgs> OnNewData;

        /// <summary>
        /// The base reads a non-zero result of Initialize or UnInitialize as text and, if any text
        /// comes back, stores it in item.Comment as an error; a zero pointer means nothing is
        /// reported.
        /// </summary>
        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        /// <summary>
        /// The delegate is marshaled to an unmanaged function pointer that stays valid only while
        /// the delegate is reachable, which is why the base keeps it in _callBack after passing it
        /// here.
        /// </summary>
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        /// <summary>
        /// The command pointer comes from the base's MarshalUTF8.StringToHGlobalUTF8 and is freed
        /// with Marshal.FreeHGlobal in a finally block after this returns; a non-zero reply pointer
        /// is handed back to the library through FreeMemory once it has been read.
        /// </summary>
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        /// <summary>
        /// By default, a bool return on a P/Invoke is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        /// <summary>
        /// The externs carry names other than the exports, mapped through EntryPoint, because a
        /// static method with the same name and parameters as these instance overrides could not be
        /// declared in the same class.
        /// </summary>
        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        /// <summary>
        /// The null-conditional call reads the event once. With no handler attached, the text is
        /// dropped after TakeString has already freed the native buffer.
        /// </summary>
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        /// <summary>
        /// The base calls this with on = true before Initialize and SetCallback, so the item's
        /// handler is in place before the first callback, and with on = false before UnInitialize.
        /// </summary>
        protected override void Subscribe(TrConItem item, bool on)
        {
            // Adding the same item twice makes its handler run twice per message. Removal matches
            // by target and method, takes out one such entry, and does nothing if none is
            // attached.
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 2: библиотека txmlconnector64_2.dll
    /// </summary>
    public class TXmlConnector2 : TXmlConnectorBase
    {
        /// <summary>
        /// Has the same layout as TXmlConnector but is bound to its own file; its NewDataEventArgs
        /// is a separate type from TXmlConnector.NewDataEventArgs, even though both hold only data.
        /// </summary>
        private const string DllName = "txmlconnector64_2.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        /// <summary>
        /// Messages from this library reach only handlers on this class's event, because its
        /// callback is registered through its own SetCb and raises its own OnNewData.
        /// </summary>
        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 3: библиотека txmlconnector64_3.dll
    /// </summary>
    public class TXmlConnector3 : TXmlConnectorBase
    {
        /// <summary>
        /// Its entries resolve to txmlconnector64_3.dll only, so calling SendCommand before
        /// Createsubscribe sends a command to a module on which Initialize has not been called.
        /// </summary>
        private const string DllName = "txmlconnector64_3.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 4: библиотека txmlconnector64_4.dll
    /// </summary>
    public class TXmlConnector4 : TXmlConnectorBase
    {
        private const string DllName = "txmlconnector64_4.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        public event EventHandler<NewDataEventArgs> OnNewData;

        /// <summary>
        /// The logLevel passed to Init is the level argument of Createsubscribe unchanged; the
        /// interface gives the range 1 to 3, and nothing here checks it.
        /// </summary>
        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 5: библиотека txmlconnector64_5.dll
    /// </summary>
    public class TXmlConnector5 : TXmlConnectorBase
    {
        private const string DllName = "txmlconnector64_5.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        /// <summary>
        /// Handlers run synchronously inside the native callback, on the thread that invokes it,
        /// before OnData returns true to the library.
        /// </summary>
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 6: библиотека txmlconnector64_6.dll
    /// </summary>
    public class TXmlConnector6 : TXmlConnectorBase
    {
        private const string DllName = "txmlconnector64_6.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        /// <summary>
        /// This must receive only pointers that this same library returned, which TakeString
        /// ensures by freeing each pointer through the instance that produced it.
        /// </summary>
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 7: библиотека txmlconnector64_7.dll
    /// </summary>
    public class TXmlConnector7 : TXmlConnectorBase
    {
        private const string DllName = "txmlconnector64_7.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        /// <summary>
        /// EventHandler&lt;T&gt; passes this connector as the sender, so a handler shared by
        /// several connectors can tell them apart by sender.
        /// </summary>
        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 8: библиотека txmlconnector64_8.dll
    /// </summary>
    public class TXmlConnector8 : TXmlConnectorBase
    {
        private const string DllName = "txmlconnector64_8.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        /// <summary>
        /// Registering again through a repeated Createsubscribe overwrites the base's _callBack
        /// field, so only the newest delegate is kept alive on the managed side.
        /// </summary>
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 9: библиотека txmlconnector64_9.dll
    /// </summary>
    public class TXmlConnector9 : TXmlConnectorBase
    {
        private const string DllName = "txmlconnector64_9.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        /// <summary>
        /// Called from the base's Unsubscribe after the item's handler has been removed, so
        /// messages arriving from then on no longer reach that item.
        /// </summary>
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }

    /// <summary>
    /// Коннектор 10: библиотека txmlconnector64_10.dll
    /// </summary>
    public class TXmlConnector10 : TXmlConnectorBase
    {
        /// <summary>
        /// This is the last of the ten file names. Adding an eleventh connector means another class
        /// with its own DllName and the same set of overrides, since the base reaches its library
        /// only through these abstract members.
        /// </summary>
        private const string DllName = "txmlconnector64_10.dll";

        public class NewDataEventArgs : EventArgs
        {
            public string data;
        }

        public event EventHandler<NewDataEventArgs> OnNewData;

        [DllImport(DllName, EntryPoint = "Initialize")] private static extern IntPtr Init(IntPtr logPath, int logLevel);
        [DllImport(DllName, EntryPoint = "UnInitialize")] private static extern IntPtr UnInit();
        [DllImport(DllName, EntryPoint = "SetCallback")] private static extern bool SetCb(CallBack callBack);
        [DllImport(DllName, EntryPoint = "SendCommand")] private static extern IntPtr Send(IntPtr command);
        [DllImport(DllName, EntryPoint = "FreeMemory")] private static extern bool Free(IntPtr data);

        protected override IntPtr Initialize(IntPtr logPath, int logLevel) => Init(logPath, logLevel);
        protected override IntPtr UnInitialize() => UnInit();
        internal override bool SetCallback(CallBack callBack) => SetCb(callBack);
        protected override IntPtr SendCommand(IntPtr command) => Send(command);
        protected override bool FreeMemory(IntPtr data) => Free(data);
        protected override void RaiseNewData(string data) => OnNewData?.Invoke(this, new NewDataEventArgs { data = data });

        protected override void Subscribe(TrConItem item, bool on)
        {
            if (on)
                OnNewData += item.OnNewDataConnector;
            else
                OnNewData -= item.OnNewDataConnector;
        }
    }
}
