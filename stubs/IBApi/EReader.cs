// Stand-in for the IB TWS API client library (IBApi): reads TWS messages on a thread and hands them to the EWrapper in processMsgs.
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace IBApi
{
    public interface EReaderSignal
    {
        void issueSignal();
        void waitForSignal();
    }

    public class EReaderMonitorSignal : EReaderSignal
    {
        private readonly object _cs = new object();
        private bool _open;

        public void issueSignal()
        {
            lock (_cs)
            {
                _open = true;
                Monitor.PulseAll(_cs);
            }
        }

        public void waitForSignal()
        {
            lock (_cs)
            {
                while (!_open)
                    Monitor.Wait(_cs);
                _open = false;
            }
        }
    }

    public class EReader
    {
        private const string ClosedMessage = "connectionClosed";
        private readonly EClientSocket _socket;
        private readonly EReaderSignal _signal;
        private readonly ConcurrentQueue<string> _queue = new ConcurrentQueue<string>();

        public EReader(EClientSocket clientSocket, EReaderSignal signal)
        {
            _socket = clientSocket;
            _signal = signal;
        }

        public void Start()
        {
            if (!_socket.IsConnected())
                return;
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = _socket.Reader.ReadLine()) != null)
                    {
                        _queue.Enqueue(line);
                        _signal.issueSignal();
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                if (_socket.Closed())
                    _queue.Enqueue(ClosedMessage);
                _signal.issueSignal();
            }) { IsBackground = true }.Start();
        }

        public void processMsgs()
        {
            while (_queue.TryDequeue(out var line))
                Dispatch(new Wire(line), _socket.Wrapper);
        }

        /// <summary>
        /// Messages here are text lines whose first field names the callback; the real reader
        /// decodes length-prefixed messages with numeric ids through its decoder.
        /// </summary>
        private static void Dispatch(Wire m, EWrapper w)
        {
            switch (m.Name)
            {
                case ClosedMessage: w.connectionClosed(); break;
                case "error": w.error(m.Int(), m.Int(), m.Str()); break;
                case "nextValidId": w.nextValidId(m.Int()); break;
                case "managedAccounts": w.managedAccounts(m.Str()); break;
                case "currentTime": w.currentTime(m.Long()); break;
                case "contractDetails":
                    // Only Contract, LongName and MinTick are filled, so every other field that
                    // the real reader decodes into ContractDetails stays at its default.
                    w.contractDetails(m.Int(), new ContractDetails { Contract = m.Contract(), LongName = m.Str(), MinTick = m.Dbl() });
                    break;
                case "contractDetailsEnd": w.contractDetailsEnd(m.Int()); break;
                case "tickPrice": w.tickPrice(m.Int(), m.Int(), m.Dbl()); break;
                case "tickSize": w.tickSize(m.Int(), m.Int(), m.Dbl()); break;
                case "realtimeBar": w.realtimeBar(m.Int(), m.Long(), m.Dbl(), m.Dbl(), m.Dbl(), m.Dbl(), m.Long()); break;
                case "historicalData":
                    w.historicalData(m.Int(), new Bar { Time = m.Str(), Open = m.Dbl(), High = m.Dbl(), Low = m.Dbl(), Close = m.Dbl(), Volume = m.Long() });
                    break;
                case "historicalDataEnd": w.historicalDataEnd(m.Int(), m.Str(), m.Str()); break;
                case "openOrder":
                    var id = m.Int();
                    // The OrderState carries only Status; the real reader also fills its margin
                    // and commission fields.
                    w.openOrder(id, m.Contract(), m.Order(), new OrderState { Status = m.Str() });
                    break;
                case "openOrderEnd": w.openOrderEnd(); break;
                case "orderStatus": w.orderStatus(m.Int(), m.Str(), m.Dbl(), m.Dbl(), m.Dbl(), m.Int(), m.Dbl()); break;
                case "execDetails":
                    var reqId = m.Int();
                    var contract = m.Contract();
                    w.execDetails(reqId, contract, new Execution
                    {
                        ExecId = m.Str(), OrderId = m.Int(), Time = m.Str(), AcctNumber = m.Str(), Side = m.Str(), Shares = m.Dbl(), Price = m.Dbl()
                    });
                    break;
                case "execDetailsEnd": w.execDetailsEnd(m.Int()); break;
                case "position": w.position(m.Str(), m.Contract(), m.Dbl(), m.Dbl()); break;
                case "positionEnd": w.positionEnd(); break;
                case "accountSummary": w.accountSummary(m.Int(), m.Str(), m.Str(), m.Str(), m.Str()); break;
                case "accountSummaryEnd": w.accountSummaryEnd(m.Int()); break;
                case "updateAccountValue": w.updateAccountValue(m.Str(), m.Str(), m.Str(), m.Str()); break;
                case "updatePortfolio": w.updatePortfolio(m.Contract(), m.Dbl(), m.Dbl(), m.Dbl(), m.Str()); break;
                case "accountDownloadEnd": w.accountDownloadEnd(m.Str()); break;
            }
        }
    }
}
