// Stand-in for the IB TWS API client library (IBApi): the callbacks TWS answers through; the product's EWrapperImpl implements them.
namespace IBApi
{
    /// <summary>
    /// Declares only the callbacks this program uses; the real EWrapper has many more, its
    /// tickPrice also takes a TickAttrib, and its realtimeBar also passes WAP and count.
    /// </summary>
    public interface EWrapper
    {
        void error(int id, int errorCode, string errorMsg);
        void connectionClosed();
        void nextValidId(int orderId);
        void managedAccounts(string accountsList);
        void currentTime(long time);
        void contractDetails(int reqId, ContractDetails contractDetails);
        void contractDetailsEnd(int reqId);
        void tickPrice(int tickerId, int field, double price);
        void tickSize(int tickerId, int field, double size);
        void realtimeBar(int reqId, long time, double open, double high, double low, double close, long volume);
        void historicalData(int reqId, Bar bar);
        void historicalDataEnd(int reqId, string start, string end);
        void openOrder(int orderId, Contract contract, Order order, OrderState orderState);
        void openOrderEnd();
        void orderStatus(int orderId, string status, double filled, double remaining, double avgFillPrice, int parentId, double lastFillPrice);
        void execDetails(int reqId, Contract contract, Execution execution);
        void execDetailsEnd(int reqId);
        void position(string account, Contract contract, double pos, double avgCost);
        void positionEnd();
        void accountSummary(int reqId, string account, string tag, string value, string currency);
        void accountSummaryEnd(int reqId);
        void updateAccountValue(string key, string value, string currency, string accountName);
        void updatePortfolio(Contract contract, double position, double marketPrice, double averageCost, string accountName);
        void accountDownloadEnd(string account);
    }
}
