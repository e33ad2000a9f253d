/*
 * Dialog that edits a RiskModel in place. The constructor fills the type, unit and action combo
 * boxes with fixed choices, then Load copies the model's stored values over those defaults. As the
 * user picks, selection handlers enable the condition and pause fields and swap the help texts.
 * Save checks the pause and change values, writes every field back into the same RiskModel, builds
 * a readable ActionString and gives the model a GUID once, then closes with DialogResult true.
 * Cancel closes without touching the model.
 */
using ClassControlsAndStyle.Dialogs;
using Ex.UI.Kit;
using PRIVALIN.Resources;
using ScriptSolution.Model.ModelsForRobots;
using BelbeNor;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Adapter;

namespace ModulRiskManager.View;

/// <summary>
/// Логика взаимодействия для AddRiskModel.xaml
/// </summary>
public partial class AddRiskModel : ExWindow
{
    /// <summary>
    /// Set only by the two-argument constructor; the parameterless constructor leaves it null.
    /// </summary>
    private RiskModel _risk;
    
    #region Методы

    public AddRiskModel()
    {
        InitializeComponent();
    }

    public AddRiskModel(RiskModel risk, AllTerminals allTerminals)
    {
        InitializeComponent();
        // Taking the owner from the main settings ties this window to that application window.
        Owner = allTerminals.MainSettings.Owner;
        _risk = risk;
        // Each combo gets its list and a first selection before Load runs, so a model whose values
        // are None still opens with valid choices.
        CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>() { EnumRiskTypeChange.Steps };
        CmbxPointChange.SelectedIndex = 0;

        CmbxTypeRisk.ItemsSource = new List<EnumRisk>()
        {
            EnumRisk.GeneralProfit, EnumRisk.GeneralLoss, EnumRisk.TrallingProfit,
            EnumRisk.TrailingProfitForDay, EnumRisk.DefenseProfit, EnumRisk.DefenceProfitForDay
        };

        CmbxTypeRisk.SelectedIndex = 0;

        CmbxAction.ItemsSource = new List<EnumRiskAction>() { EnumRiskAction.PausaSeconds, EnumRiskAction.KillAllOrders, EnumRiskAction.StopToEndTimeRisk };
        CmbxAction.SelectedIndex = 0;

        TxbxName.Text = risk.Name;
        Load();
    }

    private void Load()
    {
        // None means the model has no stored choice yet, so the constructor's default selection is
        // kept.
        if (_risk.TypeRisk != EnumRisk.None)
        {
            CmbxTypeRisk.SelectedItem = _risk.TypeRisk;
        }

        if (_risk.TypePointChange != EnumRiskTypeChange.None)
        {
            CmbxPointChange.SelectedItem = _risk.TypePointChange;
        }


        if (_risk.Action != EnumRiskAction.None)
        {
            CmbxAction.SelectedItem = _risk.Action;
        }

        TxbxChange.Text = _risk.Change.ToString();
        TxbxChange.Text = _risk.ChangeInt.ToString();
        ChbxKillAllOrdersAndClose.IsChecked = _risk.ClosePosAndKillOrders;
        TxbxCondition.Text = _risk.ConditionActivation.ToString();
        TxbxPause.Text = _risk.Pause.ToString();
        // Only the time of day is shown; the date part of the stored DateTime is dropped.
        TxbxTimeEndRisk.Text = _risk.TimeEdnRisk.TimeOfDay.ToString();
        TxbxTimeStartRisk.Text = _risk.TimeStartRisk.TimeOfDay.ToString();

        // An end time of exactly midnight, as in a default DateTime, is displayed as 23:59:59, so
        // the shown window runs to the end of the day; the model itself is not changed here.
        if (_risk.TimeEdnRisk.TimeOfDay.Hours == 0)
        {
            if (_risk.TimeEdnRisk.TimeOfDay.Minutes == 0)
            {
                if (_risk.TimeEdnRisk.TimeOfDay.Seconds == 0)
                {
                    TxbxTimeEndRisk.Text = new DateTime(1970, 1, 1, 23, 59, 59).TimeOfDay.ToString();
                }
            }
        }
    }

    private void BtnSave_Click(object sender, RoutedEventArgs e)
    {
        // The pause must be positive only when the action is PausaSeconds; for other actions its
        // text is still parsed further down.
        if ((EnumRiskAction)CmbxAction.SelectedItem == EnumRiskAction.PausaSeconds)
        {
            if (Convert.ToInt32(TxbxPause.Text) <= 0)
            {
                new DialogMessage("Величина паузы должна быть больше нуля", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
                return;
            }
        }

        // The change text must hold a whole number above zero, because the same text is stored
        // both as ChangeInt and as Change.
        if (Convert.ToInt32(TxbxChange.Text) <= 0)
        {
            new DialogMessage("Изменение должно быть больше нуля", LanguageModel.GetString(LanguageDialogMessageKeys.CaptionAttentionKey));
            return;
        }

        // A model without an action is treated as new and switched on; a model being edited keeps
        // its current IsUse value.
        if (_risk.Action == EnumRiskAction.None)
        {
            _risk.IsUse = true;
        }

        _risk.Action = (EnumRiskAction)CmbxAction.SelectedItem;
        _risk.Change = Convert.ToDouble(TxbxChange.Text);
        _risk.ChangeInt = Convert.ToInt32(TxbxChange.Text);
        _risk.ClosePosAndKillOrders = Convert.ToBoolean(ChbxKillAllOrdersAndClose.IsChecked);
        _risk.ConditionActivation = Convert.ToDouble(TxbxCondition.Text);
        _risk.Pause = Convert.ToInt32(TxbxPause.Text);
        _risk.TypePointChange = (EnumRiskTypeChange)CmbxPointChange.SelectedItem;
        _risk.TypeRisk = (EnumRisk)CmbxTypeRisk.SelectedItem;
        // Convert.ToDateTime on a time-only text such as 23:59:59 yields the current date with
        // that time, so only the time part carries meaning.
        _risk.TimeEdnRisk = Convert.ToDateTime(TxbxTimeEndRisk.Text);
        _risk.TimeStartRisk = Convert.ToDateTime(TxbxTimeStartRisk.Text);
        _risk.Name = TxbxName.Text;
        // ActionString defaults to the enum name and is replaced with a readable text for two
        // actions, e.g. Pause = 30 gives "Пауза 30 сек.".
        _risk.ActionString = _risk.Action.ToString();

        if (_risk.Action == EnumRiskAction.StopToEndTimeRisk)
        {
            _risk.ActionString = "Остановить до " + _risk.TimeEdnRisk.TimeOfDay.ToString();
        }

        if (_risk.Action == EnumRiskAction.PausaSeconds)
        {
            _risk.ActionString = "Пауза " + _risk.Pause.ToString() + " сек.";
        }

        // The GUID is created only once, so editing an existing risk keeps its identity.
        if (string.IsNullOrEmpty(_risk.NameGuid))
        {
            _risk.NameGuid = Guid.NewGuid().ToString();
        }

        DialogResult = true;
        Close();
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
        // Closing without setting DialogResult makes ShowDialog return false, and no field of the
        // model has been changed.
        Close();
    }

    private void CmbxTypeRisk_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Both condition controls start disabled and are enabled only for the trailing and defense
        // types, so GeneralProfit and GeneralLoss leave the activation condition locked.
        TxbxCondition.IsEnabled = false;
        TxblCondition.IsEnabled = false;
        var cmbx = sender as ComboBox;

        if (cmbx != null && cmbx.SelectedItem != null)
        {
            SetTooltip((EnumRisk)cmbx.SelectedItem);

            if ((EnumRisk)cmbx.SelectedItem == EnumRisk.TrailingProfitForDay ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.TrallingProfit ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.DefenseProfit ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.DefenceProfitForDay)
            {
                TxbxCondition.IsEnabled = true;
                TxblCondition.IsEnabled = true;
            }

            // For every type in this list the unit combo is reset to Steps, which also discards a
            // unit chosen earlier.
            if ((EnumRisk)cmbx.SelectedItem == EnumRisk.GeneralProfit ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.GeneralLoss ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.TrailingProfitForDay ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.TrallingProfit ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.DefenseProfit ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.DefenceProfitForDay ||
                (EnumRisk)cmbx.SelectedItem == EnumRisk.Pause)
            {
                CmbxPointChange.ItemsSource = new List<EnumRiskTypeChange>() { EnumRiskTypeChange.Steps };
                CmbxPointChange.SelectedIndex = 0;
            }
        }
    }

    /// <summary>
    /// Fills the three help texts for the chosen type; types without a branch here, such as Pause
    /// or None, leave the previous texts in place. The trailing texts describe a stop that follows
    /// the profit peak: activate at 500 with offset 100 stops at 400, or at 413 after a peak of
    /// 513. The defense texts describe a fixed level instead.
    /// </summary>
    private void SetTooltip(EnumRisk nameRisk)
    {
        if (nameRisk == EnumRisk.TrallingProfit)
        {
            TxblTypeRisk.Text = "Предназначено для сохранения прибыли. Пример: Активация 500 рублей, отступ 100 рублей, треллинг профит начнет действовать, когда прибыль достигнет отметки в 500 рублей, то от этой величины начинает отсчитывается отступ и прекращение торговли произойдёт на отметке 400 рублей. Если же будет достигнут новый максимум по прибыли, то расчет будет вестись от него, т.е. достигнута прибыль 513 рублей, то прекращение торгов произойдет на отметке 413 рублей.";
            TxblTpCondition.Text = "Значение прибыли, при котором начнет действовать треллинг профит";
            TxblChange.Text = "Величина отступа от максимального значения профита после активации треллинг-профит, при достижении которой активируется условие указанное в действии.";
        }

        if (nameRisk == EnumRisk.TrailingProfitForDay)
        {
            TxblTypeRisk.Text = "Предназначено для сохранения прибыли. Пример: Активация 500 рублей, отступ 100 рублей, треллинг профит начнет действовать, когда зафиксированная прибыль достигнет отметки в 500 рублей, то от этой величины начинает отсчитывается отступ и прекращение торговли произойдёт на отметке 400 рублей. Если же будет достигнут новый максимум по прибыли, то расчет будет вестись от него, т.е. достигнута прибыль 513 рублей, то прекращение торгов произойдет на отметке 413 рублей.";
            TxblTpCondition.Text = "Значение прибыли, при котором начнет действовать треллинг профит";
            TxblChange.Text = "Величина отступа от максимального значения профита после активации треллинг-профит, при достижении которой активируется условие указанное в действии.";
        }

        if (nameRisk == EnumRisk.DefenseProfit)
        {
            TxblTypeRisk.Text = "Предназначено для защиты прибыли. Пример: Активация 500 рублей, Уровень защиты 300 рублей, защита начнет действовать, когда прибыль достигнет отметки в 500 рублей и в случае уменьшения прибыли до 300 рублей, торговля будет запрещена. В отличии от треллинга уровень защиты всегда будет находится на одном месте, после активации, какой бы не была полученная прибыль";
            TxblTpCondition.Text = "Значение прибыли, при котором начинает действовать защита прибыли";
            TxblChange.Text = "Если после активации защиты прибыли будет достигнута данная величина, то активируется условие указанное в действии.";
        }

        if (nameRisk == EnumRisk.DefenceProfitForDay)
        {
            TxblTypeRisk.Text = "Предназначено для защиты прибыли. Пример: Активация 500 рублей, Уровень защиты 300 рублей, защита начнет действовать, когда зафиксированная прибыль достигнет отметки в 500 рублей и в случае уменьшения прибыли до 300 рублей, торговля будет запрещена. В отличии от треллинга уровень защиты всегда будет находится на одном месте, после активации, какой бы не была полученная прибыль";
            TxblTpCondition.Text = "Значение прибыли, при котором начинает действовать защита прибыли";
            TxblChange.Text = "Если после активации защиты прибыли будет достигнута данная величина, то активируется условие указанное в действии.";
        }

        // GeneralProfit and GeneralLoss use no activation condition, so its help text is cleared.
        if (nameRisk == EnumRisk.GeneralProfit)
        {
            TxblTypeRisk.Text = "Планируемая прибыль";
            TxblTpCondition.Text = "";
            TxblChange.Text = "При достижении указанной прибыли активируется условие указанное в действии.";
        }

        if (nameRisk == EnumRisk.GeneralLoss)
        {
            TxblTypeRisk.Text = "Максимальный допустимый убыток";
            TxblTpCondition.Text = "";
            TxblChange.Text = "При достижении указанного убытка активируется условие указанное в действии.";
        }
    }

    private void CmbxAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The pause controls are disabled first and re-enabled only for PausaSeconds, so switching
        // to another action locks them.
        TxbxPause.IsEnabled = false;
        TxblPausa.IsEnabled = false;
        var cmbx = sender as ComboBox;

        if (cmbx != null && cmbx.SelectedItem != null)
        {
            if ((EnumRiskAction)cmbx.SelectedItem == EnumRiskAction.PausaSeconds)
            {
                TxbxPause.IsEnabled = true;
                TxblPausa.IsEnabled = true;
            }
        }
    }


    #endregion

    /// <summary>
    /// Relabels the condition and change captions with the unit of the chosen kind (percent,
    /// roubles or steps); any other value leaves the captions as they are.
    /// </summary>
    private void CmbxPointChange_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var cmbx = sender as ComboBox;

        if (cmbx != null && cmbx.SelectedItem != null)
        {
            if ((EnumRiskTypeChange)cmbx.SelectedItem == EnumRiskTypeChange.Percents)
            {
                TxblCondition.Text = "Условие активации, %.";
                TxblChange.Text = "Изменение, %.";
            }

            if ((EnumRiskTypeChange)cmbx.SelectedItem == EnumRiskTypeChange.Money)
            {
                TxblCondition.Text = "Условие активации, руб.";
                TxblChange.Text = "Изменение, руб.";
            }
            if ((EnumRiskTypeChange)cmbx.SelectedItem == EnumRiskTypeChange.Param)
            {
                TxblCondition.Text = "Условие активации, шаг";
                TxblChange.Text = "Изменение, шаг";
            }
        }
    }
}
