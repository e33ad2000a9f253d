/*
 * Edits a robot's daily and monthly profit-fixation and trailing-profit risk conditions in a grid.
 * LoadParam copies the model's conditions of those four types into a local observable list that
 * the grid shows. The add, edit, delete and double-click handlers change only that list, through
 * the AddNewDealRisk dialog and a confirmation dialog. SaveParam must be called to push the list
 * back: it updates conditions with a matching NameGuid, appends new ones and removes profit-type
 * conditions the user deleted, leaving conditions of other types untouched.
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
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;

namespace ModulRiskManager.UserControls;

/// <summary>
/// Interaction logic for UcRmDeals.xaml
/// </summary>
public partial class UcRmDeals : UserControl
{
    /// <summary>
    /// Working copy shown in the grid; it holds clones rather than the model's own condition
    /// objects, except rows that SaveParam later appends as the same instances.
    /// </summary>
    private ObservableCollection<RiskModel> _list = new ObservableCollection<RiskModel>(); 
    
    private RiskRobotModel _riskModel;
    /// <summary>
    /// Passed on to every AddNewDealRisk dialog opened from this control.
    /// </summary>
    private AllTerminals _allTerminals;
    
    public UcRmDeals()
    {
        InitializeComponent();
    }

    public void LoadParam(RiskRobotModel riskModel, AllTerminals allTerminals)
    {
        _riskModel = riskModel;
        _allTerminals = allTerminals;
        
        
        // Because of the deep clone, grid edits do not reach riskModel.Conditions until SaveParam
        // copies them back, so leaving without saving keeps the model as it was.
        foreach (var item in (ObservableCollection<RiskModel>) ConfigTermins.DeepClone(_riskModel.Conditions))
        {
            if (item.TypeRisk == EnumRisk.LimitProfitFixationForDay ||
                item.TypeRisk == EnumRisk.LimitTrailingProfitForDay ||
                item.TypeRisk == EnumRisk.LimitProfitFixationForMounth ||
                item.TypeRisk == EnumRisk.LimitTrailingProfitForMounth)
            {
                _list.Add(item);
            }
        }
        
        DtgdRisk.ItemsSource = _list;
    }

    public void SaveParam(RiskRobotModel riskModel)
    {
        foreach (var item in _list)
        {
            // A list item counts as new when no existing condition shares its NameGuid; for
            // example, a row created with BtnAdd is appended as that same object.
            var isNew = true;
            
            foreach (var riskItem in riskModel.Conditions)
            {
                if(riskItem.NameGuid == item.NameGuid)
                {
                    riskItem.IsUse = item.IsUse;
                    riskItem.Action = item.Action;
                    riskItem.ActionString = item.ActionString;
                    riskItem.Change = item.Change;
                    riskItem.ChangeInt = item.ChangeInt;
                    riskItem.ClosePosAndKillOrders = item.ClosePosAndKillOrders;
                    riskItem.ConditionActivation = item.ConditionActivation;
                    riskItem.Pause = item.Pause;
                    riskItem.TimeEdnRisk = item.TimeEdnRisk;
                    riskItem.TimeStartRisk = item.TimeStartRisk;
                    riskItem.TypePointChange = item.TypePointChange;
                    riskItem.TypeRisk = item.TypeRisk;
                    riskItem.Name = item.Name;
                    isNew = false;
                }
            }

            if (isNew)
            {
                riskModel.Conditions.Add(item);
            }
        }

        // Walks backwards so that RemoveAt(i) only shifts elements that were already checked.
        for (var i = riskModel.Conditions.Count - 1; i >= 0; i--)
        {
            var itemRiskModelRemove = riskModel.Conditions[i];
            var isRemove = true;
            
            foreach (var item in _list)
            {
                if (itemRiskModelRemove.NameGuid == item.NameGuid)
                {
                    isRemove = false;
                    break;
                }
            }

            // Only the four types this control shows may be removed, and a condition of any other
            // type is kept even though it never appears in _list. For example, with conditions
            // [day fixation A, other type B] and A deleted from the grid, A is removed and B
            // stays.
            if (itemRiskModelRemove.TypeRisk == EnumRisk.LimitProfitFixationForDay ||
                itemRiskModelRemove.TypeRisk == EnumRisk.LimitTrailingProfitForDay ||
                itemRiskModelRemove.TypeRisk == EnumRisk.LimitProfitFixationForMounth ||
                itemRiskModelRemove.TypeRisk == EnumRisk.LimitTrailingProfitForMounth)
            {
                if (isRemove)
                {
                    riskModel.Conditions.RemoveAt(i);
                }
            }
        }
    }

    private void MnitEditRobot_OnClick(object sender, RoutedEventArgs e)
    {
        // Passes the selected list object itself, so any change the dialog makes to it shows up in
        // _list; the dialog result is not checked.
        if (DtgdRisk.SelectedItems.Count == 1 && DtgdRisk.SelectedItem is RiskModel)
        {
            var dialog = new AddNewDealRisk((DtgdRisk.SelectedItem as RiskModel), _allTerminals);
            dialog.ShowDialog();
        }
    }

    private void MnitDelRobot_OnClick(object sender, RoutedEventArgs e)
    {
        if (DtgdRisk.SelectedItems.Count > 0)
        {
            var message = new DialogOkCancel("Вы действительно хотите удалить выделенные строки?",
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

            if (message.Result == MessageBoxResult.OK)
            {
                // Goes from the last selected index down so that the indexes stay valid if the
                // selection shrinks as rows leave the list.
                for (int i = DtgdRisk.SelectedItems.Count - 1; i >= 0; i--)
                {
                    _list.Remove(DtgdRisk.SelectedItems[i] as RiskModel);
                }
            }
        }
    }

    private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
    {
        var riskModel = new RiskModel();
        var dialog = new AddNewDealRisk(riskModel, _allTerminals);
        dialog.ShowDialog();

        // A cancelled or closed dialog gives false here, and the new model is discarded.
        if (dialog.DialogResult.GetValueOrDefault())
        {
            _list.Add(riskModel);
        }
    }

    /// <summary>
    /// Same confirm-and-remove steps as MnitDelRobot_OnClick, reached from a button.
    /// </summary>
    private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
    {
        if (DtgdRisk.SelectedItems.Count > 0)
        {
            var message = new DialogOkCancel("Вы действительно хотите удалить выделенные строки?",
                LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));

            if (message.Result == MessageBoxResult.OK)
            {
                for (int i = DtgdRisk.SelectedItems.Count - 1; i >= 0; i--)
                {
                    _list.Remove(DtgdRisk.SelectedItems[i] as RiskModel);
                }
            }
        }
    }

    private void DtgdRisk_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        var dataGrid = sender as DataGrid;
        if (dataGrid != null)
        {
            // Acts only when exactly one RiskModel is selected, like the context-menu edit.
            if (dataGrid.SelectedItems.Count == 1 && dataGrid.SelectedItem is RiskModel)
            {
                var dialog = new AddNewDealRisk((dataGrid.SelectedItem as RiskModel), _allTerminals);
                dialog.ShowDialog();
            }
        }
    }
}
