/*
 * A window that shows signals for the semi-automatic mode and lets the user confirm or ignore each
 * one. Signals come in through the constructor and UpdateNewMessageVisible and are moved into one
 * observable list bound to the grid. Choosing a row fills the order type and slippage controls
 * through CmbxSelect. Confirming builds a price from the edited fields and sends a transaction
 * through the model's CommonFunction. UpdateTimeLeft, called from outside, removes signals whose
 * display time has run out, and the window closes once the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Adapter.Config;
using Adapter.Model;
using BelbeNor;
using BelbeNor.Config;

namespace Adapter.View
{
    /// <summary>
    /// Логика взаимодействия для RobotSovetnicNotice.xaml
    /// </summary>
    public partial class RobotSovetnicNotice
    {
        /// <summary>
        /// Single source for the grid; removing a model here also removes its row, so every handler
        /// reads the grid and edits only this list.
        /// </summary>
        private readonly ObservableCollection<NoticeRobotSovetnicModel> _noticeRobotSovetnicList =
            new ObservableCollection<NoticeRobotSovetnicModel>();

        public RobotSovetnicNotice(List<NoticeRobotSovetnicModel> noticeModelList)
        {
            InitializeComponent();

            // Walks backwards so RemoveAt keeps earlier indexes valid. The caller's list ends up
            // empty and its items are stored in reverse order: input [A, B, C] becomes [C, B, A].
            for (int i = noticeModelList.Count - 1; i >= 0; i--)
            {
                _noticeRobotSovetnicList.Add(noticeModelList[i]);
                noticeModelList.RemoveAt(i);
            }

            DtgdSignals.ItemsSource = _noticeRobotSovetnicList;
            // Selects the last row, which is the first item of the input list. On an empty list
            // the index is -1 and nothing is selected, so the check below skips CmbxSelect.
            DtgdSignals.SelectedIndex = DtgdSignals.Items.Count - 1;
            if (DtgdSignals.SelectedItems.Count == 1)
            {
                CmbxSelect(DtgdSignals.SelectedItem as NoticeRobotSovetnicModel);
            }
        }

        /// <summary>
        /// выбрать объект
        /// </summary>
        /// <param name="model">модель</param>
        private void CmbxSelect(NoticeRobotSovetnicModel model)
        {
            if (model == null)
            {
                return;
            }

            // The combo box gets its choices before SelectedItem is set, so the stored order type
            // can match one of them.
            CmbxTypeOrder.ItemsSource = CfgBelbeNor.TypeOrdersOpenClose;
            if (model.Direction == EnumDirectionNoticeBox.Open)
            {
                CmbxTypeOrder.SelectedItem = model.Brm.OrderOpenCloseType.OpenManagmentOrders.OrderType;
                TxbxSlippage.Text = model.Brm.OrderOpenCloseType.OpenManagmentOrders.SlippageInitialorder
                                         .ToString();
                // Percent slippage is turned into price steps: price/100 × percent / MinStep, cut
                // to an int. For example, price 200, 0.5 % and step 0.01 give 2 × 0.5 / 0.01 = 100
                // steps.
                if (
                    model.Brm.OrderOpenCloseType.OpenManagmentOrders.TypeSlippageInitialorder ==
                    EnumTypeChange.Percents)
                {
                    TxbxSlippage.Text =
                        ((int)((model.TradeModel.SignalPrice / 100) *
                               model.Brm.OrderOpenCloseType.OpenManagmentOrders.
                                   SlippageInitialorder /
                               model.FinInfo.Security.MinStep)).ToString();
                }

                // Slippage can be edited only for market orders; it is set again whenever the
                // order type changes.
                EnableTxbxSlippage((EnumTypeOrder)CmbxTypeOrder.SelectedItem == EnumTypeOrder.Market);
            }
            else
            {
                CmbxTypeOrder.SelectedItem = model.Brm.OrderOpenCloseType.CloseManagmentOrders.OrderType;
                TxbxSlippage.Text = model.Brm.OrderOpenCloseType.CloseManagmentOrders.SlippageInitialorder
                                         .ToString();
                if (
                    model.Brm.OrderOpenCloseType.CloseManagmentOrders.TypeSlippageInitialorder ==
                    EnumTypeChange.Percents)
                {
                    TxbxSlippage.Text =
                        ((int)((model.TradeModel.SignalPrice / 100) *
                               model.Brm.OrderOpenCloseType.CloseManagmentOrders.
                                   SlippageInitialorder /
                               model.FinInfo.Security.MinStep)).ToString();
                }

                EnableTxbxSlippage((EnumTypeOrder)CmbxTypeOrder.SelectedItem == EnumTypeOrder.Market);
            }
        }

        /// <summary>
        /// Обновить время в заявках
        /// </summary>
        /// <param name="timeServer">время сервера</param>
        /// <param name="timeVisible">сколько заявке будт отображаться</param>
        public void UpdateTimeLeft(DateTime timeServer, int timeVisible)
        {
            // Walks backwards so RemoveAt does not skip the next item.
            for (int i = _noticeRobotSovetnicList.Count - 1; i >= 0; i--)
            {
                // Only TimeOfDay is used, so the deadline is counted in seconds since midnight. A
                // signal at 10:00:00 with timeVisible 30 and server time 10:00:20 gets 10 seconds
                // left.
                var dateShow = _noticeRobotSovetnicList[i].TradeModel.Date
                                                          .AddSeconds(timeVisible).TimeOfDay.TotalSeconds;
                _noticeRobotSovetnicList[i].TimeLeft = Convert.ToInt32(dateShow -
                                                                       timeServer.TimeOfDay.TotalSeconds);
                if (_noticeRobotSovetnicList[i].TimeLeft <= 0)
                {
                    _noticeRobotSovetnicList.RemoveAt(i);
                }
            }

            // The window closes once nothing is left to show, whether this call or earlier actions
            // emptied the list.
            if (_noticeRobotSovetnicList.Count == 0)
            {
                Close();
            }
        }

        /// <summary>
        /// Обновить сообщения о новых сигналах
        /// </summary>
        /// <param name="noticeModelList">сигналы</param>
        public void UpdateNewMessageVisible(List<NoticeRobotSovetnicModel> noticeModelList)
        {
            // Same move as in the constructor: the caller's list is emptied and new signals are
            // added to the end in reverse order. Selection is not changed here.
            for (int i = noticeModelList.Count - 1; i >= 0; i--)
            {
                _noticeRobotSovetnicList.Add(noticeModelList[i]);
                noticeModelList.RemoveAt(i);
            }

            // The title shows "selected position/total", using the 0-based SelectedIndex plus one.
            Title = "Сигналы - полуавтоматический режим (" + (DtgdSignals.SelectedIndex + 1) + "/" +
                    DtgdSignals.Items.Count + ")";
        }

        /// <summary>
        /// Событие выбора записи в таблице
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void DtgdSignals_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // CmbxSelect runs only for a single selection, so the edit fields are left unchanged
            // when several rows are selected.
            if (DtgdSignals.SelectedItems.Count == 1)
            {
                CmbxSelect(DtgdSignals.SelectedItem as NoticeRobotSovetnicModel);
            }

            Title = "Сигналы - полуавтоматический режим (" + (DtgdSignals.SelectedIndex + 1) + "/" +
                    DtgdSignals.Items.Count + ")";
        }

        /// <summary>
        /// Кнопка подтверждения
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void BtnAccept_OnClick(object sender, RoutedEventArgs e)
        {
            // Confirming sends the order for exactly one selected row.
            if (DtgdSignals.SelectedItems.Count == 1)
            {
                var model = DtgdSignals.SelectedItem as NoticeRobotSovetnicModel;
                if (model != null)
                {
                    var comment = "Отправка транзакции по полуавтоматическому режиму на ";
                    double price = 0;
                    // Starts with the open settings and is switched to the close settings below
                    // for closing signals.
                    var order = model.Brm.OrderOpenCloseType.OpenManagmentOrders;
                    // Buy adds slippage to the price and sell subtracts it.
                    var sign = model.TradeModel.Operation == EnumOperation.Buy ? 1 : -1;
                    var signalPrice = ConfigTermins.ConvertToDoubleMy(TxbxPriceSignal.Text);
                    var slippage = ConfigTermins.ConvertToDoubleMy(TxbxSlippage.Text);
                    // Slippage is counted in price steps. For example, a buy with slippage 5 and
                    // MinStep 0.01 adds 0.05 to the scaled signal price from the text box.
                    price = ConfigTermins.GetValueScale(model.FinInfo, signalPrice, false) +
                            (sign * slippage * model.FinInfo.Security.MinStep);

                    if (model.Direction == EnumDirectionNoticeBox.Open)
                    {
                        comment += "открытие позиции";
                    }
                    else
                    {
                        order = model.Brm.OrderOpenCloseType.CloseManagmentOrders;
                        comment += "закрытие позиции";
                    }

                    model.CommonFunction.AddNewPersonalLog(model.Brm,
                                                           "Полуавтоматический режим. Сигнал, поданный в " +
                                                           model.TradeModel.Date.ToLongTimeString() +
                                                           ", подтвержден");
                    // The edited price is written into the model's TradeModel before it is passed
                    // to build the transaction.
                    model.TradeModel.Price = price;
                    // The limit flag is true only when Limit is chosen. The direction maps as
                    // follows: opening a buy gives OpenLong and opening a sell gives OpenShort.
                    // Closing a buy gives CloseShort and closing a sell gives CloseLong.
                    var paramOfTransactionModel = model.CommonFunction.GetParamOfTranscationModelOrder(
                        model.Brm, order, model.TradeModel, EnumTypeTransaction.NewOrder,
                        (EnumTypeOrder)CmbxTypeOrder.SelectedItem == EnumTypeOrder.Limit, model.ClientCode,
                        model.Account,
                        model.Direction == EnumDirectionNoticeBox.Open
                            ? (sign > 0 ? EnumDirectionPosition.OpenLong : EnumDirectionPosition.OpenShort)
                            : (sign > 0 ? EnumDirectionPosition.CloseShort : EnumDirectionPosition.CloseLong), false);
                    model.CommonFunction.SendTransactionRobSov(model.Brm, paramOfTransactionModel, comment);
                    // The confirmed signal leaves the list, and selection moves to the last
                    // remaining row. That fires the selection handler, which refills the fields.
                    _noticeRobotSovetnicList.Remove(model);
                    if (DtgdSignals.Items.Count > 0)
                    {
                        DtgdSignals.SelectedIndex = DtgdSignals.Items.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Событие нажатие кнопки игнорировать
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы</param>
        private void BtnIgnore_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdSignals.SelectedItems.Count > 0)
            {
                // Walks the selection backwards, because each Remove also drops the row from
                // SelectedItems.
                for (int i = DtgdSignals.SelectedItems.Count - 1; i >= 0; i--)
                {
                    var model = DtgdSignals.SelectedItems[i] as NoticeRobotSovetnicModel;
                    if (model != null)
                    {
                        model.CommonFunction.AddNewPersonalLog(model.Brm,
                                                               "Полуавтоматический режим. Сигнал, поданный в " +
                                                               model.TradeModel.Date.ToLongTimeString() +
                                                               ", проигнорирован");
                    }

                    // Removal happens even when the cast gives null; only the log entry is
                    // skipped.
                    _noticeRobotSovetnicList.Remove(DtgdSignals.SelectedItems[i] as NoticeRobotSovetnicModel);
                }

                // Selection was cleared by the removals, so the title shows 0 until a row is
                // selected again.
                Title = "Сигналы - полуавтоматический режим (" + 0 + "/" +
                        DtgdSignals.Items.Count + ")";
                if (DtgdSignals.Items.Count > 0)
                {
                    DtgdSignals.SelectedIndex = DtgdSignals.Items.Count - 1;
                }
            }

            // Closes the window when the last signal has been ignored.
            if (_noticeRobotSovetnicList.Count == 0)
            {
                Close();
            }
        }

        /// <summary>
        /// Событие выбора типа заявки
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы</param>
        private void CmbxTypeOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs each time the order type changes, whether the user picks it or CmbxSelect sets
            // it.
            EnableTxbxSlippage((EnumTypeOrder)CmbxTypeOrder.SelectedItem == EnumTypeOrder.Market);
        }

        /// <summary>
        /// Активировать рыночную заявку
        /// </summary>
        /// <param name="enable">да/нет</param>
        private void EnableTxbxSlippage(bool enable)
        {
            // Enables the slippage box for true and disables it for false.
            TxbxSlippage.IsEnabled = enable;
        }
    }
}
