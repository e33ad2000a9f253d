/*
 * Builds the exchange's REST client and socket from one user setting, sharing the message queue
 * and terminal; the socket gets this REST client for session ids, plus the setting's login.
 */
using Adapter;

namespace Connector.CryptoExchanges.Freedom
{
    public class FreedomWrapper
    {
        public FreedomRest Rest { get; set; }
        public FreedomSocket Socket { get; set; }

        public FreedomWrapper(Models.FreedomUserSetting setting, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            Rest = new FreedomRest(new Services.RestPublicService(setting), new Services.RestPrivateService(setting), queueMessage, abstractTerminal);
            Socket = new FreedomSocket(new Services.SocketPublicService(setting), new Services.SocketPrivateService(setting), Rest, queueMessage, abstractTerminal, setting.Login, setting.Password);
        }
    }
}
