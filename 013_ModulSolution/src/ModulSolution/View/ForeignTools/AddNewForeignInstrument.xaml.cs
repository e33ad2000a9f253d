/*
 * Fills an instrument-editing window from a ForeignInstrumentModel and, on Save, validates the
 * inputs and writes them back into that same model. The constructor loads the list choices from
 * CfgBelbeNor and copies the model's values into the controls. BtnSave_Click sets DialogResult
 * true only after every check passes. Expiry, minimum step, margin and strike are read back only
 * for FUT and OPT, the types for which the type-change handler enables those inputs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ex.UI.Kit;
using BelbeNor;
using BelbeNor.Config;
using PRIVALIN.Resources;
using Adapter.Config;
using ClassControlsAndStyle.Dialogs;

namespace ModulSolution.View.ForeignTools
{
    public partial class AddNewForeignInstrument
    {
        private ForeignInstrumentModel _instr;

        public AddNewForeignInstrument(ForeignInstrumentModel instr)
        {
            InitializeComponent();
            _instr = instr;
            CmbxCurrencyType.ItemsSource = CfgBelbeNor.IbTwsListCurrency;
            CmbxCurrencyType.SelectedIndex = 0;

            CmbxTypeInstrument.ItemsSource = CfgBelbeNor.IbTwsListTypeInstrument;
            CmbxTypeInstrument.SelectedIndex = 0;

            TxbxCodeInstrument.Text = _instr.Symbol;
            TxbxSymbolIqFeed.Text = _instr.SymbolIqFeed;

            // Today is the fallback when the model holds no expiry string.
            DtpcDateExpire.SelectedDate = DateTime.Now;
            if (!string.IsNullOrEmpty(_instr.DateExpire))
            {
                // Reads the stored expiry as yyyyMMdd: characters 0-3 are the year, 4-5 the month
                // and 6-7 the day, the same layout BtnSave_Click writes.
                DtpcDateExpire.SelectedDate = new DateTime(Convert.ToInt32(_instr.DateExpire.Substring(0, 4)), Convert.ToInt32(_instr.DateExpire.Substring(4, 2)), Convert.ToInt32(_instr.DateExpire.Substring(6, 2)));
            }
            if (!string.IsNullOrEmpty(_instr.Exchange))
            {
                // Exchange is set here and read back on save through Text rather than through
                // SelectedItem.
                CmbxExchange.Text = _instr.Exchange;
            }
            if (!string.IsNullOrEmpty(_instr.PrimaryExchange))
            {
                TxbxPrimaryExchange.Text = _instr.PrimaryExchange;
            }
            if (!string.IsNullOrEmpty(_instr.Currency))
            {
                CmbxCurrencyType.SelectedItem = _instr.Currency;
            }
            if (!string.IsNullOrEmpty(_instr.TypeInstrument))
            {
                CmbxTypeInstrument.SelectedItem = _instr.TypeInstrument;
            }

            TxbxMinStep.Text = _instr.MinStep.ToString();
            TxbxMargin.Text = _instr.Margin.ToString();
            TxbxStrike.Text = _instr.Strike.ToString();
            TxbxMultiplier.Text = _instr.Multiplier;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TxbxCodeInstrument.Text))
            {
                // Save stops here with the window still open, and nothing has yet been written to
                // the model.
                new DialogMessage(LanguageModel.GetString(LanguageIBTWSKeys.MessageSymbolNotEmptyKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }
            if (string.IsNullOrEmpty(CmbxExchange.Text))
            {
                new DialogMessage(LanguageModel.GetString(LanguageIBTWSKeys.MessageExchangeNotEmptyKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }
            _instr.Symbol = TxbxCodeInstrument.Text;
            _instr.SymbolIqFeed = TxbxSymbolIqFeed.Text;

            // An empty data-feed symbol falls back to the main symbol, which was checked non-empty
            // above.
            if (string.IsNullOrEmpty(_instr.SymbolIqFeed))
            {
                _instr.SymbolIqFeed = _instr.Symbol;
            }

            _instr.Currency = CmbxCurrencyType.SelectedItem.ToString();
            _instr.Exchange = CmbxExchange.Text.ToString();
            _instr.PrimaryExchange = TxbxPrimaryExchange.Text.ToString();
            _instr.TypeInstrument = CmbxTypeInstrument.SelectedItem.ToString();
            // Only futures and options take expiry, step, margin and strike; for other types these
            // model fields keep whatever they held.
            if (_instr.TypeInstrument == "FUT" || _instr.TypeInstrument == "OPT")
            {
                var dt = DtpcDateExpire.SelectedDate ?? DateTime.Now;
                _instr.DateSelectExpire = dt;
                // Zero-pads month and day to two digits: month 3 and day 7 give "03" and "07", so
                // the string is the four-digit year followed by "0307", eight characters that the
                // constructor can parse back.
                _instr.DateExpire = dt.Year + (dt.Month < 10 ? @"0" + dt.Month : dt.Month.ToString()) + (dt.Day < 10 ? @"0" + dt.Day : dt.Day.ToString());
                _instr.MinStep = ConfigTermins.ConvertToDoubleMy(TxbxMinStep.Text);
                if (_instr.MinStep <= 0)
                {
                    new DialogMessage(LanguageModel.GetString(LanguageIBTWSKeys.MessageStepPriceNotZeroKey), LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                    return;
                }
                _instr.Margin = ConfigTermins.ConvertToDoubleMy(TxbxMargin.Text);
                // Strike is also read for FUT, whose strike box is disabled, so it keeps the value
                // the constructor loaded.
                _instr.Strike = ConfigTermins.ConvertToDoubleMy(TxbxStrike.Text);
            }
            _instr.Multiplier = TxbxMultiplier.Text.ToString();
            // True tells the caller the model was updated; BtnCancel_Click closes without setting
            // it.
            DialogResult = true;
            Close();
        }

        private void CmbxTypeInstrument_SelectedChanged(object sender, RoutedEventArgs e)
        {
            // All four type-dependent inputs start disabled, then FUT and OPT re-enable expiry,
            // step and margin, and only OPT also re-enables strike.
            DtpcDateExpire.IsEnabled = false;
            TxbxMinStep.IsEnabled = false;
            TxbxMargin.IsEnabled = false;
            TxbxStrike.IsEnabled = false;
            var combobox = sender as ExComboBox;
            if (combobox != null)
            {
                var a = combobox.SelectedItem.ToString();
                if (a == "FUT" || a == "OPT")
                {
                    DtpcDateExpire.IsEnabled = true;
                    TxbxMinStep.IsEnabled = true;
                    TxbxMargin.IsEnabled = true;
                }
                if (a == "OPT")
                {
                    TxbxStrike.IsEnabled = true;
                }
            }
        }
    }
}
