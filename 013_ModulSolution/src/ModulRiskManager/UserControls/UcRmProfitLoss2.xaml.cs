/*
 * Edits a robot's main risk conditions: drawdown block, profit target, minimum account money,
 * profit defense and trailing profit. These are stored as named RiskModel entries in
 * robot.RiskRobotModel.Conditions. LoadParam copies the matching entries into the text boxes,
 * check boxes and combo boxes. SaveParam writes the controls back, first creating all five entries
 * when the list is empty. Entries are found only by comparing Name with the CfgModulRm constants,
 * and two combo boxes pick the calculation type, with selection handlers that rewrite the unit
 * shown in the labels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ex.UI.Kit;
using ModulRiskManager.Config;
using ScriptSolution.Model;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;
using BelbeNor.Config;

namespace ModulRiskManager.UserControls
{
    public partial class UcRmProfitLoss2
    {
        /// <summary>
        /// Each combo box offers the single choice Steps and selects it, so SaveParam's casts of
        /// SelectedItem have a value to work on.
        /// </summary>
        public UcRmProfitLoss2()
        {

            InitializeComponent();

            CmbxTypeCalcDd.ItemsSource = new List<EnumRiskTypeChange>()
        {
            EnumRiskTypeChange.Steps
        };
            CmbxTypeCalcDd.SelectedIndex = 0;


            CmbxTypeCalcProfit.ItemsSource = new List<EnumRiskTypeChange>()
        {
            EnumRiskTypeChange.Steps
        };
            CmbxTypeCalcProfit.SelectedIndex = 0;
        }

        /// <summary>
        /// Walks every condition and fills the controls of each one whose Name matches a known
        /// constant. Names that match none are ignored, and controls with no matching condition
        /// keep their current text. If two conditions share a name, the later one wins.
        /// </summary>
        public void LoadParam(BaseRobotModel robot)
        {

            foreach (var item in robot.RiskRobotModel.Conditions)
            {

                if (item.Name == CfgModulRm.MainRiskDd)
                {
                    CmbxTypeCalcDd.SelectedItem = item.TypePointChange;
                    TxbxDdBlock.Text = item.Change.ToString();
                }

                if (item.Name == CfgModulRm.MainRiskProfit)
                {
                    CmbxTypeCalcProfit.SelectedItem = item.TypePointChange;
                    TxbxProfit.Text = item.Change.ToString();
                }

                // Defense and trailing entries carry two numbers: ConditionActivation goes to the
                // activation box and Change to the offset box.
                if (item.Name == CfgModulRm.MainRiskDefenseProfit)
                {
                    ChbxActiveDefenseProfit.IsChecked = item.IsUse;
                    TxbxDefendProfitActivation.Text = item.ConditionActivation.ToString();
                    TxbxDefendProfitOtstup.Text = item.Change.ToString();
                }

                if (item.Name == CfgModulRm.MainRiskTrelling)
                {
                    ChbxActiveTrallingProfit.IsChecked = item.IsUse;
                    TxbxTrallingProfitTypeCalcActivation.Text = item.ConditionActivation.ToString();
                    TxbxTrallingProfitTypeCalcOtstup.Text = item.Change.ToString();
                }

                if (item.Name == CfgModulRm.MainRiskMoneyOnAccount)
                {
                    TxbxMinLevelMoneyOnAccount.Text = item.Change.ToString();
                }
            }

        }

        /// <summary>
        /// Applies the control values to the robot's conditions in place. The SelectedItem of each
        /// combo box is cast to EnumRiskTypeChange, so both need a selection when this runs.
        /// </summary>
        public void SaveParam(BaseRobotModel robot)
        {
            // Every entry is parsed before any condition is added or changed.
            System.Convert.ToDouble(TxbxDdBlock.Text);
            // A box holding text that is not a number throws FormatException in these checks, so
            // the method leaves before any condition is added or changed.
            System.Convert.ToDouble(TxbxProfit.Text);
            System.Convert.ToDouble(TxbxMinLevelMoneyOnAccount.Text);
            System.Convert.ToDouble(TxbxDefendProfitOtstup.Text);
            System.Convert.ToDouble(TxbxDefendProfitActivation.Text);
            System.Convert.ToDouble(TxbxTrallingProfitTypeCalcOtstup.Text);
            System.Convert.ToDouble(TxbxTrallingProfitTypeCalcActivation.Text);

            //Если список робота пуст
            if (robot.RiskRobotModel.Conditions.Count == 0)
            {
                // Only an empty list gets the five default entries; a list that already has
                // entries but lacks one of these names gets nothing added. The loop below then
                // overwrites these values, so for example the drawdown entry's IsUse = true is
                // replaced by the epsilon test.
                robot.RiskRobotModel.Conditions.Add(new RiskModel
                {
                    IsUse = true,
                    Name = CfgModulRm.MainRiskDd,
                    Change = System.Convert.ToDouble(TxbxDdBlock.Text),
                    TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcDd.SelectedItem,
                    Action = EnumRiskAction.StopToEndTimeRisk,
                    TimeEdnRisk = new System.DateTime(2017, 1, 1, 23, 59, 59),
                    TypeRisk = EnumRisk.RiskBlockDD,
                    ClosePosAndKillOrders = true,
                    ActionString = EnumRisk.RiskBlockDD.ToString()
                });

                robot.RiskRobotModel.Conditions.Add(new RiskModel
                {
                    IsUse = true,
                    Name = CfgModulRm.MainRiskProfit,
                    Change = System.Convert.ToDouble(TxbxProfit.Text),
                    TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem,
                    Action = EnumRiskAction.StopToEndTimeRisk,
                    TimeEdnRisk = new System.DateTime(2017, 1, 1, 23, 59, 59),
                    TypeRisk = EnumRisk.RiskCurPos,
                    ClosePosAndKillOrders = true,
                    ActionString = EnumRisk.RiskCurPos.ToString()
                });

                // The account-money entry takes its TypePointChange from the profit combo box, as
                // do the defense and trailing entries.
                robot.RiskRobotModel.Conditions.Add(new RiskModel
                {
                    IsUse = true,
                    Name = CfgModulRm.MainRiskMoneyOnAccount,
                    Change = System.Convert.ToDouble(TxbxMinLevelMoneyOnAccount.Text),
                    TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem,
                    Action = EnumRiskAction.StopToEndTimeRisk,
                    TimeEdnRisk = new System.DateTime(2017, 1, 1, 23, 59, 59),
                    TypeRisk = EnumRisk.RiskMoneyOnAccounManager,
                    ClosePosAndKillOrders = true,
                    ActionString = EnumRisk.RiskMoneyOnAccounManager.ToString()
                });



                // IsChecked is a nullable bool, and Convert.ToBoolean turns a null (indeterminate)
                // state into false.
                robot.RiskRobotModel.Conditions.Add(new RiskModel
                {
                    IsUse = System.Convert.ToBoolean(ChbxActiveDefenseProfit.IsChecked),
                    Name = CfgModulRm.MainRiskDefenseProfit,
                    Change = System.Convert.ToDouble(TxbxDefendProfitOtstup.Text),
                    ConditionActivation = System.Convert.ToDouble(TxbxDefendProfitActivation.Text),
                    TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem,
                    Action = EnumRiskAction.StopToEndTimeRisk,
                    TimeEdnRisk = new System.DateTime(2017, 1, 1, 23, 59, 59),
                    TypeRisk = EnumRisk.RiskSecurityProfitPoint,
                    ClosePosAndKillOrders = true,
                    ActionString = EnumRisk.RiskSecurityProfitPoint.ToString()
                });



                robot.RiskRobotModel.Conditions.Add(new RiskModel
                {
                    IsUse = System.Convert.ToBoolean(ChbxActiveTrallingProfit.IsChecked),
                    Name = CfgModulRm.MainRiskTrelling,
                    Change = System.Convert.ToDouble(TxbxTrallingProfitTypeCalcOtstup.Text),
                    ConditionActivation = System.Convert.ToDouble(TxbxTrallingProfitTypeCalcActivation.Text),
                    TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem,
                    Action = EnumRiskAction.StopToEndTimeRisk,
                    TimeEdnRisk = new System.DateTime(2017, 1, 1, 23, 59, 59),
                    TypeRisk = EnumRisk.TrallingProfit,
                    ClosePosAndKillOrders = true,
                    ActionString = EnumRisk.TrallingProfit.ToString()
                });
            }

            // Updates every condition by name, including entries just added, so a fresh list and
            // an existing one end in the same state.
            foreach (var item in robot.RiskRobotModel.Conditions)
            {

                if (item.Name == CfgModulRm.MainRiskDd)
                {
                    item.TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcDd.SelectedItem;
                    item.Change = System.Convert.ToDouble(TxbxDdBlock.Text);
                    item.TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcDd.SelectedItem;

                    // Drawdown is active whenever its magnitude exceeds MyEpsilon, so -500 or 500
                    // enables it and 0 disables it.
                    item.IsUse =
                          (System.Math.Abs(item.Change) > CfgBelbeNor.MyEpsilon);

                }

                if (item.Name == CfgModulRm.MainRiskProfit)
                {
                    item.TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem;
                    item.Change = System.Convert.ToDouble(TxbxProfit.Text);
                    item.TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem;

                    // Profit tests the signed value instead: 500 enables it, while 0 or -500
                    // disables it.
                    item.IsUse =
                                     (item.Change > CfgBelbeNor.MyEpsilon);

                }

                if (item.Name == CfgModulRm.MainRiskDefenseProfit)
                {
                    // Defense and trailing follow their check boxes rather than their numbers, so
                    // a zero offset with the box ticked stays active.
                    item.IsUse = System.Convert.ToBoolean(ChbxActiveDefenseProfit.IsChecked);
                    item.ConditionActivation =
                        System.Convert.ToDouble(TxbxDefendProfitActivation.Text);
                    item.Change = System.Convert.ToDouble(TxbxDefendProfitOtstup.Text);
                    item.TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem;
                }

                if (item.Name == CfgModulRm.MainRiskTrelling)
                {
                    item.IsUse = System.Convert.ToBoolean(ChbxActiveTrallingProfit.IsChecked);
                    item.ConditionActivation =
                        System.Convert.ToDouble(TxbxTrallingProfitTypeCalcActivation.Text);
                    item.Change = System.Convert.ToDouble(TxbxTrallingProfitTypeCalcOtstup.Text);
                    item.TypePointChange = (EnumRiskTypeChange)CmbxTypeCalcProfit.SelectedItem;
                }

                if (item.Name == CfgModulRm.MainRiskMoneyOnAccount)
                {
                    item.Change = System.Convert.ToDouble(TxbxMinLevelMoneyOnAccount.Text);
                    // Minimum account money is active only when the amount is above MyEpsilon, so
                    // zero or a negative amount disables it.
                    item.IsUse = item.Change > CfgBelbeNor.MyEpsilon;

                }
            }
        }

        /// <summary>
        /// Acts only when the sender is an ExComboBox that has a selection. The null check keeps
        /// the unboxing to the enum from throwing.
        /// </summary>
        private void CmbxTypeCalcProfit_SelectedChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox comboBox)
            {


                if (comboBox.SelectedItem != null)
                {
                    var type = (EnumRiskTypeChange)comboBox.SelectedItem;
                    SetTypeToControl(type);
                }
            }
        }

        /// <summary>
        /// Sets the unit in the five profit-side labels: Steps shows the money unit, and any other
        /// type shows a percent sign.
        /// </summary>
        private void SetTypeToControl(EnumRiskTypeChange type)
        {
            TxblProfit.Text = "Прибыль, " + (type == EnumRiskTypeChange.Steps ? "деньги" : "%");
            TxblPriceActivationTrallingProfit.Text = "Активация, " + (type == EnumRiskTypeChange.Steps ? "деньги" : "%");
            TxblTrallingProfitOtstup.Text = "Отступ, " + (type == EnumRiskTypeChange.Steps ? "деньги" : "%");
            TxblDefenseProfitActivation.Text = "Активация, " + (type == EnumRiskTypeChange.Steps ? "деньги" : "%");
            TxblDefenseProfitOtstup.Text = "Уровень защиты, " + (type == EnumRiskTypeChange.Steps ? "деньги" : "%");
        }

        /// <summary>
        /// Follows the same pattern as the profit handler but updates only the drawdown label.
        /// </summary>
        private void CmbxTypeCalcDd_SelectedChanged(object sender, RoutedEventArgs e)
        {
            if (sender is ExComboBox comboBox)
            {
                if (comboBox.SelectedItem != null)
                {
                    var type = (EnumRiskTypeChange)comboBox.SelectedItem;
                    SetTypeToControlDd(type);
                }
            }
        }

        private void SetTypeToControlDd(EnumRiskTypeChange type)
        {
            TxblDd.Text = "Просадка, " + (type == EnumRiskTypeChange.Steps ? "деньги" : "%");
        }
    }
}
