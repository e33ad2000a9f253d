/*
 * Runs a DDE server through the DDEML functions of user32. The constructor creates an instance, a
 * service string handle and the XlTable format id, and Register publishes the service name; from
 * then on the library calls OnDde for each transaction. OnDde accepts a connection only for a
 * topic that has a channel and maps each confirmed conversation to that channel. It copies poked
 * XlTable data into a byte array for the channel and tells the channel when the partner
 * disconnects. Add channels before Register, because a connection to a topic with no channel yet
 * is refused.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Adapter.Quik.Providers.XlDde
{
    /// <summary>
    /// DDE server (DDEML of user32.dll) under one service name: QUIK connects to a topic and pokes its table
    /// in the XlTable format; the table goes to the channel added for that topic.
    /// </summary>
    internal class XlDdeServer : IDisposable
    {
        /// <summary>
        /// Shape of the DDEML callback: transaction type, clipboard format, conversation, two
        /// string handles and the data handle, then two extra values.
        /// </summary>
        private delegate IntPtr DdeCallback(uint type, uint fmt, IntPtr conv, IntPtr hsz1, IntPtr hsz2, IntPtr data, IntPtr data1, IntPtr data2);

        [DllImport("user32.dll")]
        private static extern uint DdeInitializeW(ref uint id, DdeCallback callback, uint cmd, uint reserved);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr DdeCreateStringHandleW(uint id, string text, int codePage);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DdeQueryStringW(uint id, IntPtr hsz, StringBuilder text, uint max, int codePage);

        [DllImport("user32.dll")]
        private static extern IntPtr DdeNameService(uint id, IntPtr service, IntPtr reserved, uint cmd);

        [DllImport("user32.dll")]
        private static extern uint DdeGetData(IntPtr data, byte[] buffer, uint max, uint offset);

        [DllImport("user32.dll")]
        private static extern bool DdeDisconnect(IntPtr conv);

        [DllImport("user32.dll")]
        private static extern bool DdeUninitialize(uint id);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterClipboardFormatW(string name);

        // transaction classes under XTYP_MASK
        private const uint TypeMask = 0x00F0, Connect = 0x60, ConnectConfirm = 0x70, Poke = 0x90, Disconnected = 0xC0;
        /// <summary>
        /// Name-service commands for DdeNameService, plus the filter flags that make the library
        /// fail advise and request transactions without calling OnDde.
        /// </summary>
        private const uint DnsRegister = 1, DnsUnregister = 2, CbfFailAdvisesRequests = 0x00014000;
        private const int CpWinUnicode = 1200;
        /// <summary>
        /// DDE_FACK, the acknowledgement returned for a handled poke.
        /// </summary>
        private static readonly IntPtr DdeFack = new IntPtr(0x8000);

        /// <summary>
        /// Keys are compared ignoring case, so "Quotes" and "QUOTES" find the same channel.
        /// </summary>
        private readonly Dictionary<string, XlDdeChannel> _channels = new Dictionary<string, XlDdeChannel>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Filled on connect confirm and emptied on disconnect; locked because Disconnect also
        /// reads and clears it.
        /// </summary>
        private readonly Dictionary<IntPtr, XlDdeChannel> _conversations = new Dictionary<IntPtr, XlDdeChannel>();
        /// <summary>
        /// Holds the delegate passed to DdeInitializeW so the garbage collector cannot free it
        /// while the library still calls it.
        /// </summary>
        private readonly DdeCallback _callback;
        private readonly IntPtr _service;
        private readonly uint _format;
        /// <summary>
        /// Starts at zero, which DdeInitializeW requires to create a new instance, and then
        /// receives the id it creates.
        /// </summary>
        private uint _id;

        public XlDdeServer(string service)
        {
            _callback = OnDde;
            DdeInitializeW(ref _id, _callback, CbfFailAdvisesRequests, 0);
            _service = DdeCreateStringHandleW(_id, service, CpWinUnicode);
            // Registering the same name returns the same id each time; pokes in any other format
            // are ignored.
            _format = RegisterClipboardFormatW("XlTable");
        }

        public void AddChannel(string topic, XlDdeChannel channel)
        {
            // A second channel for the same topic replaces the first, but conversations already
            // open keep the channel they were mapped to.
            lock (_channels)
                _channels[topic] = channel;
        }

        public void Register()
        {
            // After this, connect requests for the service reach OnDde.
            DdeNameService(_id, _service, IntPtr.Zero, DnsRegister);
        }

        public void Unregister()
        {
            DdeNameService(_id, _service, IntPtr.Zero, DnsUnregister);
        }

        /// <summary>
        /// Ends every open conversation; the channels are not told, as the server itself leaves.
        /// </summary>
        public void Disconnect()
        {
            List<IntPtr> conversations;
            lock (_conversations)
            {
                // Keys are copied and the map cleared under the lock, then conversations are ended
                // outside it; a later disconnect callback for one of them finds no entry and
                // returns early.
                conversations = new List<IntPtr>(_conversations.Keys);
                _conversations.Clear();
            }
            foreach (var conv in conversations)
                DdeDisconnect(conv);
        }

        private IntPtr OnDde(uint type, uint fmt, IntPtr conv, IntPtr hsz1, IntPtr hsz2, IntPtr data, IntPtr data1, IntPtr data2)
        {
            try
            {
                XlDdeChannel channel;
                // Masking keeps only the transaction class: XTYP_POKE is 0x4090, and 0x4090 &
                // 0x00F0 gives 0x90.
                switch (type & TypeMask)
                {
                    case Connect:
                        // Returning 1 accepts the connection and 0 refuses it; here hsz1 is the
                        // topic.
                        return new IntPtr(Channel(hsz1) != null ? 1 : 0);
                    case ConnectConfirm:
                        channel = Channel(hsz1);
                        lock (_conversations)
                            _conversations[conv] = channel;
                        channel.IsConnected = true;
                        return IntPtr.Zero;
                    case Poke:
                        channel = Channel(hsz1);
                        if (channel == null || fmt != _format)
                            return IntPtr.Zero;
                        // A first call with no buffer returns the data size, which sizes the array
                        // for the second call that copies the data.
                        var bytes = new byte[DdeGetData(data, null, 0, 0)];
                        DdeGetData(data, bytes, (uint)bytes.Length, 0);
                        channel.PutDdeData(bytes, Topic(hsz1));
                        // Returning zero instead, as the early exit above does, reports the poke
                        // as not processed.
                        return DdeFack;
                    case Disconnected:
                        lock (_conversations)
                        {
                            // A conversation not in the map, such as one already ended by
                            // Disconnect, is ignored.
                            if (!_conversations.TryGetValue(conv, out channel))
                                return IntPtr.Zero;
                            _conversations.Remove(conv);
                        }
                        channel.IsConnected = false;
                        channel.Disconnected(false);
                        return IntPtr.Zero;
                }
            }
            catch (Exception)
            {
                // an exception must not go back into the library
            }
            // Reached for unhandled transaction types and after a caught exception; both are
            // answered with zero.
            return IntPtr.Zero;
        }

        private string Topic(IntPtr hsz)
        {
            var text = new StringBuilder(256);
            // A name longer than the builder's capacity comes back cut short, so it would not
            // match its channel's key.
            DdeQueryStringW(_id, hsz, text, (uint)text.Capacity, CpWinUnicode);
            return text.ToString();
        }

        private XlDdeChannel Channel(IntPtr hszTopic)
        {
            lock (_channels)
                return _channels.TryGetValue(Topic(hszTopic), out var channel) ? channel : null;
        }

        public void Dispose()
        {
            DdeUninitialize(_id);
        }
    }
}
