/*
 * Dialog that edits one symbol limit in place. The constructor lists the terminal's securities in
 * the combo box and shows the limit's current symbol and money value. Save validates the input and
 * writes it back into the same SymbolLimitModel the caller passed. The caller sees the changes
 * through its own reference and through DialogResult being true, while Cancel leaves the object
 * untouched.
 */
using ClassControlsAndStyle.Dialogs;
using Ex.UI.Kit;
using PRIVALIN.Resources;
using ModulRiskManager.Config;
using ScriptSolution.Model;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Adapter;

namespace ModulRiskManager.View;

/// <summary>
/// Логика взаимодействия для AddNewInstrToRm.xaml
/// </summary>
public partial class AddNewInstrToRm : ExWindow
{
    private SymbolLimitModel _limit;
    public AddNewInstrToRm(AllTerminals terminal, SymbolLimitModel limit)
    {
        InitializeComponent();
        _limit = limit;
        CmbxSymbol.ItemsSource = terminal.GetSeccodeList();
        CmbxSymbol.SelectedIndex = 0;

        // A non-empty Symbol marks an existing entry, so the window switches to edit mode and
        // preselects that symbol; otherwise the first security stays selected.
        if (!String.IsNullOrEmpty(_limit.Symbol))
        {
            Title = "Редактирование актива";
            CmbxSymbol.SelectedItem = _limit.Symbol;
        }

        TxbxLimiMoney.Text = _limit.MoneyLimit.ToString();
    }

    private void CmbxRuleAlert_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ComboBox? item = sender as ComboBox;
        SetEnable(item, TxbxRuleAlertDecreaseLimit);
    }

    private void CmbxRuleNotice_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ComboBox? item = sender as ComboBox;
        SetEnable(item, TxbxRuleNoticeDecreaseLimit);
    }

    /// <summary>
    /// The text box is enabled only when the combo's selected text equals
    /// CfgModulRm.TypeRuleDecreaseLimit; a null combo, selection or box leaves it unchanged.
    /// </summary>
    private void SetEnable(ComboBox item, TextBox limit)
    {
        if (item != null && item.SelectedItem != null && limit != null)
        {
            limit.IsEnabled = item.SelectedItem.ToString() == CfgModulRm.TypeRuleDecreaseLimit;
        }
    }

    private void BtnSave_OnClick(object sender, RoutedEventArgs e)
    {
        if (CmbxSymbol.SelectedItem == null || String.IsNullOrEmpty(CmbxSymbol.SelectedItem.ToString()))
        {
            new DialogMessage("Поле актив не может быть пустым", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            return;
        }
        if (!double.TryParse(TxbxLimiMoney.Text, out double moneyLimit))
        {
            new DialogMessage("Некорректное значение лимита", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            return;
        }
        // Fields are written only after both checks pass, so rejected input leaves the passed
        // limit unchanged.
        _limit.Symbol = CmbxSymbol.SelectedItem.ToString();
        _limit.MoneyLimit = moneyLimit;

        DialogResult = true;
        Close();
    }

    private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
