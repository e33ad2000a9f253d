/*
 * Wraps a Freedom REST client behind the private (account and trading) operations and turns each
 * library result into a FreedomResultRequest with a success flag, data or an error message. Two
 * kinds of login are kept as state across calls. Cancelling and placing orders first open a trade
 * session, stored as a session id, when none is held yet. Reading order history first logs in by
 * login and password, stored as a sid, when none is held yet. Amounts come back as decimals from
 * the client and are converted to doubles for the Algo models.
 */
using CryptoExchange.Net.Authentication;
using CryptoExchange.Net.Objects;
using Freedom.Net.Clients;
using Freedom.Net.Enums;
using Freedom.Net.Objects;
using Freedom.Net.Objects.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Connector.CryptoExchanges.Freedom.Enums;
using Connector.CryptoExchanges.Freedom.Interfaces;
using Connector.CryptoExchanges.Freedom.Models;

namespace Connector.CryptoExchanges.Freedom.Services
{
    public class RestPrivateService : IRestPrivateService
    {
        private readonly FreedomRestClient _restClient;
        private readonly FreedomUserSetting _setting;

        /// <summary>
        /// Zero means no trade session is held yet; only OpenTradeSessionAsync sets it, only on
        /// success, and nothing here resets it.
        /// </summary>
        private long _sessionId;
        /// <summary>
        /// Starts empty so the first GetOrdersAsync logs in; a failed login leaves it null, which
        /// IsNullOrEmpty still treats as not logged in.
        /// </summary>
        private string _sid = string.Empty;

        public RestPrivateService(FreedomUserSetting setting)
        {
            _setting = setting;
            // Credentials come from the user setting and are used to sign requests;
            // OutputOriginalData asks the client to keep the raw response alongside the parsed
            // data.
            var coptions = new FreedomClientOptions
            {
                ApiCredentials = new ApiCredentials(_setting.PublicKey, _setting.SecretKey),
                RequestTimeout = TimeSpan.FromSeconds(60),
                OutputOriginalData = true
            };

            _restClient = new FreedomRestClient(coptions);
        }

        /// <summary>
        /// Returns an empty string rather than null when the service was built with a null setting.
        /// </summary>
        public string GetPublicKey()
        {
            if (_setting == null)
            {
                return string.Empty;
            }

            return _setting.PublicKey;
        }

        public string GetPrivateKey()
        {
            if (_setting == null)
            {
                return string.Empty;
            }

            return _setting.SecretKey;
        }

        /// <summary>
        /// A failed open is not reported to the caller; _sessionId stays 0, so the next cancel or
        /// place call tries to open a session again.
        /// </summary>
        private async Task OpenTradeSessionAsync(string publicKey, CancellationToken token = default)
        {
            var response = await _restClient.Api.Account.OpenAuthSessionAsync(publicKey, token);
            
            if (response.Success)
            {
                _sessionId = response.Data.SessId;
            }
        }
        
        public async Task<FreedomResultRequest<bool>> CancelOrderAsync(
            long orderId,
            CancellationToken token = default)
        {
            if (_sessionId == 0)
            {
                await OpenTradeSessionAsync(_setting.PublicKey, token);
            }
            // The cancel is sent even when the session open above failed.
            var result = await _restClient.Api.Trading.CancelOrderAsync(orderId, token);
            
            if (result.Success)
            {
                return new FreedomResultRequest<bool>
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            // Message is empty when the failed result carries no error object.
            return new FreedomResultRequest<bool>
            {
                IsSuccess = false,
                Message = result.Error != null ? result.Error.Message : string.Empty
                
            };
        } 
        
        public async Task<FreedomResultRequest<IEnumerable<FreedomOrderAlgo>>> GetOrdersAsync(
           DateTime startTime, DateTime endTime,
           CancellationToken token = default)
        {
            // Logs in by login and password only while _sid is empty; the sid of a successful
            // login is kept for later requests.
            if (string.IsNullOrEmpty(_sid))
            {
                _sid = (await _restClient.Api.Account.AuthByLoginAsync(_setting.Login, _setting.Password,  token)).Data?.Sid;
            }
            // The history request is sent whether or not the login above gave a sid.
            var result = await _restClient.Api.Account.GetHistoryOrdersAsync(startTime, endTime, token);

            // A successful response whose inner Data is null is returned as a failure.
            if (result.Success && result.Data.Data != null)
            {
                // Any side other than Buy maps to Sell, and the status is a cast by numeric value,
                // so both status enums must share values; each trade takes its symbol and side
                // from its parent order.
                return new FreedomResultRequest<IEnumerable<FreedomOrderAlgo>>
                {
                    IsSuccess = true,
                    Data = result.Data.Data.Orders.Select(x => 
                        new FreedomOrderAlgo
                        {
                            Symbol = x.Symbol,
                            ClientOrderId = x.ClientOrderId,
                            OrderId = x.OrderId,
                            Price = Convert.ToDouble(x.Price),
                            Quantity = Convert.ToDouble(x.Quantity),
                            QuantityRemaining = Convert.ToDouble(x.QuantityRemaining),
                            Side = x.Side == FreedomOperation.Buy ? FreedomSideAlgo.Buy : FreedomSideAlgo.Sell,
                            Status = (FreedomOrderStatusAlgo)x.OrderStatus,
                            Time = x.Date,
                            Trades = x.Trades.Select(trade => new FreedomUserTradeAlgo
                            {
                                Symbol = x.Symbol,
                                TradeId = trade.Id,
                                Date = trade.Date,
                                Price = Convert.ToDouble(trade.Price),
                                Quantity = Convert.ToDouble(trade.Quantity),
                                Volume = Convert.ToDouble(trade.Volume),
                                Side = x.Side == FreedomOperation.Buy ? FreedomSideAlgo.Buy : FreedomSideAlgo.Sell,
                                
                            }).ToList()
                        }).ToList()
                };
            }

            return new FreedomResultRequest<IEnumerable<FreedomOrderAlgo>>()
            {
                IsSuccess = false,
                Message = result.Error != null ? result.Error.Message : string.Empty
            };
        }

        
        public async Task<FreedomResultRequest<bool>> PlaceOrderAsync(
            string symbol,
            FreedomSideAlgo side,
            FreedomOrderTypeAlgo orderType,
            int quantity,
            decimal? price = null,
            string clientOrderId = null,
            FreedomTimeInForceAlgo? timeInForce = null,
            CancellationToken token = default)
        {
            if (_sessionId == 0)
            {
                await OpenTradeSessionAsync(_setting.PublicKey, token);
            }
           
            // Time in force maps Day to Day and GTC to GoodTillCancel; any other value, including
            // the default null, becomes ImmediateOrCancel. Price is passed through as given,
            // including null for market orders.
            var result = await _restClient.Api.Trading.PlaceOrderAsync(symbol,
                side == FreedomSideAlgo.Buy ? FreedomOperation.Buy : FreedomOperation.Sell,
                orderType == FreedomOrderTypeAlgo.Limit ? FreedomOrderType.Limit : FreedomOrderType.Market,
                quantity,
                price,
                clientOrderId,
                timeInForce == FreedomTimeInForceAlgo.Day ? FreedomTimeInforce.Day : timeInForce == FreedomTimeInForceAlgo.GTC ? FreedomTimeInforce.GoodTillCancel : FreedomTimeInforce.ImmediateOrCancel,
                token);
            
            if (result.Success)
            {
                return new FreedomResultRequest<bool>
                {
                    IsSuccess = true,
                    Data = true
                };
            }

            return new FreedomResultRequest<bool>
            {
                IsSuccess = false,
                Message = result.Error != null ? result.Error.Message : string.Empty
                
            };
        }
         public async Task<FreedomResultRequest<FreedomAccountInfoAlgo>> GetAccountInformationAsync( 
            CancellationToken token = default)
         {
             var result = await _restClient.Api.Account.GetAccountInformationAsync(token);

             if (result.Success)
             {
                 // Only USD balances are kept, and Total starts equal to Available before position
                 // values are added below.
                 var balances = result.Data.Data.Data.Balances
                     .Where(x => x.Currency == "USD")
                     .Select(x => new FreedomBalanceAlgo
                     {
                         Available = Convert.ToDouble(x.Available),
                         Total = Convert.ToDouble(x.Available),
                         Currency = x.Currency
                     }).ToList();

                 // Each position's ClosePrice is stored as its EntryPrice and is the price used to
                 // value it.
                 var positions = result.Data.Data.Data.Positions.Select(x => new FreedomPositionAlgo
                 {
                     EntryPrice = Convert.ToDouble(x.ClosePrice),
                     Quantity = Convert.ToDouble((x.Quantity)),
                     Symbol = x.Symbol
                 }).ToList();

                 // Position values are added only to the first USD balance; with none, positions
                 // are still returned but no total is built. Example: Available 1000 and a
                 // position of 10 at 50 give Total 1000 + 10 × 50 = 1500.
                 if (balances.Count > 0)
                 {
                     foreach (FreedomPositionAlgo position in positions)
                     {
                         balances[0].Total += position.Quantity * position.EntryPrice;
                     }
                 }

                 return new FreedomResultRequest<FreedomAccountInfoAlgo>
                 {
                     IsSuccess = true,
                     Data = new FreedomAccountInfoAlgo
                     {
                         Positions = positions,
                         Balances = balances
                     }
                 };
             }

             // On failure neither balances nor positions are returned.
             return new FreedomResultRequest<FreedomAccountInfoAlgo>
             {
                 IsSuccess = false,
                 Message = result.Error != null ? result.Error.Message : string.Empty
             };
         }
    }
}
