/*
 * Edits a robot's per-instrument money limits and its overall money limit. LoadParam copies the
 * robot's symbol limits into a grid-bound list and shows LimitMoneyAll in a text box. The add,
 * edit and delete handlers change only that list, through the AddNewInstrToRm dialog. SaveParam
 * writes the list and the parsed text-box value back to the robot.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adapter;
using Adapter.Config;
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using ModulRiskManager.View;
using ScriptSolution.Model;
using BelbeNor;

namespace ModulRiskManager.UserControls;

/// <summary>
/// Interaction logic for UcRmInstrumentsLimits.xaml
/// </summary>
public partial class UcRmInstrumentsLimits : UserControl
{
    private AllTerminals _terminal;
    private ObservableCollection<SymbolLimitModel> _limitModels = new ObservableCollection<SymbolLimitModel>();
    
    public UcRmInstrumentsLimits()
    {
        InitializeComponent();
        // Binding once in the constructor works because LoadParam later fills this same observable
        // collection.
        DtgdInstrLimits.ItemsSource = _limitModels;
    }

    private void DtgdInstrLimits_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        var dataGrid = sender as DataGrid;
        if (dataGrid != null)
        {
            var model = dataGrid.SelectedItem as SymbolLimitModel;
            // The selected row object is handed to the dialog as is; the dialog result is not
            // checked.
            var dialog = new AddNewInstrToRm(_terminal, model);
            dialog.ShowDialog();
        }
    }
    
    /// <summary>Нажатие на кнопку добавления инструмента</summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button_AddRow_Click(object sender, RoutedEventArgs e)
    {
        var model = new SymbolLimitModel();
        var dialog = new AddNewInstrToRm(_terminal, model);
        // Only a confirmed dialog adds the row; otherwise the new model is dropped.
        if (dialog.ShowDialog().GetValueOrDefault())
        {
            _limitModels.Add(model);
        }
    }
    
    /// <summary>
    /// Кнопка удаления
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BtnDelete_Click(object sender, RoutedEventArgs e)
    {
        if (DtgdInstrLimits.SelectedItems.Count > 0)
        {
            var message = new DialogOkCancel("Вы действительно хотите удалить выделенные строки?",
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

            if (message.Result == MessageBoxResult.OK)
            {
                // Removes from the last selected index down so that indexes stay valid if the
                // selection shrinks as rows leave the list.
                for (int i = DtgdInstrLimits.SelectedItems.Count - 1; i >= 0; i--)
                {
                    _limitModels.Remove(DtgdInstrLimits.SelectedItems[i] as SymbolLimitModel);
                }
            }
        }
    }
    
    public void LoadParam(AllTerminals terminal, BaseRobotModel robot)
    {
        _terminal = terminal;
        
        // Only Symbol and MoneyLimit are copied, into fresh objects, so edits stay off
        // robot.SymbolLimits until SaveParam.
        foreach (var instrumentInit in robot.SymbolLimits)
        {
            _limitModels.Add(new SymbolLimitModel()
            {
                Symbol = instrumentInit.Symbol,
                MoneyLimit = instrumentInit.MoneyLimit
            });
        }

        TxbxLimitMoneyAll.Text = robot.LimitMoneyAll.ToString();
    }
    
    public void SaveParam(BaseRobotModel robot)
    {
        // Parsed before the limits are replaced, so a bad entry throws before this tab changes the robot.
        var limitMoneyAll = Convert.ToDouble(TxbxLimitMoneyAll.Text);

        // The robot's limits are replaced, not merged: afterwards it holds exactly the grid's
        // rows, as the same objects.
        robot.SymbolLimits.Clear();
        foreach (var instrument in _limitModels)
        {
            robot.SymbolLimits.Add(instrument);
        }
        
        robot.LimitMoneyAll = limitMoneyAll;
    }
}
