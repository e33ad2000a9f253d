/*
 * Edits a robot model's timeframe settings in a WPF form. Load copies the period, type and
 * compress-source settings from a BaseRobotModel into the period text box, the type combo, the
 * compress combo and the compress checkbox. Save validates the form and writes the values back.
 * When the type or period changes, the handlers call SetAutoCompress, which decides whether
 * compression is forced and rebuilds the compress-source list; they also forward the new timeframe
 * to the attached UcIndiView. SetTimeFrameHistory can pin a history source in _sourceTypeTimeFrame
 * and _sourceTimeFrame, and SetAutoCompress then builds the list from that source instead of the
 * typed period.
 */
using ClassControlsAndStyle.Dialogs;
using PRIVALIN.Resources;
using Ex.UI.Kit;
using ScriptSolution.Model;
using BelbeNor;
using BelbeNor.Config;
using System;
using System.Windows.Controls;

namespace ModulSolution.View.UC
{
    /// <summary>
    /// Логика взаимодействия для UcTimeFrame.xaml
    /// </summary>
    public partial class UcTimeFrame : UserControl
    {
        public UcTimeFrame()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Receives SetAvalibleTimeFrame calls when the type or period changes. It is null until
        /// Load runs, and every forwarding is skipped while it is null.
        /// </summary>
        private UcIndiView _ucIndiView;
        private bool _visibleCompress;
        /// <summary>
        /// Type of the history source pinned by SetTimeFrameHistory; it is None when no source is
        /// pinned.
        /// </summary>
        private EnumTimeFrame _sourceTypeTimeFrame;
        /// <summary>
        /// Period of the pinned history source. A value of 0 means none is pinned, so
        /// SetAutoCompress derives its list from the form instead.
        /// </summary>
        private int _sourceTimeFrame;
        /// <summary>
        /// Перегружем  выгрузку таймфреймов
        /// </summary>
        /// <param name="brm"></param>
        public void Load(BaseRobotModel brm, UcIndiView ucIndiView, bool visibleCompress, bool isTest = false)
        {
            _ucIndiView = ucIndiView;
            _visibleCompress = visibleCompress;

            // A stored period of 0 is turned into 1, so the text box never starts with a value
            // that Save would reject.
            if (brm.TimeframePeriod == 0)
            {
                brm.TimeframePeriod = 1;
            }

            TxbxTimeframe.Text = brm.TimeframePeriod.ToString();

            // In test mode the ItemsSource is replaced by the test list before any item is
            // selected.
            CmbxTypeTimeframe.ItemsSource = CfgBelbeNor.TypeTimeFrame;

            if (isTest)
            {
                CmbxTypeTimeframe.ItemsSource = CfgBelbeNor.TypeTimeFrameTest;
            }

            // Index 2 is the default; the branches below override it only when the model holds a
            // usable stored type.
            CmbxTypeTimeframe.SelectedIndex = 2;


            if (!isTest)
            {
                if (brm.TimeframeType != EnumTimeFrame.None)
                {
                    CmbxTypeTimeframe.SelectedItem = brm.TimeframeType;
                }
            }
            else
            {
                // In test mode a stored DomQsh (quote) type is not restored and falls back to the default.
                if (brm.TimeframeType != EnumTimeFrame.None && brm.TimeframeType != EnumTimeFrame.DomQsh)
                {
                    CmbxTypeTimeframe.SelectedItem = brm.TimeframeType;
                }
            }



            // Restores the stored checkbox state; a later SetAutoCompress run, on a type or period
            // change, overwrites both IsChecked and IsEnabled.
            ChbxIsCompress.IsChecked = brm.IsUseCompressFromForm;

            // Selects the stored compress source in the compress combo; a WPF selector ignores a
            // SelectedItem that is not among its current items.
            CompressFrame(brm.TimeframeTypeCompressFrom, brm.TimeframePeriodCompressFrom);
            // The compress grid is shown only when both _visibleCompress and isTest are true; on
            // bools, & gives the same result as && here.
            VisibleCompress(_visibleCompress & isTest);
        }
        /// <summary>
        /// Отоборажения таймфрейма
        /// </summary>
        /// <param name="visible"></param>
        public void VisibleCompress(bool visible)
        {
            // This method can only show the grid; false leaves the current Visibility as it is,
            // and VisibleCompressHistory is the method that collapses it.
            if (visible)
            {
                GridCompressSource.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Maps a stored source type and period to a compress-combo entry, the reverse of the
        /// mapping in Save. Example: Minute with 60 selects Hour1, and Minute with 45 matches no
        /// case and leaves the selection unchanged. Second and InMillisecond both select Ticks, so
        /// a later Save stores them as Tick with period 1.
        /// </summary>
        private void CompressFrame(EnumTimeFrame source, int timeFrame)
        {
            if ((source == EnumTimeFrame.Tick) || (source == EnumTimeFrame.Second) || (source == EnumTimeFrame.InMillisecond))
            {
                CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Ticks;
            }

            if (source == EnumTimeFrame.Minute)
            {
                if (timeFrame == 1)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Minutes1;
                }
                if (timeFrame == 5)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Minutes5;
                }
                if (timeFrame == 10)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Minutes10;
                }
                if (timeFrame == 15)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Minutes15;
                }
                if (timeFrame == 30)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Minutes30;
                }
                if (timeFrame == 60)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Hour1;
                }
                if (timeFrame == 120)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Hour2;
                }
                if (timeFrame == 240)
                {
                    CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Hour4;
                }
            }

            if (source == EnumTimeFrame.Day)
            {
                CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Day;
            }

            if (source == EnumTimeFrame.Week)
            {
                CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Week;
            }

            if (source == EnumTimeFrame.Month)
            {
                CmbxTimeframeCompress.SelectedItem = EnumTimeFrameDownLoad.Month;
            }
        }

        /// <summary>
        /// Перегружем  сохранение таймфреймов
        /// </summary>
        /// <param name="brm"></param>
        public bool Save(BaseRobotModel brm)
        {
            int period;
            // Text that does not parse, or parses to 0, shows the trade-period message and returns
            // false before any brm property is written.
            if (!int.TryParse(TxbxTimeframe.Text, out period) || period == 0)
            {
                new DialogMessage(LanguageModel.GetString(LanguageRobotSettingKeys.TradePeriodKey),
                    LanguageModel.GetString(LanguageDialogMessageKeys.CaptionErrorKey));

                return false;
            }

            // cpif and cpcf receive the compress source as a type and a period. They stay None and
            // 0 when the selected entry matches none of the cases below. Example: Hour2 gives
            // Minute and 120.
            var cpif = EnumTimeFrame.None;
            var cpcf = 0;

            //Обработка поля выбора Tick
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Ticks)
            {
                cpcf = 1;
                cpif = EnumTimeFrame.Tick;
            }
            //Обработка поля выбора M1
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Minutes1)
            {
                cpcf = 1;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора M5
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Minutes5)
            {
                cpcf = 5;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора M10
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Minutes10)
            {
                cpcf = 10;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора M15
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Minutes15)
            {
                cpcf = 15;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора M30
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Minutes30)
            {
                cpcf = 30;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора H1
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Hour1)
            {
                cpcf = 60;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора H2
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Hour2)
            {
                cpcf = 120;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора H4
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Hour4)
            {
                cpcf = 240;
                cpif = EnumTimeFrame.Minute;
            }
            //Обработка поля выбора Day
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Day)
            {
                cpcf = 1;
                cpif = EnumTimeFrame.Day;
            }
            //Обработка поля выбора Week
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Week)
            {
                cpcf = 1;
                cpif = EnumTimeFrame.Week;
            }
            //Обработка поля выбора Month
            if ((EnumTimeFrameDownLoad)CmbxTimeframeCompress.SelectedItem == EnumTimeFrameDownLoad.Month)
            {
                cpcf = 1;
                cpif = EnumTimeFrame.Month;
            }


            // These two comparisons only raise IsChangeTimeFrame and Tag. The comparison uses
            // ToString, so a stored period of 5 against the text "05" counts as a change.
            ResetStratetgy(brm.TimeframePeriod, TxbxTimeframe.Text);
            ResetStratetgy(brm.TimeframeType, CmbxTypeTimeframe.SelectedItem);

            // A change to the compress source type, its period or the checkbox also sets
            // IsCompressComplete to false; a change to the target type or period alone does not.
            if (ResetStratetgy(brm.TimeframeTypeCompressFrom, cpif))
            {
                brm.IsCompressComplete = false;
            }

            if (ResetStratetgy(brm.TimeframePeriodCompressFrom, cpcf))
            {
                brm.IsCompressComplete = false;
            }

            // IsChecked is a bool?; when it is null, ResetStratetgy treats the value as unchanged.
            if (ResetStratetgy(brm.IsUseCompressFromForm, ChbxIsCompress.IsChecked))
            {
                brm.IsCompressComplete = false;
            }

            // The writes come only after all comparisons, because ResetStratetgy must see the old
            // model values.
            brm.TimeframePeriodCompressFrom = cpcf;

            brm.TimeframeTypeCompressFrom = cpif;

            // The text was already validated by TryParse above, so this conversion repeats that
            // parse.
            brm.TimeframePeriod = Convert.ToInt32(TxbxTimeframe.Text);
            brm.TimeframeType = (EnumTimeFrame)CmbxTypeTimeframe.SelectedItem;


            // When the compress source equals the target timeframe, compression is turned off
            // whatever the checkbox shows. Example: period 5 with type Minute and source Minutes5
            // gives cpcf 5 and cpif Minute, so IsUseCompressFromForm becomes false.
            if (brm.TimeframePeriodCompressFrom == brm.TimeframePeriod && brm.TimeframeTypeCompressFrom == brm.TimeframeType)
            {

                brm.IsUseCompressFromForm = false;

            }
            else
            {
                // Convert.ToBoolean turns a null IsChecked into false.
                if (Convert.ToBoolean(ChbxIsCompress.IsChecked))
                {
                    brm.IsUseCompressFromForm = true;
                }
                else
                {
                    brm.IsUseCompressFromForm = false;
                }

            }

            return true;
        }

        /// <summary>
        /// Returns true when both values are non-null and their ToString texts differ; in that case
        /// it also sets Tag to true if Tag was null and raises IsChangeTimeFrame. A null on either
        /// side counts as no change. This method never clears either flag, so they stay set across
        /// later Save calls.
        /// </summary>
        private bool ResetStratetgy(object robot, object control)
        {
            if (robot != null && control != null)
            {
                if (robot.ToString() != control.ToString())
                {
                    if (Tag == null)
                    {
                        Tag = true;
                    }

                    IsChangeTimeFrame = true;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Raised by ResetStratetgy when any compared value differs; nothing in this control resets
        /// it to false.
        /// </summary>
        public bool IsChangeTimeFrame { get; set; }

        /// <summary>
        /// Происходит смена типа данных
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbxTypeTimeframe_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // The timeframe is forwarded to the indicator view for every type except None,
            // including DomQsh.
            if (_ucIndiView != null)
            {
                if ((EnumTimeFrame)((ExComboBox)sender).SelectedItem != EnumTimeFrame.None)
                {
                    _ucIndiView.SetAvalibleTimeFrame((EnumTimeFrame)((ExComboBox)sender).SelectedItem, TxbxTimeframe.Text);
                }
            }

            // None and DomQsh (quotes) have no period or history source, so both inputs are disabled.
            if ((EnumTimeFrame)((ExComboBox)sender).SelectedItem == EnumTimeFrame.None || (EnumTimeFrame)((ExComboBox)sender).SelectedItem == EnumTimeFrame.DomQsh)
            {
                GridCompressSource.IsEnabled = false;
                TxbxTimeframe.IsEnabled = false;
                // Returning here skips SetAutoCompress, so the compress combo keeps its previous
                // list while it is disabled.
                return;
            }
            else
            {
                GridCompressSource.IsEnabled = true;
                // SetAutoCompress runs before the period box is re-enabled, and it returns early
                // when the box is empty.
                SetAutoCompress();
                TxbxTimeframe.IsEnabled = true;
            }
        }
        /// <summary>
        /// Время сменилось
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxbxTimeframe_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (_ucIndiView != null)
            {
                // The null check guards the cast when the combo has no selection yet. Unlike the
                // selection handler, this one does not exclude DomQsh.
                if (CmbxTypeTimeframe.SelectedItem != null && (EnumTimeFrame)CmbxTypeTimeframe.SelectedItem != EnumTimeFrame.None)
                {
                    SetAutoCompress();
                    _ucIndiView.SetAvalibleTimeFrame((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem, TxbxTimeframe.Text);
                }
            }
        }

        /// <summary>
        /// Decides whether compression is forced, then rebuilds the compress-source list. A period
        /// that matches no single compress entry forces the checkbox on and locks it. Example:
        /// Minute 7 is not in 1, 5, 10, 15, 30, 60, 120 or 240, so the box is checked and disabled,
        /// while Minute 15 leaves it enabled and unchecked. Second always forces compression, and
        /// Tick, Day, Week and Month force it for any period other than 1.
        /// </summary>
        private void SetAutoCompress()
        {
            // Empty text or a None type leaves both the checkbox and the list as they are;
            // non-empty non-numeric text reaches Convert.ToInt32 below.
            if (string.IsNullOrEmpty(TxbxTimeframe.Text) || (EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.None)
            {
                return;
            }

            if (((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Tick && Convert.ToInt32(TxbxTimeframe.Text) != 1)
                || ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Day && Convert.ToInt32(TxbxTimeframe.Text) != 1)
                || ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Week && Convert.ToInt32(TxbxTimeframe.Text) != 1)
                || ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Month && Convert.ToInt32(TxbxTimeframe.Text) != 1)
                || (EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Second
                || ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Minute && Convert.ToInt32(TxbxTimeframe.Text) != 1 && Convert.ToInt32(TxbxTimeframe.Text) != 5 && Convert.ToInt32(TxbxTimeframe.Text) != 10 && Convert.ToInt32(TxbxTimeframe.Text) != 15 && Convert.ToInt32(TxbxTimeframe.Text) != 30 && Convert.ToInt32(TxbxTimeframe.Text) != 60 && Convert.ToInt32(TxbxTimeframe.Text) != 120 && Convert.ToInt32(TxbxTimeframe.Text) != 240)
                )
            {

                ChbxIsCompress.IsEnabled = false;
                ChbxIsCompress.IsChecked = true;

            }
            else
            {

                ChbxIsCompress.IsEnabled = true;
                ChbxIsCompress.IsChecked = false;

            }

            var compressList = new System.Collections.Generic.List<EnumTimeFrameDownLoad>();

            // No pinned history source, so the list is derived from the type and period shown in
            // the form.
            if (_sourceTimeFrame == 0)
            {
                if ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Tick || (EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Second || (EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Minute)
                {
                    compressList.Add(EnumTimeFrameDownLoad.Ticks);
                }

                // Each bar size that divides the period evenly is offered. Example: period 60 adds
                // Minutes1, Minutes5, Minutes10, Minutes15, Minutes30 and Hour1, but not Hour2 or
                // Hour4. Because ptime % 1 is always 0, Minutes1 is added for every Minute period.
                if ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Minute)
                {
                    var ptime = Convert.ToInt32(TxbxTimeframe.Text);

                    if (ptime % 1 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes1);
                    }

                    if (ptime % 5 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes5);
                    }

                    if (ptime % 10 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes10);
                    }

                    if (ptime % 15 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes15);
                    }

                    if (ptime % 30 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes30);
                    }

                    if (ptime % 60 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Hour1);
                    }

                    if (ptime % 120 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Hour2);
                    }

                    if (ptime % 240 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Hour4);
                    }
                }

                // Day, Week and Month get fixed lists that end with their own level; Minutes30 is
                // not among these entries.
                if ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Day)
                {
                    compressList.Add(EnumTimeFrameDownLoad.Ticks);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes1);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes5);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes10);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes15);
                    compressList.Add(EnumTimeFrameDownLoad.Hour1);
                    compressList.Add(EnumTimeFrameDownLoad.Hour2);
                    compressList.Add(EnumTimeFrameDownLoad.Hour4);
                    compressList.Add(EnumTimeFrameDownLoad.Day);
                }

                if ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Week)
                {
                    compressList.Add(EnumTimeFrameDownLoad.Ticks);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes1);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes5);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes10);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes15);
                    compressList.Add(EnumTimeFrameDownLoad.Hour1);
                    compressList.Add(EnumTimeFrameDownLoad.Hour2);
                    compressList.Add(EnumTimeFrameDownLoad.Hour4);
                    compressList.Add(EnumTimeFrameDownLoad.Day);
                    compressList.Add(EnumTimeFrameDownLoad.Week);
                }

                if ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem == EnumTimeFrame.Month)
                {
                    compressList.Add(EnumTimeFrameDownLoad.Ticks);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes1);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes5);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes10);
                    compressList.Add(EnumTimeFrameDownLoad.Minutes15);
                    compressList.Add(EnumTimeFrameDownLoad.Hour1);
                    compressList.Add(EnumTimeFrameDownLoad.Hour2);
                    compressList.Add(EnumTimeFrameDownLoad.Hour4);
                    compressList.Add(EnumTimeFrameDownLoad.Day);
                    compressList.Add(EnumTimeFrameDownLoad.Month);
                }
            }
            else
            {
                // With a pinned source, only entries that the source itself can supply are listed.
                // Example: a Minute source of 30 gives Ticks, Minutes1, Minutes5, Minutes10,
                // Minutes15 and Minutes30, while a Day source gives only Day.
                if ((_sourceTypeTimeFrame == EnumTimeFrame.Tick || _sourceTypeTimeFrame == EnumTimeFrame.Second || _sourceTypeTimeFrame == EnumTimeFrame.Minute))
                {
                    compressList.Add(EnumTimeFrameDownLoad.Ticks);
                }

                if (_sourceTypeTimeFrame == EnumTimeFrame.Minute)
                {
                    var ptime = _sourceTimeFrame;

                    if (ptime % 1 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes1);
                    }

                    if (ptime % 5 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes5);
                    }

                    if (ptime % 10 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes10);
                    }

                    if (ptime % 15 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes15);
                    }

                    if (ptime % 30 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Minutes30);
                    }

                    if (ptime % 60 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Hour1);
                    }

                    if (ptime % 120 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Hour2);
                    }

                    if (ptime % 240 == 0)
                    {
                        compressList.Add(EnumTimeFrameDownLoad.Hour4);
                    }
                }

                if (_sourceTypeTimeFrame == EnumTimeFrame.Day)
                {
                    compressList.Add(EnumTimeFrameDownLoad.Day);
                }

                if (_sourceTypeTimeFrame == EnumTimeFrame.Week)
                {
                    compressList.Add(EnumTimeFrameDownLoad.Week);
                }

                if (_sourceTypeTimeFrame == EnumTimeFrame.Month)
                {
                    compressList.Add(EnumTimeFrameDownLoad.Month);
                }
            }


            CmbxTimeframeCompress.ItemsSource = compressList;
            // The last entry added, which is the coarsest, is selected; an empty list gives index
            // -1 and no selection.
            CmbxTimeframeCompress.SelectedIndex = compressList.Count - 1;
        }

        /// <summary>
        /// Writes a type and period into the form and, when isSource is true, pins them as the
        /// history source for SetAutoCompress. InMillisecond is recorded and shown as Tick. After
        /// both controls are set, SetAutoCompress and the indicator-view update are called
        /// explicitly.
        /// </summary>
        public void SetTimeFrameHistory(EnumTimeFrame typeTimeFrame, int timeFrame, bool isSource = false)
        {
            // Clearing the fields first means a call without isSource removes any source pinned by
            // an earlier call.
            _sourceTypeTimeFrame = EnumTimeFrame.None;
            _sourceTimeFrame = 0;

            if (isSource)
            {
                _sourceTypeTimeFrame = typeTimeFrame;

                if (typeTimeFrame == EnumTimeFrame.InMillisecond)
                {
                    _sourceTypeTimeFrame = EnumTimeFrame.Tick;
                    typeTimeFrame = EnumTimeFrame.Tick;
                }

                _sourceTimeFrame = timeFrame;
            }

            CmbxTypeTimeframe.SelectedItem = typeTimeFrame;
            TxbxTimeframe.Text = timeFrame.ToString();
            SetAutoCompress();

            if (_ucIndiView != null)
            {
                if ((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem != EnumTimeFrame.None)
                {
                    _ucIndiView.SetAvalibleTimeFrame((EnumTimeFrame)CmbxTypeTimeframe.SelectedItem, TxbxTimeframe.Text);
                }
            }
        }

        /// <summary>
        /// Отоборажения таймфрейма сжатия
        /// </summary>
        /// <param name="visible"></param>
        public void VisibleCompressHistory(bool visible)
        {
            // Collapses the compress grid; this is the only method in the control that hides it,
            // since VisibleCompress can only show it.
            GridCompressSource.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
