using CryptoExchange.Net.Objects;
using CryptoCon.Deribit.Enum;
using Deribit.Deribit.Net.Enums;
using Deribit.Deribit.Net.Ojects.Market;
using Deribit.Deribit.Net.Ojects.Trade;
using Deribit.Deribit.Net.Ojects.Wallet;
using Deribit.Deribit.Net;
using Deribit.Deribit.Net.Ojects.Core;
using Adapter;
using System.Collections.Concurrent;
using BelbeNor;
using BelbeNor.Table.TableClass;
using Orders = BelbeNor.Table.TableClass.Orders;
using BelbeNor.Table;
using PRIVALIN.Resources;

namespace Connector.CryptoExchanges.Derebit
{
    /// <summary>
    /// Работа с факадом Deribit
    /// </summary>
    public class DerebitRestApi
    {
        #region private fields
        /// <summary>
        /// Класс для публикации сообщений для пользователя
        /// </summary>
        private QueueMessage _queueMessage;
        /// <summary>
        ///  Код класса инструмента
        /// </summary>
        private string _classCode { get; set; } = string.Empty;
        /// <summary>
        /// ДЕБЕРИТ РЕСТ
        /// </summary>
        private DeribitClient? _deribitClient { get; set; }
        /// <summary>
        /// Тип рынка
        /// </summary>
        private DeribitTypeMarket _typeMarket { get; set; }

        /// <summary>
        /// Для добавления ордера
        /// </summary>
        private AbstractTerminal? _abstractTerminal { get; set; }
        /// <summary>
        /// Для сопоставления перевода ошибок
        /// </summary>        
        private ConcurrentDictionary<string, string>? _errorsRestApiTranslate { get; set; }
        /// <summary>
        /// Ключ аккаунта
        /// </summary>        
        public string? Key { get; set; }
        /// <summary>
        /// Секретный ключ аккаунта
        /// </summary>
        public string? SecretKey { get; set; }
        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="key">апи ключ</param>
        /// <param name="secretKey">секретный ключ</param>
        /// <param name="typeMarket">тип рынка</param>
        /// <param name="queueMessage">класса-очереди для публикация в основную ветку</param>
        /// <param name="abstractTerminal">класс-факада Quik</param>
        public DerebitRestApi(string key, string secretKey, DeribitTypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            // Credentials are kept on the instance as well as handed to the client, because
            // AuthAsync sends Key and SecretKey again and PlaceOrderAsync copies Key into the
            // Account of any rejected order it records.
            this.Key = key;
            this.SecretKey = secretKey;
            // The client is built once, with the credentials carried in its options, and every
            // method of this class reuses this one instance; nothing here replaces it afterwards.
            _deribitClient = new DeribitClient(new DeribitClientOptions()
            {
                ApiCredentials = new DeribitApiCredentials(key, secretKey)
            });
            // The terminal is read only by PlaceOrderAsync, which adds a rejected order record to
            // it when the exchange answers post_only_reject.
            _abstractTerminal = abstractTerminal;
            _typeMarket = typeMarket;
            // This prefix starts the messages from candles, authentication, placement and
            // cancellation. It uses the same format as the ClassCode written into rejected orders,
            // so both show the market type by its enum name inside the parentheses.
            this._classCode = $"Deribit ({_typeMarket})";
            // The queue is the only error channel these methods use: none of them returns an error
            // flag or rethrows the client's error, so failures reach the caller only as messages
            // posted here.
            _queueMessage = queueMessage;

            // The translation table must exist before any request method runs, since each method
            // reads it on failure without checking it for null.
            InitDictionary();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="queueMessage">класс-очереди для публикация в основную ветку</param>
        public DerebitRestApi(QueueMessage queueMessage)
        {
            // This constructor gives the client options without credentials and leaves Key,
            // SecretKey and the terminal unset.
            _deribitClient = new DeribitClient(new DeribitClientOptions());
            // _typeMarket has not been assigned at this point, so the prefix shows the enum's
            // default value.
            this._classCode = $"Deribit ({_typeMarket})";
            _queueMessage = queueMessage;

            // The error table is built here as well, because GetKlinesAsync and the other request
            // methods look failures up in it.
            InitDictionary();
        }

        /// <summary>
        /// Иницилизация словаря
        /// </summary>
        private void InitDictionary()
        {
            // Keys are exact error strings as returned by the exchange, and values are localized
            // texts. A missing localization becomes an empty string, so a matched error then shows
            // as the prefix, a comma and nothing after it. The ConcurrentDictionary uses the
            // default case-sensitive string comparer, so any text not listed here, such as
            // post_only_reject, passes through to the user untranslated.
            _errorsRestApiTranslate = new ConcurrentDictionary<string, string>(new List<KeyValuePair<string, string>>() {
                new KeyValuePair<string, string>("too_many_requests", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorManyRequestsKey) ?? ""),
                new KeyValuePair<string, string>("not_on_this_server", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorNotOnServerKey) ?? ""),
                new KeyValuePair<string, string>("system_maintenance", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorSystemMaintenanceKey) ?? ""),
                new KeyValuePair<string, string>("internal_server_error", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorInternalServerKey) ?? ""),
                new KeyValuePair<string, string>("account_locked", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorAccountLockedKey) ?? ""),
                new KeyValuePair<string, string>("country_is_banned", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorCountryBannedKey) ?? ""),
                new KeyValuePair<string, string>("invalid_credentials", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorInvalidCredentialsKey) ?? ""),
                new KeyValuePair<string, string>("user_not_found", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorUserNotFoundsKey) ?? ""),
                new KeyValuePair<string, string>("security_error", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorSecurityErrorKey) ?? ""),
                new KeyValuePair<string, string>("unauthorized", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorUnauthorizedKey) ?? ""),
                new KeyValuePair<string, string>("not_found", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorNotFoundKey) ?? ""),
                new KeyValuePair<string, string>("not_enough_funds", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorNotEnoughFundsKey) ?? ""),
                new KeyValuePair<string, string>("timed_out", LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorTimedOutKey) ?? ""),
            });
        }

        /// <summary>
        /// Получить свечи
        /// </summary>
        /// <param name="avalibleInstruments">Тикер</param>
        /// <param name="interval">Таймфрейм. Допустимые значения; Minute/Hour/Day</param>
        /// <param name="startTime">Начальное время</param>
        /// <param name="endTime">Конечное время</param>
        /// <returns>Возвращает свечи в формате Klines с заданными параметрами</returns>
        public async Task<DeribitKline> GetKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, BelbeNor.EnumTimeFrameDownLoad interval, DateTime startTime, DateTime endTime)
        {
            // OneMinute is also the fallback: an interval that matches none of the branches below
            // keeps this value, so the request asks for one-minute candles.
            DeribitKlinePeriod periodkline = DeribitKlinePeriod.OneMinute;

            // Each handled timeframe maps one to one, for example Minutes15 to FifteenMinutes,
            // Hour1 to OneHour and Month to OneMonth. The first branch only restates the initial
            // value.
            if (interval.Equals(EnumTimeFrameDownLoad.Minutes1))
                periodkline = DeribitKlinePeriod.OneMinute;
            else if (interval.Equals(EnumTimeFrameDownLoad.Minutes5))
                periodkline = DeribitKlinePeriod.FiveMinutes;
            else if (interval.Equals(EnumTimeFrameDownLoad.Minutes15))
                periodkline = DeribitKlinePeriod.FifteenMinutes;
            else if (interval.Equals(EnumTimeFrameDownLoad.Minutes30))
                periodkline = DeribitKlinePeriod.ThirtyMinutes;
            else if (interval.Equals(EnumTimeFrameDownLoad.Hour1))
                periodkline = DeribitKlinePeriod.OneHour;
            else if (interval.Equals(EnumTimeFrameDownLoad.Day))
                periodkline = DeribitKlinePeriod.OneDay;
            else if (interval.Equals(EnumTimeFrameDownLoad.Month))
                periodkline = DeribitKlinePeriod.OneMonth;

            // ShortName of the instrument model is sent as the exchange instrument name, and the
            // start and end times are passed exactly as the caller gave them.
            var request = await _deribitClient.GetKlinesAsync(avalibleInstruments.ShortName, periodkline, startTime, endTime);
            // On success the client's data object is returned unchanged, with no filtering or
            // conversion.
            if (request.Success)
                return request.Data;

            // The exchange error message serves as the lookup key. For example, too_many_requests
            // is replaced by its localized rate-limit text, while an unknown message is shown as
            // received after the localized candles error.
            if (_errorsRestApiTranslate.ContainsKey(request.Error.Message))
            {
                // The message reads as the class code, a colon, the localized candles error, a
                // comma, then the translated reason.
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}, {_errorsRestApiTranslate[request.Error.Message]}");
            }
            else
            {
                _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}, {request.Error.Message}");
            }

            // On failure a new empty DeribitKline is returned rather than null. A caller that
            // receives an empty result cannot tell it from a range with no candles except by the
            // message already posted to the queue.
            return new DeribitKline();
        }

        /// <summary>
        /// Авторизация
        /// </summary>
        public async Task AuthAsync()
        {
            // The stored Key and SecretKey are passed again here, so they must already be set, as
            // the full constructor does, before this is called.
            var deribitAccessToken = await _deribitClient.AuthAndKeepAuthenticationAsync(this.Key, this.SecretKey);
            // The outcome is not returned to the caller: on failure a localized authentication
            // error is posted, and on success nothing is posted at all.
            if (!deribitAccessToken.Success)
            {
                _queueMessage.PostMessage(_classCode + ": " + LanguageModel.GetString(PRIVALIN.Resources.LanguageDeribitKeys.ErrorAuthKey));
                return;
            }
        }

        /// <summary>
        /// Выставить ордер
        /// </summary>
        /// <param name="direction">Тип ордера</param>
        /// <param name="instrument_name">Название инструмента (например, "BTC-PERPETUAL")</param>
        /// <param name="amount">Объем</param>
        /// <param name="type">Метод специфик исполнения</param>
        /// <param name="label">Номер ордера</param>
        /// <param name="price">Цена ордера</param>
        /// <param name="time_in_force">Длительность действия ордера</param>
        /// <param name="max_show">Максимальное отображение объема</param>
        /// <param name="post_only">Только мейкер</param>
        /// <param name="reject_post_only">Параметр отклонения ордера</param>
        /// <param name="reduce_only">Метод уменьшение позиции</param>
        /// <param name="trigger_price">Параметр запуска ордера (для стоп ордеров)</param>
        /// <param name="trigger_offset">Событие отклонение ордера (для трейлинг ордеров)</param>
        /// <param name="advanced">Расширенные параметры ордера</param>
        /// <param name="mmp">параметр не участия в защите рыночного маркета</param>
        /// <param name="valid_until">Срок жизни ордера</param>
        public async Task PlaceOrderAsync(DeribitDirection direction,
            string instrument_name,
            decimal amount,
            string type = null,
            string label = null,
            decimal? price = null,
            string time_in_force = null,
            int? max_show = null,
            bool? post_only = null,
            bool? reject_post_only = null,
            bool? reduce_only = null,
            decimal? trigger_price = null,
            decimal? trigger_offset = null,
            string advanced = null,
            decimal? mmp = null,
            int? valid_until = null)
        {
            // Only buy is tested; every other direction value goes through the else branch and is
            // sent as a sell order.
            if (direction.Equals(DeribitDirection.buy))
            {
                // The buy and sell branches pass the same argument list in the same order and
                // differ only in the client method called and in the Operation of a rejected
                // record.
                WebCallResult<DeribitPlaceOrder> placeBuyOrderRequest = await _deribitClient.PlaceBuyOrderAsync(
                    instrument_name,
                    amount,
                    type,
                    label, price,
                    time_in_force,
                    max_show,
                    post_only,
                    reject_post_only,
                    reduce_only,
                    trigger_price,
                    trigger_offset,
                    advanced,
                    mmp,
                    valid_until);

                // On failure two messages with identical text are posted: a general one for the
                // user and an order error whose Id is the label, so whoever placed the order can
                // match the failure to it by that label.
                if (!placeBuyOrderRequest.Success)
                {
                    // The translation lookup works as in GetKlinesAsync, and the same resolved
                    // text goes into both messages, so the two always agree.
                    if (_errorsRestApiTranslate.ContainsKey(placeBuyOrderRequest.Error.Message))
                    {
                        // The translated branch uses the localized reason in both the plain
                        // message and the order error.
                        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errorsRestApiTranslate[placeBuyOrderRequest.Error.Message]}");
                        _queueMessage.PostErrorOrderMessage(new Connector.Models.TransactionOrderResultModel { Message = $"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errorsRestApiTranslate[placeBuyOrderRequest.Error.Message]}", Id = label });
                    }
                    else
                    {
                        // An untranslated failure puts the exchange's own error text into both
                        // messages.
                        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {placeBuyOrderRequest.Error.Message}");
                        _queueMessage.PostErrorOrderMessage(new Connector.Models.TransactionOrderResultModel { Message = $"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {placeBuyOrderRequest.Error.Message}", Id = label });
                    }
                }

                // Success is tested first, so Error is read only for a failed request.
                // post_only_reject is checked after the messages are posted, so the user sees the
                // error and the terminal also gets an order record; any other failure leaves no
                // record.
                if (!placeBuyOrderRequest.Success && placeBuyOrderRequest.Error.Message.Equals("post_only_reject"))
                {

                    this._abstractTerminal.AddOrder(new Orders()
                    {
                        Status = EnumOrderStatus.Rejected,
                        Account = Key,
                        ClientCode = SecretKey,
                        Symbol = instrument_name.FormatSpotSymbol(),
                        QuantityRemaining = Convert.ToDouble(amount),
                        Quantity = Convert.ToDouble(amount),
                        Price = Convert.ToDouble(price),
                        UserId = label ?? string.Empty,
                        Operation = EnumOperation.Buy,
                        Time = DateTime.UtcNow,
                        ClassCode = $"Deribit ({_typeMarket})"
                    });
                }
            }
            else
            {
                // The sell branch repeats the buy flow through PlaceSellOrderAsync, with the same
                // failure messages and the same post-only handling.
                WebCallResult<DeribitPlaceOrder> placeSellOrderRequest = await _deribitClient.PlaceSellOrderAsync(
                    instrument_name,
                    amount,
                    type,
                    label, price,
                    time_in_force,
                    max_show,
                    post_only,
                    reject_post_only,
                    reduce_only,
                    trigger_price,
                    trigger_offset,
                    advanced,
                    mmp,
                    valid_until);
                // As in the buy branch, a failure posts a user message and an order error whose Id
                // is the label.
                if (!placeSellOrderRequest.Success)
                {
                    if (_errorsRestApiTranslate.ContainsKey(placeSellOrderRequest.Error.Message))
                    {
                        // Translated reason used in both messages.
                        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errorsRestApiTranslate[placeSellOrderRequest.Error.Message]}");
                        _queueMessage.PostErrorOrderMessage(new Connector.Models.TransactionOrderResultModel { Message = $"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {_errorsRestApiTranslate[placeSellOrderRequest.Error.Message]}", Id = label });
                    }
                    else
                    {
                        // The exchange's raw text is used when the message is not in the table.
                        _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {placeSellOrderRequest.Error.Message}");
                        _queueMessage.PostErrorOrderMessage(new Connector.Models.TransactionOrderResultModel { Message = $"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorPlaceOrderKey)}, {placeSellOrderRequest.Error.Message}", Id = label });
                    }
                }

                // A rejected sell is recorded with Operation Sell; here UserId takes the label as
                // given, with no empty-string fallback.
                if (!placeSellOrderRequest.Success && placeSellOrderRequest.Error.Message.Equals("post_only_reject"))
                {
                    this._abstractTerminal.AddOrder(new Orders()
                    {
                        Status = EnumOrderStatus.Rejected,
                        Account = Key,
                        ClientCode = SecretKey,
                        Symbol = instrument_name.FormatSpotSymbol(),
                        QuantityRemaining = Convert.ToDouble(amount),
                        Quantity = Convert.ToDouble(amount),
                        Price = Convert.ToDouble(price),
                        UserId = label,
                        Operation = EnumOperation.Sell,
                        Time = DateTime.UtcNow,
                        ClassCode = $"Deribit ({_typeMarket})"
                    });
                }
            }
        }

        /// <summary>
        /// Отменить ордер
        /// </summary>
        /// <param name="orderId">Id ордера</param>
        public async Task CancelOrderAsync(string orderId)
        {

            // orderId is sent to the client as given and is also the Id of any order error
            // message, so cancellation failures are matched by the id passed in, not by a label as
            // in placement.
            WebCallResult<DeribitCancelOrder> cancelOrderRequest = await _deribitClient.CancelOrderAsync(orderId);
            // A successful cancellation posts nothing, and the returned data is not used further.
            if (!cancelOrderRequest.Success)
            {
                // The same translate-or-raw lookup as the other methods, using the localized
                // cancel error as the lead text.
                if (_errorsRestApiTranslate.ContainsKey(cancelOrderRequest.Error.Message))
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {_errorsRestApiTranslate[cancelOrderRequest.Error.Message]}");
                    _queueMessage.PostErrorOrderMessage(new Connector.Models.TransactionOrderResultModel { Message = $"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {_errorsRestApiTranslate[cancelOrderRequest.Error.Message]}", Id = orderId });
                }
                else
                {
                    _queueMessage.PostMessage($"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {cancelOrderRequest.Error.Message}");
                    _queueMessage.PostErrorOrderMessage(new Connector.Models.TransactionOrderResultModel { Message = $"{_classCode}: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorCancelOrderKey)}, {cancelOrderRequest.Error.Message}", Id = orderId });
                }
            }

        }

        /// <summary>
        /// Получение фьючерсных тикеров
        /// </summary>
        /// <returns>Возвращает список фьючерсных тикеров</returns>
        public async Task<IEnumerable<DeribitInstrument?>> GetFuturesTickersAsync()
        {

            // The four currency requests run one after another, each awaited before the next
            // starts, so the total wait is the sum of the four calls. They are issued in the order
            // BTC, SOL, ETH, USDC but merged below in the order BTC, ETH, SOL, USDC.
            var futuresBTCInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.BTC, DeribitInstrumentType.Future);
            var futuresSOLInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.SOL, DeribitInstrumentType.Future);
            var futuresETHInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.ETH, DeribitInstrumentType.Future);
            var futuresUSDCInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.USDC, DeribitInstrumentType.Future);

            // A failed currency adds nothing, so the list holds only the instruments of successful
            // requests and is empty when all four fail.
            List<DeribitInstrument?> instruments = new List<DeribitInstrument?>();
            // Failure messages here reuse the candles error text with the currency code appended
            // and skip the translation table, so the exchange's reason is not included.
            if (futuresBTCInstr.Success)
                instruments.AddRange(futuresBTCInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Futures: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " BTC");

            // ETH results are appended after BTC, whatever order the requests were sent in.
            if (futuresETHInstr.Success)
                instruments.AddRange(futuresETHInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Futures: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " ETH");

            if (futuresSOLInstr.Success)
                instruments.AddRange(futuresSOLInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Futures: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " SOL");

            // USDC is merged last.
            if (futuresUSDCInstr.Success)
                instruments.AddRange(futuresUSDCInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Futures: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " USDC");

            // The list is returned as an IEnumerable, in the merge order above.
            return instruments;
        }

        /// <summary>
        /// Получение опционных тикеров
        /// </summary>
        /// <returns>Возвращает список опционных тикеров</returns>
        public async Task<IEnumerable<DeribitInstrument?>> GetOptionTickersAsync()
        {

            // Options follow the futures pattern: one sequential request per currency, results
            // merged in the order BTC, ETH, SOL, USDC, and a message built from the candles error
            // text for each currency that fails.
            var optionBTCInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.BTC, DeribitInstrumentType.Option);
            var optionSOLInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.SOL, DeribitInstrumentType.Option);
            var optionETHInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.ETH, DeribitInstrumentType.Option);
            var optionUSDCInstr = await _deribitClient.GetInstrumentsAsync(DeribitCurrency.USDC, DeribitInstrumentType.Option);
            // Empty when all four requests fail; entries of successful currencies stay in the
            // merge order.
            List<DeribitInstrument?> instruments = new List<DeribitInstrument?>();

            if (optionBTCInstr.Success)
                instruments.AddRange(optionBTCInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Options: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " BTC");

            if (optionETHInstr.Success)
                instruments.AddRange(optionETHInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Options: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " ETH");

            if (optionSOLInstr.Success)
                instruments.AddRange(optionSOLInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Options: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " SOL");

            if (optionUSDCInstr.Success)
                instruments.AddRange(optionUSDCInstr.Data);
            else
                _queueMessage.PostMessage($"Deribit Options: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveCandlesKey)}" + " USDC");

            // Returns whatever succeeded; a failed currency is visible only through its posted
            // message.
            return instruments;
        }

        /// <summary>
        /// Получения открытых ордеров
        /// </summary>
        /// <returns>Возвращает список открытых ордеров</returns>
        public async Task<IEnumerable<DeribitOpenOrders?>> GetOpenOrdersAsync()
        {
            // Open orders are requested for each currency with Any instrument type and Any order
            // type, so futures and options orders of every kind come back in one list. These are
            // account requests, so the client must carry credentials.
            var openOrdersBTCRequest = await _deribitClient.GetOpenOrdersAsync(DeribitCurrency.BTC, DeribitInstrumentType.Any, DeribitOrderType.Any);
            var openOrdersETHRequest = await _deribitClient.GetOpenOrdersAsync(DeribitCurrency.ETH, DeribitInstrumentType.Any, DeribitOrderType.Any);
            var openOrdersSOLRequest = await _deribitClient.GetOpenOrdersAsync(DeribitCurrency.SOL, DeribitInstrumentType.Any, DeribitOrderType.Any);
            var openOrdersUSDCRequest = await _deribitClient.GetOpenOrdersAsync(DeribitCurrency.USDC, DeribitInstrumentType.Any, DeribitOrderType.Any);
            // Successful results are appended in the order BTC, ETH, SOL, USDC.
            List<DeribitOpenOrders?> openOrders = new List<DeribitOpenOrders?>();
            // Unlike the instrument lookups, failures here go through the translation table and
            // end with the currency and the reason. For example, a rate-limited BTC request posts
            // Deribit, the localized open-orders error, then BTC and the localized
            // too_many_requests text.
            if (openOrdersBTCRequest.Success)
                openOrders.AddRange(openOrdersBTCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(openOrdersBTCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " BTC, " + _errorsRestApiTranslate[openOrdersBTCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " BTC, " + openOrdersBTCRequest.Error.Message);

            if (openOrdersETHRequest.Success)
                openOrders.AddRange(openOrdersETHRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(openOrdersETHRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " ETH, " + _errorsRestApiTranslate[openOrdersETHRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " ETH, " + openOrdersETHRequest.Error.Message);

            if (openOrdersSOLRequest.Success)
                openOrders.AddRange(openOrdersSOLRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(openOrdersSOLRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " SOL, " + _errorsRestApiTranslate[openOrdersSOLRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " SOL, " + openOrdersSOLRequest.Error.Message);

            if (openOrdersUSDCRequest.Success)
                openOrders.AddRange(openOrdersUSDCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(openOrdersUSDCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " USDC, " + _errorsRestApiTranslate[openOrdersUSDCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveOpenOrdersKey)}" + " USDC, " + openOrdersUSDCRequest.Error.Message);

            // The returned list is empty if all four currencies failed, in which case four
            // messages were posted.
            return openOrders;
        }

        /// <summary>
        /// Возвращает исторические забронированные заказы
        /// </summary>
        /// <returns>Возвращает список исторических ордеров</returns>
        public async Task<IEnumerable<DeribitHistoryOrder?>> GetHistoryOrdersAsync(int limit = 100)
        {
            // limit is sent with each currency request separately, so with the default of 100 the
            // four requests together ask for at most 400 orders. The third argument is left null.
            var historyOrdersBTCRequest = await _deribitClient.GetHistoryOrdersAsync(DeribitCurrency.BTC, DeribitInstrumentType.Any, null, limit);
            var historyOrdersETHRequest = await _deribitClient.GetHistoryOrdersAsync(DeribitCurrency.ETH, DeribitInstrumentType.Any, null, limit);
            var historyOrdersSOLRequest = await _deribitClient.GetHistoryOrdersAsync(DeribitCurrency.SOL, DeribitInstrumentType.Any, null, limit);
            var historyOrdersUSDCRequest = await _deribitClient.GetHistoryOrdersAsync(DeribitCurrency.USDC, DeribitInstrumentType.Any, null, limit);
            // Error handling matches GetOpenOrdersAsync, using the historical-orders error text.
            List<DeribitHistoryOrder?> historyOrders = new List<DeribitHistoryOrder?>();
            if (historyOrdersBTCRequest.Success)
                historyOrders.AddRange(historyOrdersBTCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(historyOrdersBTCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " BTC, " + _errorsRestApiTranslate[historyOrdersBTCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " BTC, " + historyOrdersBTCRequest.Error.Message);

            if (historyOrdersETHRequest.Success)
                historyOrders.AddRange(historyOrdersETHRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(historyOrdersETHRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " ETH, " + _errorsRestApiTranslate[historyOrdersETHRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " ETH, " + historyOrdersETHRequest.Error.Message);

            if (historyOrdersSOLRequest.Success)
                historyOrders.AddRange(historyOrdersSOLRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(historyOrdersSOLRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " SOL, " + _errorsRestApiTranslate[historyOrdersSOLRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " SOL, " + historyOrdersSOLRequest.Error.Message);

            if (historyOrdersUSDCRequest.Success)
                historyOrders.AddRange(historyOrdersUSDCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(historyOrdersUSDCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " USDC, " + _errorsRestApiTranslate[historyOrdersUSDCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveHistoricalOrdersKey)}" + " USDC, " + historyOrdersUSDCRequest.Error.Message);

            // Orders are grouped by currency in the order BTC, ETH, SOL, USDC, and not sorted by
            // time across currencies.
            return historyOrders;
        }

        /// <summary>
        /// Возвращает информацию о сделках
        /// </summary>
        /// <returns>Возвращает список сделок</returns>
        public async Task<IEnumerable<DeribitUserTrades?>> GetTradesAsync(int limit = 100)
        {

            // The limit applies per currency here too, and the two null arguments are left to the
            // client.
            var tradesBTCRequest = await _deribitClient.GetUserTradesAsync(DeribitCurrency.BTC, DeribitInstrumentType.Any, null, null, limit);
            var tradesETHRequest = await _deribitClient.GetUserTradesAsync(DeribitCurrency.ETH, DeribitInstrumentType.Any, null, null, limit);
            var tradesSOLRequest = await _deribitClient.GetUserTradesAsync(DeribitCurrency.SOL, DeribitInstrumentType.Any, null, null, limit);
            var tradesUSDCRequest = await _deribitClient.GetUserTradesAsync(DeribitCurrency.USDC, DeribitInstrumentType.Any, null, null, limit);
            // Each successful response is a single DeribitUserTrades object, added whole with Add
            // rather than spread with AddRange. The list therefore has one element per successful
            // currency, at most four, and the trades themselves sit inside each element.
            List<DeribitUserTrades?> trades = new List<DeribitUserTrades?>();
            // Failures post the localized deals error, the currency and the translated or raw
            // reason.
            if (tradesBTCRequest.Success)
                trades.Add(tradesBTCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(tradesBTCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " BTC, " + _errorsRestApiTranslate[tradesBTCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " BTC, " + tradesBTCRequest.Error.Message);

            if (tradesETHRequest.Success)
                trades.Add(tradesETHRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(tradesETHRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " ETH, " + _errorsRestApiTranslate[tradesETHRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " ETH, " + tradesETHRequest.Error.Message);

            if (tradesSOLRequest.Success)
                trades.Add(tradesSOLRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(tradesSOLRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " SOL, " + _errorsRestApiTranslate[tradesSOLRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " SOL, " + tradesSOLRequest.Error.Message);

            if (tradesUSDCRequest.Success)
                trades.Add(tradesUSDCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(tradesUSDCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " USDC, " + _errorsRestApiTranslate[tradesUSDCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveDealsKey)}" + " USDC, " + tradesUSDCRequest.Error.Message);

            // The returned list has as many elements as there were successful currency requests,
            // from zero to four.
            return trades;
        }

        /// <summary>
        /// Отобразить информацию о данных на ваш Депозит
        /// </summary>
        public async Task<IEnumerable<DeribitDeposit?>> GetUserBalanceAsync()
        {
            // Deposit data is requested per currency with no other filter, one awaited call after
            // another.
            var depositBTCRequest = await _deribitClient.GetDepositAsync(DeribitCurrency.BTC);
            var depositETHRequest = await _deribitClient.GetDepositAsync(DeribitCurrency.ETH);
            var depositSOLRequest = await _deribitClient.GetDepositAsync(DeribitCurrency.SOL);
            var depositUSDCRequest = await _deribitClient.GetDepositAsync(DeribitCurrency.USDC);
            // As in GetTradesAsync, each response is added as one element, so the list holds at
            // most four entries, one for each currency whose request succeeded, in the order BTC,
            // ETH, SOL, USDC.
            List<DeribitDeposit?> balance = new List<DeribitDeposit?>();
            // Failures use the balance error text and the same translate-or-raw lookup as the
            // other account requests.
            if (depositBTCRequest.Success)
                balance.Add(depositBTCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(depositBTCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " BTC, " + _errorsRestApiTranslate[depositBTCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " BTC, " + depositBTCRequest.Error.Message);

            if (depositETHRequest.Success)
                balance.Add(depositETHRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(depositETHRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " ETH, " + _errorsRestApiTranslate[depositETHRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " ETH, " + depositETHRequest.Error.Message);

            if (depositSOLRequest.Success)
                balance.Add(depositSOLRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(depositSOLRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " SOL, " + _errorsRestApiTranslate[depositSOLRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " SOL, " + depositSOLRequest.Error.Message);

            if (depositUSDCRequest.Success)
                balance.Add(depositUSDCRequest.Data);
            else if (_errorsRestApiTranslate.ContainsKey(depositUSDCRequest.Error.Message))
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " USDC, " + _errorsRestApiTranslate[depositUSDCRequest.Error.Message]);
            else
                _queueMessage.PostMessage($"Deribit: {LanguageModel.GetString(PRIVALIN.Resources.LanguageBaseKeys.ErrorReceiveBalanceKey)}" + " USDC, " + depositUSDCRequest.Error.Message);

            // An empty list means every currency failed and four messages were posted; a partial
            // list means only some did.
            return balance;
        }
    }
}
