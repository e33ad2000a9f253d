// Stand-in for the IB TWS API client library (IBApi): the client socket that sends requests to TWS (here the TWS stand-in).
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace IBApi
{
    public class EClientSocket
    {
        private readonly object _lock = new object();
        private TcpClient _tcp;
        private StreamWriter _writer;
        private volatile bool _connected;

        public EClientSocket(EWrapper wrapper, EReaderSignal signal)
        {
            Wrapper = wrapper;
            Signal = signal;
        }

        public EWrapper Wrapper { get; }
        public EReaderSignal Signal { get; }
        internal StreamReader Reader { get; private set; }

        public void eConnect(string host, int port, int clientId, bool extraAuth)
        {
            try
            {
                _tcp = new TcpClient(host, port);
                var stream = _tcp.GetStream();
                Reader = new StreamReader(stream, Encoding.UTF8);
                _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
                _connected = true;
                // Only one connect line with the client id is sent, and extraAuth is never read;
                // the real client first exchanges API versions with TWS and then starts the API.
                Send("connect", clientId);
            }
            catch (SocketException e)
            {
                _connected = false;
                Wrapper.error(-1, 502, "Couldn't connect to TWS: " + e.Message);
            }
        }

        public void eDisconnect()
        {
            if (!_connected)
                return;
            _connected = false;
            _tcp.Close();
            Wrapper.connectionClosed();
        }

        public bool IsConnected() => _connected;

        /// <summary>Called by the reader when TWS closes the connection.</summary>
        internal bool Closed()
        {
            var was = _connected;
            _connected = false;
            return was;
        }

        private void Send(params object[] fields)
        {
            if (!_connected)
            {
                Wrapper.error(-1, 504, "Not connected");
                return;
            }
            try
            {
                lock (_lock)
                    _writer.Write(Wire.Line(fields));
            }
            catch (IOException)
            {
                Wrapper.error(-1, 509, "Connection to TWS lost");
            }
        }

        private static string Tags(List<TagValue> tags) =>
            tags == null ? "" : string.Join(";", tags.Select(t => t.Tag + "=" + t.Value));

        public void reqMarketDataType(int marketDataType) => Send("reqMarketDataType", marketDataType);

        public void reqContractDetails(int reqId, Contract contract) => Send("reqContractDetails", reqId, contract);

        public void reqMktData(int tickerId, Contract contract, string genericTickList, bool snapshot, List<TagValue> mktDataOptions) =>
            Send("reqMktData", tickerId, contract, genericTickList, snapshot, Tags(mktDataOptions));

        /// <summary>
        /// The options list is dropped here, whereas the real client sends it to TWS.
        /// </summary>
        public void reqRealTimeBars(int tickerId, Contract contract, int barSize, string whatToShow, bool useRTH, List<TagValue> options) =>
            Send("reqRealTimeBars", tickerId, contract, barSize, whatToShow, useRTH);

        /// <summary>
        /// chartOptions is dropped here, whereas the real client sends it to TWS.
        /// </summary>
        public void reqHistoricalData(int tickerId, Contract contract, string endDateTime, string durationStr, string barSizeSetting,
            string whatToShow, int useRTH, int formatDate, List<TagValue> chartOptions) =>
            Send("reqHistoricalData", tickerId, contract, endDateTime, durationStr, barSizeSetting, whatToShow, useRTH, formatDate);

        /// <summary>
        /// Only account code and symbol are sent; the real filter also carries client id, time,
        /// security type, exchange and side.
        /// </summary>
        public void reqExecutions(int reqId, ExecutionFilter filter) =>
            Send("reqExecutions", reqId, filter?.AcctCode, filter?.Symbol);

        public void reqOpenOrders() => Send("reqOpenOrders");

        public void reqManagedAccts() => Send("reqManagedAccts");

        public void reqAutoOpenOrders(bool autoBind) => Send("reqAutoOpenOrders", autoBind);

        public void reqAccountSummary(int reqId, string group, string tags) => Send("reqAccountSummary", reqId, group, tags);

        public void reqAccountUpdates(bool subscribe, string acctCode) => Send("reqAccountUpdates", subscribe, acctCode);

        public void reqPositions() => Send("reqPositions");

        public void reqCurrentTime() => Send("reqCurrentTime");

        public void placeOrder(int id, Contract contract, Order order) => Send("placeOrder", id, contract, order);

        public void cancelOrder(int orderId) => Send("cancelOrder", orderId);
    }
}
