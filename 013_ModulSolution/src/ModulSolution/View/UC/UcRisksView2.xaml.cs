/*
 * Lets the user view, add, edit and delete a robot's risk conditions in a grid without touching
 * the stored model until SaveParam runs. LoadParam deep-clones the conditions into _list, which is
 * the grid's ItemsSource, and every grid and button handler changes only that copy. SaveParam
 * merges _list back into a RiskRobotModel by NameGuid and deletes entries the user removed. An
 * empty _nameModul gives full editing; "DealsRM" limits loading, dialogs and deletion to the four
 * portfolio risk types; any other name shows the portfolio types, but the add and edit handlers do
 * nothing.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Adapter.Config;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;
using BelbeNor.CommonSettings;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ClassControlsAndStyle.Dialogs;
using DevExpress.Xpf.Core;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Interaction logic for UcRisksView2.xaml
    /// </summary>
    public partial class UcRisksView2 : UserControl
    {
        public UcRisksView2()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Working copy bound to the grid. Edits reach the model only through SaveParam.
        /// </summary>
        private ObservableCollection<RiskModel> _list = new ObservableCollection<RiskModel>();

        private RiskRobotModel _riskModel;

        private MainSettingsModel _mainSetting;

        /// <summary>
        /// Stays null when the RiskRobotModel overload of LoadParam is used.
        /// </summary>
        private BaseRobotModel _brm;

        /// <summary>
        /// Mode switch: empty means all conditions; "DealsRM" means the portfolio-only view.
        /// </summary>
        private string _nameModul = "";

        public void LoadParam(BaseRobotModel brm, MainSettingsModel mainSetting, string name = "")
        {
            _brm = brm;
            _riskModel = brm.RiskRobotModel;
            _mainSetting = mainSetting;
            _nameModul = name;

            if (string.IsNullOrEmpty(_nameModul))
            {
                // The deep clone lets edits and deletions in the grid leave the model untouched if
                // SaveParam is never called.
                _list = (ObservableCollection<RiskModel>)ConfigTermins.DeepClone(_riskModel.Conditions);
            }
            else
            {
                // Named mode keeps only the four portfolio types. The remaining conditions are
                // left out of the grid, and SaveParam's "DealsRM" pass never deletes them.
                foreach (var br in ((ObservableCollection<RiskModel>)ConfigTermins.DeepClone(_riskModel.Conditions)))
                {
                    if (br.TypeRisk == EnumRisk.PORTFEL_FUTURES || br.TypeRisk == EnumRisk.PORTFEL ||
                        br.TypeRisk == EnumRisk.VALUE_PORTFEL || br.TypeRisk == EnumRisk.VALUE_PORTFEL_FUTURES)
                    {
                        // Appends to the existing _list instance rather than replacing it.
                        _list.Add(br);
                    }
                }
            }

            DtgdRisk.ItemsSource = _list;
        }

        public void LoadParam(RiskRobotModel rickModel, MainSettingsModel mainSetting)
        {
            _riskModel = rickModel;
            _mainSetting = mainSetting;

            // Appends clones to the current _list and leaves _nameModul unchanged, so SaveParam
            // later behaves as in its empty-name mode unless a name was set earlier.
            foreach (var br in ((ObservableCollection<RiskModel>)ConfigTermins.DeepClone(_riskModel.Conditions)))
            {
                _list.Add(br);
            }

            DtgdRisk.ItemsSource = _list;
        }

        /// <summary>
        /// When true, the dialogs are opened without the robot model.
        /// </summary>
        public bool IsPortfel { get; set; }

        public void SaveParam(RiskRobotModel riskModel)
        {
            // First pass runs an upsert keyed on NameGuid. Matches get their fields copied onto
            // the model's existing object, so that object stays in place. Unmatched rows,
            // including any with an empty NameGuid, are appended as the list object itself.
            foreach (var br in _list)
            {
                bool isAdd = true;
                foreach (var brr in riskModel.Conditions)
                {
                    // An empty NameGuid never counts as a match, so such rows are always added
                    // rather than merged.
                    if (!string.IsNullOrEmpty(brr.NameGuid) && brr.NameGuid == br.NameGuid)
                    {
                        brr.IsUse = br.IsUse;
                        brr.Action = br.Action;
                        brr.ActionString = br.ActionString;
                        brr.Change = br.Change;
                        brr.ChangeInt = br.ChangeInt;
                        brr.ClosePosAndKillOrders = br.ClosePosAndKillOrders;
                        brr.ConditionActivation = br.ConditionActivation;
                        brr.Pause = br.Pause;
                        brr.TimeEdnRisk = br.TimeEdnRisk;
                        brr.TimeStartRisk = br.TimeStartRisk;
                        brr.TypePointChange = br.TypePointChange;
                        brr.TypeRisk = br.TypeRisk;
                        brr.Name = br.Name;
                        isAdd = false;
                    }
                }

                if (isAdd)
                {
                    riskModel.Conditions.Add(br);
                }
            }

            if (string.IsNullOrEmpty(_nameModul))
            {
                // Walks backwards so that RemoveAt does not shift the indexes still to be visited.
                // Any condition whose NameGuid is missing from _list is treated as deleted by the
                // user. Rows appended in the first pass are the same objects, so they match
                // themselves and stay.
                for (int i = riskModel.Conditions.Count - 1; i >= 0; i--)
                {
                    var brr = riskModel.Conditions[i];
                    bool isDel = true;
                    foreach (var br in _list)
                    {
                        if (brr.NameGuid == br.NameGuid)
                        {
                            isDel = false;
                            break;
                        }
                    }

                    if (isDel)
                    {
                        riskModel.Conditions.RemoveAt(i);
                    }
                }
            }
            if (_nameModul == "DealsRM")
            {
                // Example: the model holds A (PORTFEL) and B (another type). Only A was loaded,
                // and the user deleted it. A is portfolio-typed and absent from _list, so it is
                // removed; B is kept because it was never shown.
                for (int i = riskModel.Conditions.Count - 1; i >= 0; i--)
                {
                    var brr = riskModel.Conditions[i];
                    bool isDel = true;
                    foreach (var br in _list)
                    {
                        if (brr.NameGuid == br.NameGuid)
                        {
                            isDel = false;
                            break;
                        }
                    }

                    if (brr.TypeRisk == EnumRisk.PORTFEL_FUTURES || brr.TypeRisk == EnumRisk.PORTFEL ||
                        brr.TypeRisk == EnumRisk.VALUE_PORTFEL || brr.TypeRisk == EnumRisk.VALUE_PORTFEL_FUTURES)
                    {
                        if (isDel)
                        {
                            riskModel.Conditions.RemoveAt(i);
                        }
                    }
                }
            }
        }

        private void MnitEditRobot_OnClick(object sender, RoutedEventArgs e)
        {
            // Editing needs exactly one selected RiskModel row. The dialog receives the grid's own
            // object, and its result is not checked.
            if (DtgdRisk.SelectedItems.Count == 1 && DtgdRisk.SelectedItem is RiskModel)
            {
                if (string.IsNullOrEmpty(_nameModul))
                {
                    if (!IsPortfel)
                    {
                        var winAdd = new AddNewRisk2(_brm, DtgdRisk.SelectedItem as RiskModel, _mainSetting);
                        winAdd.ShowDialog();
                    }
                    else
                    {
                        var winAdd = new AddNewRisk2(DtgdRisk.SelectedItem as RiskModel, _mainSetting);
                        winAdd.ShowDialog();
                    }
                }
                else
                {
                    // Any other non-empty name opens nothing.
                    if (_nameModul == "DealsRM")
                    {
                        var winAdd = new AddNewRisk2(DtgdRisk.SelectedItem as RiskModel, _mainSetting, "DealsRM");
                        winAdd.ShowDialog();
                    }
                }
            }
        }

        private void MnitDelRobot_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdRisk.SelectedItems.Count > 0)
            {
                var dialog = new DialogOkCancel("Вы действительно хотите удалить выделенные строки?",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                if (dialog.Result == MessageBoxResult.OK)
                {
                    // Removing from _list also drops the row from SelectedItems. Counting down
                    // lets each remaining index still point at a selected row.
                    for (int i = DtgdRisk.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        _list.Remove(DtgdRisk.SelectedItems[i] as RiskModel);
                    }
                }
            }
        }


        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            // The new object joins _list only if the dialog returns true, so a cancelled dialog
            // leaves the grid unchanged.
            var risk = new RiskModel();

            if (string.IsNullOrEmpty(_nameModul))
            {
                AddNewRisk2 winAdd;
                if (!IsPortfel)
                {
                    // _brm is given to the dialog only in the non-portfolio, full-edit mode.
                    winAdd = new AddNewRisk2(_brm, risk, _mainSetting);
                    winAdd.ShowDialog();
                }
                else
                {
                    winAdd = new AddNewRisk2(risk, _mainSetting);
                    winAdd.ShowDialog();
                }

                if (winAdd.DialogResult == true)
                {
                    _list.Add(risk);
                }
            }
            else
            {
                // In "DealsRM" mode, the dialog is told the module name so it can work within that
                // view.
                if (_nameModul == "DealsRM")
                {
                    var winAdd = new AddNewRisk2(risk, _mainSetting, "DealsRM");
                    winAdd.ShowDialog();
                    if (winAdd.DialogResult == true)
                    {
                        _list.Add(risk);
                    }
                }
            }

           
        }

        /// <summary>
        /// Same flow as the context-menu delete: confirm once, then remove all selected rows from
        /// the working copy only.
        /// </summary>
        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdRisk.SelectedItems.Count > 0)
            {
                var dialog = new DialogOkCancel("Вы действительно хотите удалить выделенные строки?",
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                if (dialog.Result == MessageBoxResult.OK)
                {
                    for (int i = DtgdRisk.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        _list.Remove(DtgdRisk.SelectedItems[i] as RiskModel);
                    }
                }
            }
        }

        /// <summary>
        /// Double-click repeats the edit rules of the context-menu item and does nothing if the
        /// sender is not a DataGrid.
        /// </summary>
        private void DtgdRisk_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dtg = sender as DataGrid;

            if (dtg != null)
            {
                if (dtg.SelectedItems.Count == 1 && dtg.SelectedItem is RiskModel)
                {
                    if (string.IsNullOrEmpty(_nameModul))
                    {
                        if (!IsPortfel)
                        {
                            var winAdd = new AddNewRisk2(_brm, dtg.SelectedItem as RiskModel, _mainSetting);
                            winAdd.ShowDialog();
                        }
                        else
                        {
                            var winAdd = new AddNewRisk2(DtgdRisk.SelectedItem as RiskModel, _mainSetting);
                            winAdd.ShowDialog();
                        }
                    }
                    else
                    {
                        if (_nameModul == "DealsRM")
                        {
                            var winAdd = new AddNewRisk2(DtgdRisk.SelectedItem as RiskModel, _mainSetting, "DealsRM");
                            winAdd.ShowDialog();
                        }
                    }
                         
                }
            }
        }
    }
}
