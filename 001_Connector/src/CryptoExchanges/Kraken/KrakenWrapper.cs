/*
 * Wraps an exchange REST client and a socket client behind one object bound to a terminal. Both
 * are created in the constructor, and after that the two clients are used separately: order book
 * and instrument subscriptions go to the socket, while symbol lookups go to the REST client. Each
 * socket subscription is bracketed by progress messages raised through the terminal's BaseMon. The
 * start message comes before the awaited call and the completion message after it.
 */
using Connector.Logger;
using BelbeNor;
using BelbeNor.Models;
using BelbeNor.Models.Logger;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Adapter;
using CryptoCon.Kraken.Enums;

namespace Connector.CryptoExchanges.Kraken
{
    public class KrakenWrapper
    {
        /// <summary>
        /// Public, so callers can reach the socket directly. SubscribeToGlass and
        /// SubcribeToInstrumentsAsync also go through this same instance.
        /// </summary>
        public KrakenSocket krakenSocket;
        private KrakenRestApi _krakenRestApi;     
      


        /// <summary>
        /// The terminal whose BaseMon receives the progress messages raised around each
        /// subscription. The same terminal is passed into the REST client when it is created.
        /// </summary>
        public Adapter.AbstractTerminal _abstractTerminal;

        /// <summary>
        /// Constructor for authenticated use: it hands the API key, secret, market type, terminal
        /// and test-server flag to the REST client. The socket is built with no arguments, so its
        /// setup does not depend on any of these values.
        /// </summary>
        public KrakenWrapper(string key, string secretKey, TypeMarket typeMarket, Adapter.AbstractTerminal abstractTerminal, bool isTestServer)
        {                    
            _abstractTerminal = abstractTerminal;

            _krakenRestApi = new KrakenRestApi(key, secretKey, typeMarket, abstractTerminal, isTestServer);

            krakenSocket   = new KrakenSocket(); 
        }   
        
        /// <summary>
        /// Constructor for use without credentials, where the REST client is built from the
        /// terminal alone.
        /// </summary>
        public KrakenWrapper(Adapter.AbstractTerminal abstractTerminal, bool isTestServer) 
        {          
            _abstractTerminal = abstractTerminal;

            _krakenRestApi = new KrakenRestApi(abstractTerminal);

            krakenSocket = new KrakenSocket();
        }

        /// <summary>
        /// Получить список тикетров 
        /// </summary>
        public async Task<IEnumerable<Securities>> GetTickersAsync()
        {
            await _krakenRestApi.GetSymbolsAsync();

            return null;
        }          

        /// <summary>
        /// Метод закрытия стрима пользовательского 
        /// </summary>
        public async Task CloseStreamAsync()
        {
            throw new NotImplementedException("CloseStreamAsync not implemented");
        }

        #region- Подписка, отписка -      
        public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            List<Task> tasks = new();
          
            Task.WaitAll(tasks.ToArray());
        }

        public async void SubscribePrivate(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {           
          
        }

        public void GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            List<Task> tasks = new();

            Task.WaitAll(tasks.ToArray());
        }      

        public async Task SubscribeToAccountUpdateAsync()
        {
            throw new NotImplementedException("SubscribeToAccountUpdateAsync");
        }

        private async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            throw new NotImplementedException("SubscribeToTradesAsync");
        }

        public async Task SubscribeToGlass(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int levels = 25)
        {
            // An empty list returns before any message is raised, so there is never a start notice
            // without a matching completion notice. A null list throws here, because Any() is
            // called on it.
            if (!avalibleInstrumentsModels.Any())
            {
                return;
            }

            _abstractTerminal.BaseMon.Raise_OnSomething($"Подписка на обновления стаканов....", false);
            // The completion message below is raised only if this await finishes without throwing.
            // If it throws, only the start message will have appeared.
            await krakenSocket.SubcribeToGlasses(avalibleInstrumentsModels);
            _abstractTerminal.BaseMon.Raise_OnSomething("Подписка на обновления стаканов завершена", false);
        }        

        public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            // Unlike SubscribeToGlass, this method has no empty-list check. The start and
            // completion messages are raised, and the list is passed to the socket, even when it
            // holds no instruments.
            _abstractTerminal.BaseMon.Raise_OnSomething("Подписка на обновления инструментов....", false);
            await krakenSocket.SubscribeToInstrumentsAsync(avalibleInstrumentsModel);
            _abstractTerminal.BaseMon.Raise_OnSomething("Подписка на обновления инструментов завершена", false);
        }

        #endregion

        #region- Rest api-
        private async Task GetOpenPositions()
        {
            throw new NotImplementedException("GetOpenPositions");
        }

        private async Task GetOpenOrdersAsync(string symbol = null)
        {
            throw new NotImplementedException("GetOpenOrdersAsync");
        }

        private async Task GetAllUserTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
        {
            throw new NotImplementedException("GetAllUserTrades");
        }

        private async Task GetAllHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
        {
            throw new NotImplementedException("GetAllHistoryOrdersAsync");
        }

        private async Task GetBalancesAsync()
        {
            throw new NotImplementedException("GetBalancesAsync");
        }
        #endregion

        #region- Unsubscribe -

        public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // The three unsubscribe tasks are started while the list is being built. They
            // therefore run concurrently rather than one after another.
            List<Task> uts = new()
            {
                UnSubscribeTickers(avalibleInstrumentsModels),
                UnSubscribeTrades(avalibleInstrumentsModels),
                UnSubscribeOrderBook(avalibleInstrumentsModels)
            };

            // WaitAll blocks the calling thread until every task has ended. Any exceptions they
            // throw come back wrapped together in a single AggregateException.
            Task.WaitAll(uts.ToArray());
        }

        private async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            throw new NotImplementedException("UnSubscribeTrades");
        }

        private async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            throw new NotImplementedException("UnSubscribeTickers");
        }

        private async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            throw new NotImplementedException("UnSubscribeOrderBook");
        }

        public async Task UnSubscribeToAccountUpdateAsync()
        {
            throw new NotImplementedException("UnSubscribeToAccountUpdateAsync");
        }

        public async Task UnsubscribeAll()
        {
            throw new NotImplementedException("UnsubscribeAll");
        }

        #endregion

        public async Task KeepAliveStreamAsync()
        {           
            
        }

        public async Task PlaceOrderAsync(string symbol, global::Kraken.Net.Enums.OrderSide orderside, 
                                    global::Kraken.Net.Enums.OrderType orderType, int leverage, decimal quantity, 
                                    int clientId, decimal price)
        {
            throw new NotImplementedException("PlaceOrderAsync");
        }

        public async Task CancelOrderAsync(long orderId)
        {
            throw new NotImplementedException("CancelOrderAsync");
        }        

        public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, string timeFrame, DateTime dateStart, DateTime dateEnd, int deep)
        {
            throw new NotImplementedException("GetHistoryKlinesAsync");
        }

   
    }

}
