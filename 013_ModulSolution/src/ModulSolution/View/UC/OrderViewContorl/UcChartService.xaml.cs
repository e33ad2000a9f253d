/*
 * Copies a model's chart-service settings (a candle time window and a real-deal-price visibility
 * flag) into checkboxes and text boxes, and writes them back on save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ex.UI.Kit;
using ScriptSolution.Model;
using StyleAndControls.Controls;

namespace ModulSolution.View.UC.OrderViewContorl;

public partial class UcChartService : UserControl
{
    private OrderOpenCloseTypeModel model;
    private UcOrdersView _ucUcOrdersView;

    public UcChartService()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Must run before LoadInitialSettings or SaveInitialSettings are called directly, since both
    /// read model.
    /// </summary>
    public void LoadSetting(OrderOpenCloseTypeModel mod,UcOrdersView ucOrdersView)
    {
        model = mod;
        LoadInitialSettings();
        _ucUcOrdersView = ucOrdersView;
    }

    public void LoadInitialSettings()
    {
        ChbxIsUseTimePeriodForDataCandle.IsChecked = model.ChartService.IsUseTimePeriodForDataCandle;

        // Only the time of day is shown, e.g. 09:30:00, so the stored date part is dropped.
        TxbxStartTimeDataCandle.Text = model.ChartService.StartTimePeriodForDataCandle.TimeOfDay.ToString();
        TxbxEndTimeDataCandle.Text = model.ChartService.EndTimePeriodForDataCandle.TimeOfDay.ToString();
        ChbxVisibleRealPriceDealOnChart.IsChecked = model.ChartService.IsVisibleRealPriceDealOnCahrt;
    }

    public void SaveInitialSettings()
    {

        // A time-only string parses as that time on the current date; unparsable text throws.
        model.ChartService.StartTimePeriodForDataCandle = Convert.ToDateTime(TxbxStartTimeDataCandle.Text);
        model.ChartService.EndTimePeriodForDataCandle = Convert.ToDateTime(TxbxEndTimeDataCandle.Text);
        // IsChecked is nullable, and a null state converts to false.
        model.ChartService.IsUseTimePeriodForDataCandle = Convert.ToBoolean(ChbxIsUseTimePeriodForDataCandle.IsChecked);
        model.ChartService.IsVisibleRealPriceDealOnCahrt = Convert.ToBoolean(ChbxVisibleRealPriceDealOnChart.IsChecked);
    }
}
