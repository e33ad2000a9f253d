/*
 * Window logic for trading one security from a chosen account pair. It shows the security's quote
 * table and position balance, and sends orders, reversals, closes and cancellations through that
 * account's terminal. A one-second timer binds the quote table while the table is empty. The timer
 * also keeps retrying the position lookup until SymbolPos is filled. The timer and the selection
 * handlers share _term, the DataStorage quote list and SymbolPos, and SetPosition does nothing
 * until GetExhcange has set _term. Button handlers build a ParamOfTransactionModel with the Get...
 * builders and pass each one to PreTransactionOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using Adapter;
using Adapter.Config;
using Adapter.Model;
using Ex.UI.Kit;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.Table;

namespace ModulSolution.View
{
    public partial class DOM : ExWindow
    {
        // часы реального времени
        private DispatcherTimer time = new DispatcherTimer();
        /// <summary>
        /// Terminal of the selected account pair, assigned only in GetExhcange. While it is null,
        /// every order button and SetPosition does nothing.
        /// </summary>
        private AbstractTerminal _term;
        private AllTerminals _allTerminal;
        /// <summary>
        /// Filled once in the constructor by copying the entries of CurrentList, so entries added
        /// to CurrentList later do not show in the symbol box.
        /// </summary>
        private List<ISecurity> _securitiesTable = new List<ISecurity>();
        private Model.DataRobots _dataRobots;
        /// <summary>
        /// Order quantity for BtnBuyMarket, taken from TxbxQty. Clearing the box keeps the previous
        /// value, because empty text is ignored.
        /// </summary>
        private double _qty;
        /// <summary>
        /// Process-wide store whose Glasses list supplies the quote tables that are matched by
        /// symbol and class code.
        /// </summary>
        private static readonly DataStorage dataStorage = DataStorage.Instance;
        /// <summary>
        /// The first entry of each combo box is preselected. GetExhcange then looks up the terminal
        /// before the timer starts.
        /// </summary>
        public DOM(AllTerminals allTerminals, Model.DataRobots dataRobots)
        {
            InitializeComponent();
            _allTerminal = allTerminals;
            _dataRobots = dataRobots;

            CmbxClientCode.ItemsSource = _allTerminal.GetPairClienCodesAccount();
            CmbxClientCode.SelectedIndex = 0;

            for (int i = 0; i < _allTerminal.CurrentList.Count; i++)
            {
                _securitiesTable.Add(_allTerminal.CurrentList[i]);
            }

            CmbxSymbol.ItemsSource = _securitiesTable;
            CmbxSymbol.SelectedIndex = 0;

            // Inside GetExhcange, SetPosition runs while _term is still null, so the first
            // position fill is left to time_Tick.
            GetExhcange(CmbxClientCode);

            // стакан реального вреени время
            time.Interval = new TimeSpan(0, 0, 0, 1);
            // A one-second tick, set just above, drives the retries for the quote table and the
            // position.
            time.Tick += time_Tick;
            time.Start();
        }

        /// <summary>
        /// Runs on the dispatcher thread. It rebinds the quote table only while the table shows no
        /// rows. It retries the position whenever SymbolPos is still null or empty.
        /// </summary>
        private void time_Tick(object? sender, EventArgs e)
        {
            if (_allTerminal == null)
                return;
            if (DtgdStakan.Items.Count == 0)
            {
                if (CmbxSymbol != null && CmbxSymbol.SelectedItem != null)
                {
                    var glasses = dataStorage.Glasses;
                    if (glasses != null)
                    {
                        for (int i = 0; i < glasses.Count; i++)
                        {
                            // Both Symbol and ClassCode must match. If several entries match, the
                            // last one becomes the ItemsSource.
                            if (glasses[i].Symbol == (CmbxSymbol.SelectedItem as ISecurity).Symbol && glasses[i].ClassCode == (CmbxSymbol.SelectedItem as ISecurity).ClassCode)
                            {
                                // The flag is set on the glass before its QuotationsFull
                                // collection is bound to the grid.
                                glasses[i].IsFromObsCol = true;
                                DtgdStakan.ItemsSource = glasses[i].QuotationsFull;
                            }
                        }
                    }
                }

                if (CmbxSymbol != null)
                {
                    // проставление позиций по выбранному инструменту
                    if (CmbxSymbol.SelectedItem != null & CmbxClientCode.SelectedItem != null)
                    {
                        SetPosition(CmbxSymbol.SelectedItem as ISecurity, CmbxClientCode.SelectedItem as AccountsPair);
                    }
                }
                
            }
            // SymbolPos stays empty when no position exists or the position has no symbol. In that
            // case the text is reset to "0" and the lookup repeats every second.
            if (CmbxSymbol != null && CmbxSymbol.SelectedItem != null && CmbxClientCode.SelectedItem != null && string.IsNullOrEmpty(SymbolPos))
            {
                TxbxPos.Text = "0";
                SetPosition(CmbxSymbol.SelectedItem as ISecurity, CmbxClientCode.SelectedItem as AccountsPair);
            }
        }

        

        // вызывается при смене инструмента
        private void CmbxSymbol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Rebinds the quote table to the glass of the newly chosen security. Then it refreshes
            // the position if a terminal is known. Any exception thrown inside the handler is
            // caught and dropped.
            ExCustomComboBox cmbxSymb = sender as ExCustomComboBox;
            try
            {
                
                if (cmbxSymb != null && cmbxSymb.SelectedItem != null)
                {
                    var glasses = dataStorage.Glasses;
                    if (glasses != null)
                    {
                        for (int i = 0; i < glasses.Count; i++)
                        {
                            var item = cmbxSymb.SelectedItem as ISecurity;
                            if (glasses[i].Symbol == item.Symbol && glasses[i].ClassCode == item.ClassCode)
                            {
                                glasses[i].IsFromObsCol = true;
                                DtgdStakan.ItemsSource = glasses[i].QuotationsFull;
                            }
                        }
                    }
                }
              
                // проставление позиций по выбранному инструменту
                if (_term == null)
                    return;
                // The position is refreshed only when a terminal exists, which SetPosition also
                // requires.
                if (cmbxSymb != null && cmbxSymb.SelectedItem != null && CmbxClientCode.SelectedItem != null)
                {
                    SetPosition(cmbxSymb.SelectedItem as ISecurity, CmbxClientCode.SelectedItem as AccountsPair);
                }

            }
            catch (Exception ex)
            {
            }
        }

        private void CmbxClientCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExCustomComboBox cmbxCode = sender as ExCustomComboBox;
            GetExhcange(cmbxCode);
        }
        /// <summary>
        /// Runs SetPosition for the new account pair first, then replaces _term. The position
        /// lookup therefore checks the previous selection's terminal, and the new one only takes
        /// effect from the next tick or selection.
        /// </summary>
        private void GetExhcange(ExCustomComboBox item)
        {
            if (item != null && item.SelectedItem != null)
            {
                if (item.SelectedItem is AccountsPair && CmbxSymbol.SelectedItem != null)
                {
                    SetPosition(CmbxSymbol.SelectedItem as ISecurity, item.SelectedItem as AccountsPair);
                    _term = _allTerminal.GetTerminal(null, (item.SelectedItem as AccountsPair).Account, (item.SelectedItem as AccountsPair).ClientCode);
                }
            }
        }

        /// <summary>
        /// The symbol of the last position found. It is set to "" at the start of each successful
        /// SetPosition check, which is what time_Tick tests to decide whether to retry.
        /// </summary>
        public string SymbolPos { get; set; }

        /// <summary>
        /// Does nothing unless the terminal, security and account pair are all non-null. When a
        /// position with a symbol is found, TxbxPos is bound to that position's Balance so the
        /// shown quantity follows the position object.
        /// </summary>
        private void SetPosition(ISecurity sec, AccountsPair client)
        {
            if (_term != null && sec != null && client != null)
            {
                SymbolPos = "";
                var posSym = _allTerminal.GetPositionItem(client.ClientCode, client.Account, sec.Symbol, sec.ClassCode);
                if (posSym != null)
                {
                    if (!string.IsNullOrEmpty(posSym.Symbol))
                    {
                        SymbolPos = posSym.Symbol;

                        // The same lookup is repeated, and its result is the binding source for
                        // Balance. If Balance holds 3, TxbxPos shows 3 and the reverse and close
                        // buttons read it from there.
                        var pos = _allTerminal.GetPositionItem(client.ClientCode, client.Account, sec.Symbol, sec.ClassCode);
                        Binding binding2 = new Binding();
                        binding2.Source = pos;
                        binding2.Path = new PropertyPath("Balance");
                        binding2.Mode = BindingMode.Default;
                        TxbxPos.SetBinding(TextBlock.TextProperty, binding2);
                    }
                }
            }
        }

        
        // метод для того чтобы сделать TopMost для формы стакана
        private void BtnTopMost_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips whether the window stays above other windows.
            if (!Topmost)
            {
                Topmost = true;
                return;
            }
            Topmost = false;
            return;
        }

        // Метод возвращает рыночную цену.
        private double GetMarketPrice(ISecurity sec, bool isMarket, EnumOperation oper)
        {
            // Gives the price for a market order. For futures classes it is the security's
            // MaxPrice when buying and MinPrice when selling. For other classes except the options
            // class it is the last price plus or minus 20 steps. For the options class, or when
            // isMarket is false, it stays 0.
            double mPrice = 0;
            if (isMarket)
            {
                // Class codes are upper-cased and then matched by substring for the two futures
                // codes. The options code is compared exactly, without case change.
                if (sec.ClassCode.ToUpper().Contains(BelbeNor.Config.CfgBelbeNor.ClasscodeFut) || sec.ClassCode.ToUpper().Contains(BelbeNor.Config.CfgBelbeNor.ClasscodeAlorFut))
                {
                    mPrice = oper == EnumOperation.Buy ? sec.MaxPrice : sec.MinPrice;
                }
                // Every class that is not a futures class (ClasscodeFut or ClasscodeAlorFut) and
                // not the options class gets the last-price offset, so futures keep the limit price.
                if (!sec.ClassCode.ToUpper().Contains(BelbeNor.Config.CfgBelbeNor.ClasscodeFut) && !sec.ClassCode.ToUpper().Contains(BelbeNor.Config.CfgBelbeNor.ClasscodeAlorFut) && sec.ClassCode != BelbeNor.Config.CfgBelbeNor.ClassCodeSpbopt)
                {
                    // Example: LastPrice 100 and MinStep 0.01 give 100.2 for a buy and 99.8 for a
                    // sell.
                    mPrice = oper == EnumOperation.Buy ? sec.LastPrice + sec.MinStep * 20 : sec.LastPrice - sec.MinStep * 20;
                }
            }
            return mPrice;
        }

        

        /// <summary>
        /// Parses the quantity text each time it changes, using ConfigTermins.ConvertToDoubleMy.
        /// </summary>
        private void TxbxQty_TextChanged(object sender, TextChangedEventArgs e)
        {
            var item = sender as ExNumTextBox;
            if (item != null && !string.IsNullOrEmpty(item.Text))
            {
                _qty = ConfigTermins.ConvertToDoubleMy(item.Text);
            }
        }

        /// <summary>
        /// Sends a new order only when a terminal is connected and both a security and an account
        /// pair are selected.
        /// </summary>
        private void BtnBuyMarket_Click(object sender, RoutedEventArgs e)
        {
            if (_term != null)
            {
                if (_term.IsConnect && CmbxSymbol.SelectedItem != null && CmbxClientCode.SelectedItem != null)
                {
                    if (!string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()) && !string.IsNullOrEmpty(CmbxClientCode.SelectedItem.ToString()))
                    {

                        // The side comes from SliderToggle: green means Buy, otherwise Sell. If
                        // the market radio is checked (a null IsChecked counts as false), the
                        // price typed in TxbxPrice is replaced by GetMarketPrice.
                        var param = GetParamOfTranscationModelOrder((CmbxClientCode.SelectedItem as AccountsPair), (CmbxSymbol.SelectedItem as ISecurity), SliderToggle.IsGreen ? EnumOperation.Buy : EnumOperation.Sell, EnumTypeTransaction.NewOrder, Convert.ToBoolean(RbtnIsMarket.IsChecked), ConfigTermins.ConvertToDoubleMy(TxbxPrice.Text), _qty);
                        _term.PreTransactionOrder(param);
                    }
                }
            }
        }

        private void DtgdStakan_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ExSimpleTable;
        }

        private void BtnReversMarket_Click(object sender, RoutedEventArgs e)
        {
            if (_term != null)
            {
                if (_term.IsConnect && CmbxSymbol.SelectedItem != null && CmbxClientCode.SelectedItem != null)
                {
                    if (!string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()) && !string.IsNullOrEmpty(CmbxClientCode.SelectedItem.ToString()) && !string.IsNullOrEmpty(TxbxPos.Text) && ConfigTermins.ConvertToDoubleMy(TxbxPos.Text) != 0)
                    {

                        // Sends an opposite order for twice the current balance, at a
                        // market-derived price. Example: a balance of +3 becomes a sell of 6, and
                        // −2 becomes a buy of 4.
                        var param = GetParamOfTranscationModelOrder((CmbxClientCode.SelectedItem as AccountsPair), (CmbxSymbol.SelectedItem as ISecurity), ConfigTermins.ConvertToDoubleMy(TxbxPos.Text) > 0 ? EnumOperation.Sell : EnumOperation.Buy, EnumTypeTransaction.NewOrder, true, 0, Math.Abs(Convert.ToDouble(TxbxPos.Text) * 2));
                        _term.PreTransactionOrder(param);
                    }
                }
            }
        }

        private void BtnClosePos_Click(object sender, RoutedEventArgs e)
        {
            if (_term != null)
            {
                if (_term.IsConnect && CmbxSymbol.SelectedItem is ISecurity && CmbxClientCode.SelectedItem is AccountsPair)
                {
                    var itemClient = CmbxClientCode.SelectedItem;
                    if (!string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()) && !string.IsNullOrEmpty(CmbxClientCode.SelectedItem.ToString()))
                    {
                        var sec = CmbxSymbol.SelectedItem as ISecurity;
                        // Closes the position with an opposite order for the absolute balance.
                        // Example: −5 gives a buy of 5. The parameters are built first, but they
                        // are sent only if the balance text is non-empty and non-zero.
                        var param = GetParamOfTranscationModelOrder(itemClient as AccountsPair, sec, ConfigTermins.ConvertToDoubleMy(TxbxPos.Text) > 0 ? EnumOperation.Sell : EnumOperation.Buy, EnumTypeTransaction.NewOrder, true, 0, Math.Abs(ConfigTermins.ConvertToDoubleMy(TxbxPos.Text)));
                        if (!string.IsNullOrEmpty(TxbxPos.Text) && ConfigTermins.ConvertToDoubleMy(TxbxPos.Text) != 0)
                        {
                            _term.PreTransactionOrder(param);
                        }
                    }
                }

            }
        }

        private void BtnBuyOrderKill_Click(object sender, RoutedEventArgs e)
        {
            if (_term != null)
            {
                if (_term.IsConnect && CmbxSymbol.SelectedItem is ISecurity && CmbxClientCode.SelectedItem is AccountsPair)
                {
                    if (!string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()) && !string.IsNullOrEmpty(CmbxClientCode.SelectedItem.ToString()))
                    {
                        var itemSec = CmbxSymbol.SelectedItem as ISecurity;
                        var itemClient = CmbxClientCode.SelectedItem as AccountsPair;

                        // Scans every known order. Each active buy order whose account, client
                        // code and symbol match the selection gets its own kill transaction. The
                        // class code is not compared.
                        for (int i = 0; i < _allTerminal.OrdersList.Count; i++)
                        {
                            var item = _allTerminal.OrdersList[i];
                            if (item.Account == itemClient.Account & item.ClientCode == itemClient.ClientCode &&
                                 item.Operation == EnumOperation.Buy && item.Status == EnumOrderStatus.Active && item.Symbol == itemSec.Symbol)
                            {
                                var param = GetParamOfTranscationModelForKillOrder(itemClient, item);
                                _term.PreTransactionOrder(param);
                            }
                        }
                    }
                }

            }
        }

        private void BtnSellOrderKill_Click(object sender, RoutedEventArgs e)
        {
            if (_term != null)
            {
                if (_term.IsConnect && CmbxSymbol.SelectedItem is ISecurity && CmbxClientCode.SelectedItem is AccountsPair)
                {
                    if (!string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()) && !string.IsNullOrEmpty(CmbxClientCode.SelectedItem.ToString()))
                    {
                        var itemClient = CmbxClientCode.SelectedItem as AccountsPair;
                        var itemSec = CmbxSymbol.SelectedItem as ISecurity;
                        for (int i = 0; i < _allTerminal.OrdersList.Count; i++)
                        {
                            var item = _allTerminal.OrdersList[i];
                            // This handler matches the same fields as the buy-cancel handler, but
                            // for the Sell side.
                            if (item.Account == itemClient.Account & item.ClientCode == itemClient.ClientCode &&
                                 item.Operation == EnumOperation.Sell && item.Status == EnumOrderStatus.Active && item.Symbol == itemSec.Symbol)
                            {
                                var param = GetParamOfTranscationModelForKillOrder(itemClient, item);
                                _term.PreTransactionOrder(param);

                            }
                        }
                    }
                }

            }
        }

        private void BtnAllKillOrder_Click(object sender, RoutedEventArgs e)
        {
            if (_term != null)
            {
                if (_term.IsConnect && CmbxSymbol.SelectedItem is ISecurity && CmbxClientCode.SelectedItem is AccountsPair)
                {
                    if (!string.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()) && !string.IsNullOrEmpty(CmbxClientCode.SelectedItem.ToString()))
                    {
                        var itemClient = CmbxClientCode.SelectedItem as AccountsPair;
                        var itemSec = CmbxSymbol.SelectedItem as ISecurity;
                        for (int i = 0; i < _allTerminal.OrdersList.Count; i++)
                        {
                            var item = _allTerminal.OrdersList[i];
                            // Same matching as the buy and sell cancels, but without a side
                            // filter, so active orders of both sides for the symbol are cancelled
                            // one by one.
                            if (item.Account == itemClient.Account & item.ClientCode == itemClient.ClientCode && item.Status == EnumOrderStatus.Active && item.Symbol == itemSec.Symbol)
                            {
                                var param = GetParamOfTranscationModelForKillOrder(itemClient, item);
                                _term.PreTransactionOrder(param);

                            }
                        }
                    }
                }

            }
        }

        // формируются параметры транзакции для заявки
        public ParamOfTransactionModel GetParamOfTranscationModelOrder(AccountsPair client, ISecurity finInfo, EnumOperation oper, EnumTypeTransaction typeOrder, bool isMarket, double price, double qty)
        {
            // Builds a new-order request from the account pair and security. IsMarketOrder stays
            // false even for market orders, so they go out as priced orders at the value from
            // GetMarketPrice.
            ParamOfTransactionModel param = new ParamOfTransactionModel();
            param.Operation = oper;
            param.IsMarketOrder = false;
            param.Account = client.Account;
            param.ClientCode = client.ClientCode;
            // Each builder sets its own fixed TrandId string.
            param.TrandId = 555.ToString();
            param.Symbol = finInfo.Symbol;
            param.ClassCode = finInfo.ClassCode;
            param.Price = price;
            param.Quantity = qty;
            if (isMarket)
            {
                // The caller's price is replaced here. For the options class this makes it 0.
                param.Price = GetMarketPrice(finInfo, true, oper);
            }
            param.TypeOrder = typeOrder;
            return param;
        }

        // формируются параметры транзакции для стоп заявки
        public ParamOfTransactionModel GetParamOfTranscationModelStopOrder(AccountsPair client, ISecurity finInfo, EnumOperation oper, double price, double priceFilled, double qty)
        {
            // Builds a stop-limit request. price becomes the trigger StopPrice and priceFilled
            // becomes StopPriceFilled.
            return new ParamOfTransactionModel
            {
                Account = client.Account,
                ClientCode = client.ClientCode,
                TrandId = 666.ToString(),
                TypeOrder = EnumTypeTransaction.StopLimit,
                Operation = oper,
                Symbol = finInfo.Symbol,
                ClassCode = finInfo.ClassCode,
                Quantity = qty,
                StopPrice = price,
                StopPriceFilled = priceFilled
            };
        }

        // формируется параметры транзакции для удаления торговой, активной, на рынке, заявки
        public ParamOfTransactionModel GetParamOfTranscationModelForKillOrder(AccountsPair client, IOrders order)
        {
            // Builds a cancel request for an order. OrderId goes into OrderNumberForKill and
            // UserId into OrderIdForKill. Symbol and ClassCode come from the order, not from the
            // current selection.
            return new ParamOfTransactionModel
            {
                Account = client.Account,
                ClientCode = client.ClientCode,
                TrandId = 500.ToString(),
                OrderNumberForKill = order.OrderId,
                OrderIdForKill = order.UserId,
                Symbol = order.Symbol,
                ClassCode = order.ClassCode,
                TypeOrder = EnumTypeTransaction.KillOrder
            };
        }
        // формируется параметры транзакции для удаления стоп заявки
        public ParamOfTransactionModel GetParamOfTranscationModelForKillStop(AccountsPair client, IStop order)
        {
            // Builds a stop-order cancel request. The stop's Number and Id go into the matching
            // stop kill fields.
            return new ParamOfTransactionModel
            {
                Account = client.Account,
                ClientCode = client.ClientCode,
                TrandId = 400.ToString(),
                StopOrderNumberForKill = order.Number,
                StopOrderIdForKill = order.Id,
                Symbol = order.Symbol,
                ClassCode = order.ClassCode,
                TypeOrder = EnumTypeTransaction.KillStopOrder
            };
        }
    }
}
