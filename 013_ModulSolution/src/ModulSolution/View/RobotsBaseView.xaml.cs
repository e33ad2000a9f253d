/*
 * Code-behind of a docked panel that lists the robot configurations (BaseRobotModel rows) of one
 * strategy in the DtgdRobot grid and lets the user start, stop, add, edit, copy, delete, import,
 * export and reorder them. LoadSetting must run before anything else: it binds the grid to the
 * strategy's own BaseRobotModelList, restores column order and visibility from the strategy's
 * ColumnDetails, and builds the checkboxes used by the column-settings window. From then on
 * SaveColumn writes the layout back after each column change. Most row actions only set flags on
 * the model and its trades (IsRun, IsStoprobot, kill/close/delete markers), mirror additions and
 * removals into LogicModuls.BaseRobotModelList, and call Save to write the list to an XML file.
 * Selecting a row moves the view's subscriptions to that robot's log, deal and order events and
 * refills the info tabs, marshalling updates onto the terminal's main dispatcher.
 */
using Adapter;
using ClassControlsAndStyle.Dialogs;
using Ex.UI.Kit;
using PRIVALIN.Resources;
using ModulSolution.Config;
using ModulSolution.Logic;
using ModulSolution.Model;
using ModulSolution.View.Robots;
using ModulSolution.View.UC;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.CommonSettings;
using BelbeNor.CommonSettings.Notice;
using BelbeNor.Config;
using Microsoft.Win32;
using ScriptSolution;
using ScriptSolution.Config;
using ScriptSolution.Model;
using ScriptSolution.Model.OrderAndStopOrderModels;
using ScriptSolution.Model.Statistics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using System.Collections.ObjectModel;

namespace ModulSolution.View
{
    /// <summary>
    /// Логика взаимодействия для RobotsBaseView.xaml
    /// </summary>
    public partial class RobotsBaseView : ExDockDocumentPanel
    {
        /// <summary>
        /// Leaves the view unbound: absTerminal and _dispatcher stay null and TableItems is an
        /// empty private list until LoadSetting is called, so grid and menu handlers must not fire
        /// before that call.
        /// </summary>
        public RobotsBaseView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Terminal collection: it resolves the per-robot terminal through GetTerminal for data
        /// resets, and it raises notices and error messages.
        /// </summary>
        private Adapter.AllTerminals absTerminal;
        private static readonly DataStorage _dataStorage = DataStorage.Instance;

        /// <summary>
        /// Backs DraggedItem, the row picked up on left mouse-down and reinserted on mouse-up
        /// during drag reordering.
        /// </summary>
        public static readonly DependencyProperty DraggedItemProperty = DependencyProperty.Register(nameof(DraggedItem), typeof(BaseRobotModel), typeof(RobotsBaseView));
        /// <summary>
        /// LoadSetting replaces this with robotItem.BaseRobotModelList itself, not a copy, so every
        /// Add, Remove and Insert here changes the list that Save, Export and GetRobotsItem read.
        /// LogicModuls.BaseRobotModelList is a separate list, and each handler that adds or removes
        /// rows updates it by hand.
        /// </summary>
        internal ObservableCollection<BaseRobotModel> TableItems = new ObservableCollection<BaseRobotModel>();
        /// <summary>
        /// Folder passed to History.SaveBaseRobotModel; Save appends a backslash and the strategy
        /// name with ".xml" to form the file name.
        /// </summary>
        string _path;
        Config.History history = new Config.History();
        RobotsItem _robotsItem = new RobotsItem();
        LogicModuls _logicModuls = new LogicModuls();
        /// <summary>
        /// Main dispatcher of the terminal. Robot events can arrive on other threads, and the
        /// Set...ToForm handlers use it to move changes to the bound collections onto the UI
        /// thread.
        /// </summary>
        private Dispatcher _dispatcher;
        /// <summary>
        /// Stays false while LoadSetting restores the saved layout. Restoring DisplayIndex raises
        /// ColumnDisplayIndexChanged, and SaveColumn returns early on this flag, so the stored
        /// layout is not cleared and rewritten while it is still being read.
        /// </summary>
        private bool _isLoad;
        /// <summary>
        /// When true, OnMouseLeftButtonDown and OnMouseLeftButtonUp do nothing, so a row cannot be
        /// picked up or dropped.
        /// </summary>
        private bool IsEditing;

        private ObservableCollection<PersonalLog> _personalLogs;
        private ObservableCollection<PersonalLog> _commonLogs;
        private ObservableCollection<StatisticDeals> _deals;
        private ObservableCollection<TradesOpen> _orders;

        /// <summary>
        /// One checkbox per named column, alphabetically ordered. The same instances are handed to
        /// the ColumnSetting window, so toggling them there runs
        /// ChbxColumnVisible_Checked/Unchecked in this view.
        /// </summary>
        List<ExCheckBox> _columnCheckBox = new List<ExCheckBox>();

        /// <summary>
        /// Convenience constructor: runs InitializeComponent through this() and then binds the view
        /// at once with LoadSetting.
        /// </summary>
        public RobotsBaseView(RobotsItem robotItem, Adapter.AllTerminals term, string path, LogicModuls logicModul) : this()
        {
            LoadSetting(robotItem, term, path, logicModul);
        }

        /// <summary>
        /// Fills the view for one strategy; 012's MainView calls it on the view its XAML created.
        /// </summary>
        public void LoadSetting(RobotsItem robotItem, Adapter.AllTerminals term, string path, LogicModuls logicModul)
        {
            // The dispatcher is taken from the terminal, so every UI-thread marshalling in this
            // view targets the terminal's main dispatcher.
            _dispatcher = term.MainDispatcher;
            _logicModuls = logicModul;
            _robotsItem = robotItem;
            // From here TableItems and the strategy's list are the same object; see the field
            // comment.
            TableItems = robotItem.BaseRobotModelList;
            absTerminal = term;
            Caption = robotItem.Stratetgy.NameStratetgy;
            _path = path;
            // The grid shows the strategy's list directly, so rows added to or removed from
            // TableItems appear and disappear without rebinding.
            DtgdRobot.ItemsSource = TableItems;
            Application.Current.Exit += CloseAppliaction;
            // XAML bindings on this panel resolve against the strategy object, not against the
            // view.
            DataContext = _robotsItem.Stratetgy;

            var columnNames = new List<string>();
            // Starts at index 2, so the first two grid columns never get a checkbox and are never
            // saved or restored. For example, a grid with 10 columns yields at most 8 checkboxes;
            // columns whose header is not an ExTextBlock, or has empty text, are skipped as well.
            for (int i = 2; i < DtgdRobot.Columns.Count; i++)
            {
                var col = DtgdRobot.Columns[i];
                string name = "";
                if (col.Header is ExTextBlock)
                {
                    name = (col.Header as ExTextBlock).Text.ToString();
                }
                if (!string.IsNullOrEmpty(name))
                {
                    columnNames.Add(name);
                }
            }

            // Alphabetical order only sets how the checkboxes are listed in the settings window;
            // it has no effect on column positions in the grid.
            columnNames.Sort();

            for (int i = 0; i < columnNames.Count; i++)
            {
                var colName = columnNames[i];
                var chbxColumn = new ExCheckBox();
                chbxColumn.Content = columnNames[i];
                // Defaults to checked, so a column with no saved ColumnDetails entry counts as
                // visible. If several saved entries carry the same name, the last one in the loop
                // decides.
                chbxColumn.IsChecked = true;
                chbxColumn.Margin = new Thickness(10, 5, 0, 0);
                for (int k = 0; k < robotItem.Stratetgy.ColumnDetails.Count; k++)
                {
                    if (chbxColumn.Content.ToString() == robotItem.Stratetgy.ColumnDetails[k].NameColumn)
                    {
                        chbxColumn.IsChecked = !robotItem.Stratetgy.ColumnDetails[k].IsCollapse;
                    }
                }
                // The handlers are attached after IsChecked is set from the saved state, so
                // building the boxes does not run them and does not call SaveColumn.
                chbxColumn.Checked += ChbxColumnVisible_Checked;
                chbxColumn.Unchecked += ChbxColumnVisible_Unchecked;
                _columnCheckBox.Add(chbxColumn);
            }

            try
            {
                // Second pass: for each saved entry, find the grid column whose header text equals
                // NameColumn, apply its visibility, then its position. Only the first matching
                // column is changed because of the break.
                for (int i = 0; i < robotItem.Stratetgy.ColumnDetails.Count; i++)
                {
                    var valueColumn = robotItem.Stratetgy.ColumnDetails[i];
                    foreach (var col in DtgdRobot.Columns)
                    {
                        if (col.Header != null)
                        {

                            var name = "";
                            var s = col.Header.ToString();
                            if (col.Header is ExTextBlock && (col.Header as ExTextBlock).Text != null)
                            {
                                name = (col.Header as ExTextBlock).Text.ToString();
                            }
                            // Columns without an ExTextBlock header get name "" and can only match
                            // a saved entry whose NameColumn is also empty, which SaveColumn never
                            // writes.
                            if (name == valueColumn.NameColumn)
                            {
                                col.Visibility = valueColumn.IsCollapse ? Visibility.Collapsed : Visibility.Visible;
                                // Visibility is applied even when the saved position is out of
                                // range; only the move is skipped, because a DisplayIndex of
                                // Columns.Count or more throws. Example: with 10 columns, an entry
                                // with Number 12 is hidden or shown as saved but stays where it
                                // is.
                                if (valueColumn.Number >= DtgdRobot.Columns.Count) break;
                                // Setting DisplayIndex raises ColumnDisplayIndexChanged, which
                                // reaches SaveColumn. _isLoad is still false here, so
                                // ColumnDetails is not cleared in the middle of this loop.
                                col.DisplayIndex = valueColumn.Number;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A layout error is shown with its stack trace and the load goes on, so the grid
                // still opens with whatever columns were restored before the failure.
                MessageBox.Show(e.Message + e.StackTrace, LanguageModel.GetString(RobotsBaseViewKey.DownloadColumnKey));
            }


            // The statistics user control gets the same RobotsItem, so it reads the same strategy
            // and robot list as this grid.
            UcStatisticRobotview.LoadSetting(robotItem);

            // From this point column reordering and checkbox changes are written back into
            // ColumnDetails by SaveColumn.
            _isLoad = true;
            try
            {
                // A fresh model gets the strategy's events and default parameters but is not kept
                // or added to any list. Any exception is swallowed, so a failure here never stops
                // the view from opening.
                BaseRobotModel base1 = new BaseRobotModel();
                _logicModuls.AddEvenForRobots(base1, _robotsItem.Stratetgy, false, false);
                LogicDefaultParam.SetDefaultParam(base1);
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Returns the same RobotsItem given to LoadSetting, whose BaseRobotModelList reflects
        /// every add, remove and reorder done through TableItems.
        /// </summary>
        public RobotsItem GetRobotsItem()
        {
            return _robotsItem;
        }

        /// <summary>
        /// Makes every column whose header text equals the checkbox content visible, then saves the
        /// layout. A sender that is not a CheckBox makes cb null; the resulting exception is
        /// reported in a message box.
        /// </summary>
        private void ChbxColumnVisible_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            try
            {
                foreach (var col in DtgdRobot.Columns)
                {
                    var name = "";
                    if (col.Header is ExTextBlock)
                    {
                        name = (col.Header as ExTextBlock).Text.ToString();
                    }
                    if (name == cb.Content.ToString())
                    {
                        col.Visibility = Visibility.Visible;
                    }
                }
                SaveColumn();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, LanguageModel.GetString(RobotsBaseViewKey.ErrorChangeColumnKey));
            }
        }

        /// <summary>
        /// Uses Hidden, so the column keeps its space while hidden. SaveColumn records any
        /// non-Visible state as IsCollapse true, and the next LoadSetting restores that as
        /// Collapsed.
        /// </summary>
        private void ChbxColumnVisible_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            try
            {
                foreach (var col in DtgdRobot.Columns)
                {
                    var name = "";
                    if (col.Header is ExTextBlock)
                    {
                        name = (col.Header as ExTextBlock).Text.ToString();
                    }
                    if (name == cb.Content.ToString())
                    {
                        col.Visibility = Visibility.Hidden;
                    }
                }
                SaveColumn();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace, LanguageModel.GetString(RobotsBaseViewKey.ErrorChangeColumnKey));
            }
        }

        /// <summary>
        /// Any column drag in the grid header persists the new order immediately, after loading has
        /// finished.
        /// </summary>
        private void DtgdRobot_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
        {
            SaveColumn();
        }

        /// <summary>
        /// Rebuilds ColumnDetails from scratch: it is cleared, then one ColumnModel is added for
        /// each column from index 2 on with non-empty header text, holding its current
        /// DisplayIndex, whether it is not Visible, and its width. Example: a column moved to
        /// position 4 and hidden is stored with Number 4 and IsCollapse true.
        /// </summary>
        private void SaveColumn()
        {
            // Guard for the restore phase of LoadSetting; see _isLoad.
            if (!_isLoad) return;
            _robotsItem.Stratetgy.ColumnDetails.Clear();
            for (int i = 2; i < DtgdRobot.Columns.Count; i++)
            {
                var col = DtgdRobot.Columns[i];
                string name = "";
                if (col.Header is ExTextBlock)
                {
                    name = (col.Header as ExTextBlock).Text.ToString();
                }
                if (!string.IsNullOrEmpty(name))
                {
                    _robotsItem.Stratetgy.ColumnDetails.Add(new ColumnModel()
                    { NameColumn = name, Number = col.DisplayIndex, IsCollapse = col.Visibility != Visibility.Visible ,
                     Width = col.Width.DisplayValue });
                }
            }
        }

        private void CloseAppliaction(object sender, ExitEventArgs e)
        {
        }

        /// <summary>
        /// LogicModuls first produces a RobotsItem with virtual deals removed from the trade lists,
        /// and that item's robot list is written out. The file name is built from _path plus a
        /// backslash, the strategy name and ".xml"; for a strategy named S the file argument is
        /// "\S.xml".
        /// </summary>
        public void Save()
        {
            var robotItem = _logicModuls.RemoveVirtualDealsFromTradeListBeforeSave(_robotsItem);
            history.SaveBaseRobotModel(robotItem.BaseRobotModelList, _path, "\\" + _robotsItem.Stratetgy.NameStratetgy + ".xml");

        }

        /// <summary>
        /// IsRun is read as the state after the click: true logs a user start, false is treated as
        /// a user stop. Without a selected BaseRobotModel nothing happens.
        /// </summary>
        private void ChbxOnOff_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdRobot.SelectedIndex < 0) return;
            BaseRobotModel item = DtgdRobot.SelectedItem as BaseRobotModel;
            if (item == null) return;
            if (item.IsRun)
            {
                _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.RobotStartUserKey), item);
            }
            else
            {
                // Closing on stop only applies when the robot's common settings ask for it and
                // ExceptionJob is empty or equals the time-exception value; otherwise the stop is
                // only logged.
                if (item.OrderOpenCloseType.CommonSetting.IsClosePosAfterStopRobot)
                {
                    if (string.IsNullOrEmpty(item.ExceptionJob) || item.ExceptionJob == CfgBelbeNor.ExceptionJobTime)
                    {
                        // The robot's list and every trade are flagged for order cancellation,
                        // position closing and removal. IsRun is then forced back to true with
                        // IsStoprobot set, so the stop request travels through IsStoprobot while
                        // the robot keeps running.
                        item.IsDelTradeOpenFromTradeList = true;
                        item.IsRun = false;
                        for (int i = 0; i < item.TradeList.Count; i++)
                        {
                            TradesOpen trade = item.TradeList[i];
                            trade.IsKillOrdersTradeOpen = true;
                            trade.IsClosePosTradeOpen = true;
                            trade.IsDelTradeOpen = true;
                        }
                        item.IsRun = true;
                        item.IsStoprobot = true;

                        // IsRun is true at this point, so KillOrdersClosePos takes its running
                        // branch and marks the trades again without asking for confirmation.
                        KillOrdersClosePos(item, LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.AutoCancelOrderKey));
                    }
                }
                _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.RobotStoppedUserKey), item);
            }

        }

        /// <summary>
        /// Header checkbox: copies its state into Check on every row. An indeterminate (null) state
        /// leaves every row as it was.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < TableItems.Count; i++)
            {
                ExCheckBox chb = sender as ExCheckBox;
                if (chb != null)
                {
                    if (chb.IsChecked != null) TableItems[i].Check = (bool)chb.IsChecked;
                }
            }
        }

        /// <summary>
        /// Stops every running robot that is not IsAutomatStop; those robots are left running and
        /// get no log entry. A robot set up to close on stop keeps IsRun true, gets IsStoprobot and
        /// has its trades marked; any other is simply set to IsRun false.
        /// </summary>
        private void BtnOff_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in TableItems)
            {
                if (item.IsRun)
                {
                    if (!item.IsAutomatStop)
                    {
                        if (item.OrderOpenCloseType.CommonSetting.IsClosePosAfterStopRobot
                            && (string.IsNullOrEmpty(item.ExceptionJob) || item.ExceptionJob == CfgBelbeNor.ExceptionJobTime))
                        {
                            item.IsStoprobot = true;

                            KillOrdersClosePos(item, LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.AutoCancelOrderKey));
                        }
                        else
                        {
                            item.IsRun = false;
                        }
                        _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.RobotStoppedUserKey), item);
                    }
                }
            }
        }

        /// <summary>
        /// Logs a user start only for robots that were stopped, but sets IsRun on every row, so
        /// robots already running get no extra log entry.
        /// </summary>
        private void BtnOn_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in TableItems)
            {
                if (!item.IsRun)
                {
                    _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.RobotStartUserKey), item);
                }
                item.IsRun = true;

            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the edit dialog modally on the selected model itself, so changes are made in
        /// place. IsEdit is cleared whatever the outcome. A null DialogResult converts to false, so
        /// closing without confirming skips both the log entry and Save.
        /// </summary>
        private void MnitEditRobot_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DtgdRobot.SelectedIndex < 0) return;
                BaseRobotModel item = DtgdRobot.SelectedItem as BaseRobotModel;
                if (item == null) return;
                // The dialog receives the strategy's script instance from LogicModuls together
                // with the robot, terminal and strategy.
                var curScript = _logicModuls.GetScriptFromInstance(_robotsItem.Stratetgy);
                var script = _logicModuls.GetScriptFromInstance(_robotsItem.Stratetgy);
                AddNewRobot addNew = new AddNewRobot(item, absTerminal, _robotsItem.Stratetgy, curScript, _logicModuls, true);
                addNew.ShowDialog();
                item.IsEdit = false;
                if (Convert.ToBoolean(addNew.DialogResult))
                {
                    _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.TradeSettingsKey), item);
                    Save();
                }
            }
            catch (Exception ex)
            {
                new DialogMessage(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.EditRobotKey) + " " + ex.Message, LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// Duplicates the selected robot: the deep clone is given a new BaseEventScript, is stopped
        /// with position 0, gets a new Guid, an empty trade list and cleared risk copy parameters.
        /// It is added to both lists, its events are attached, and the list is saved. Its Check
        /// flag is kept from the source.
        /// </summary>
        private void MnitCopyRobot_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DtgdRobot.SelectedIndex >= 0)
                {
                    BaseRobotModel tempItem = (BaseRobotModel)Adapter.Config.ConfigTermins.DeepClone(DtgdRobot.SelectedItem as BaseRobotModel);
                    tempItem.EventBaseScript = new BaseEventScript();
                    tempItem.IsRun = false;
                    tempItem.CurPosition = 0;
                    tempItem.GuidRobotItem = Guid.NewGuid();
                    tempItem.TradeList.Clear();
                    tempItem.RiskRobotModel.ClearCopyParam();
                    this.TableItems.Add(tempItem);
                    _logicModuls.BaseRobotModelList.Add(tempItem);
                    _logicModuls.AddEvenForRobots(tempItem, _robotsItem.Stratetgy, false, true);
                    Save();
                }
            }
            catch (Exception ex)
            {
                new DialogMessage(ex.Message, LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// DialogOkCancel's Result is read right after construction; only OK removes the selected
        /// robot from both LogicModuls.BaseRobotModelList and the grid's list.
        /// </summary>
        private void MnitDelRobot_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DtgdRobot.SelectedIndex >= 0)
                {
                    DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyRemoveRobotKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
                    if (dialog.Result == MessageBoxResult.OK)
                    {
                        BaseRobotModel item = (DtgdRobot.SelectedItem as BaseRobotModel);
                        _logicModuls.BaseRobotModelList.Remove(item);
                        TableItems.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                new DialogMessage(ex.Message, LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        /// <summary>
        /// Builds a new robot with events and defaults before showing the dialog, so the editor
        /// starts from default values.
        /// </summary>
        private void Button_AddRow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BaseRobotModel base1 = new BaseRobotModel();
                _logicModuls.AddEvenForRobots(base1, _robotsItem.Stratetgy, false, false);
                LogicDefaultParam.SetDefaultParam(base1);
                var curScript = _logicModuls.GetScriptFromInstance(_robotsItem.Stratetgy);
                var script = _logicModuls.GetScriptFromInstance(_robotsItem.Stratetgy);
                AddNewRobot addNew = new AddNewRobot(base1, absTerminal, _robotsItem.Stratetgy, curScript, _logicModuls, true);

                addNew.ShowDialog();

                // Whether the new robot is kept depends only on ClientCode being non-null after
                // the dialog closes; DialogResult is not consulted. A rejected robot is simply
                // dropped.
                if (base1.ClientCode != null)
                {
                    TableItems.Add(base1);

                    _logicModuls.BaseRobotModelList.Add(base1);
                    DtgdRobot.ItemsSource = TableItems;

                    Save();
                }

            }
            catch (Exception ex)
            {

                new DialogMessage(LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionErrorKey) + ": " + ex.Message, LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            }

        }

        /// <summary>
        /// Deletes every row whose Check is set, after confirmation. The StringBuilder collects
        /// 1-based row numbers, and only its length is tested to decide between the confirmation
        /// and the "none selected" message. Example: rows 1 and 3 of 3 checked give "1, 3".
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StringBuilder values = new StringBuilder();
                for (int i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        values.Append(i + 1);
                        if (i < TableItems.Count - 1)
                        {
                            values.Append(", ");
                        }
                    }
                }
                if (values.Length != 0)
                {
                    DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyRemoveSelectedRobotKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
                    if (dialog.Result == MessageBoxResult.OK)
                    {
                        // After RemoveAt the next row shifts into index i, so i is decremented to
                        // test it too. Example: with A and B checked and C not, A is removed at 0,
                        // B moves to 0 and is removed, then C is tested and kept.
                        for (int i = 0; i < TableItems.Count; i++)
                        {
                            if (TableItems[i].Check)
                            {
                                _logicModuls.BaseRobotModelList.Remove(TableItems[i]);
                                TableItems.RemoveAt(i);
                                i--;
                            }
                        }

                        // Errors in this handler, including from Save, are swallowed without any
                        // message.
                        Save();
                    }
                }
                else new DialogMessage(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.NoOneRobotKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            }
            catch
            {

            }

        }

        /// <summary>
        /// Copies every checked row after confirmation. Each copy is prepared the same way as in
        /// MnitCopyRobot_OnClick, except that Check is cleared.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StringBuilder values = new StringBuilder();
                for (int i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        values.Append(i + 1);
                        if (i < TableItems.Count - 1)
                        {
                            values.Append(", ");
                        }
                    }
                }

                var f = DtgdRobot.SelectedItems.Count;
                if (values.Length != 0)
                {
                    DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyCopySelectRobotKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
                    if (dialog.Result == MessageBoxResult.OK)
                    {
                        // Copies are appended to TableItems while this loop runs. Their Check
                        // flag is cleared, so rows added this way are reached but not copied again.
                        for (int i = 0; i < TableItems.Count; i++)
                        {
                            if (TableItems[i].Check)
                            {
                                BaseRobotModel tempItem = (BaseRobotModel)Adapter.Config.ConfigTermins.DeepClone(TableItems[i]);
                                tempItem.EventBaseScript = new BaseEventScript();
                                tempItem.IsRun = false;
                                tempItem.CurPosition = 0;
                                tempItem.GuidRobotItem = Guid.NewGuid();
                                tempItem.Check = false;
                                tempItem.TradeList.Clear();
                                tempItem.RiskRobotModel.ClearCopyParam();
                                this.TableItems.Add(tempItem);
                                _logicModuls.BaseRobotModelList.Add(tempItem);
                                _logicModuls.AddEvenForRobots(tempItem, _robotsItem.Stratetgy, false, true);
                            }

                        }
                    }
                    // Save runs whenever at least one row was checked, whether or not the user
                    // confirmed the copy.
                    Save();
                }
                else new DialogMessage(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.NoOneRobotsToCopyKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Double-click opens the same editor as the Edit menu item. A click whose source's visual
        /// parent is a Thumb, such as a column resize gripper, is ignored, so double-clicking a
        /// header edge does not open the editor.
        /// </summary>
        private void DtgdRobot_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // If the source is not a DependencyObject or has no visual parent, the resulting
                // exception is caught and shown in the edit error dialog.
                if (VisualTreeHelper.GetParent((DependencyObject)e.OriginalSource).GetType() != typeof(System.Windows.Controls.Primitives.Thumb))
                {
                    if (DtgdRobot.SelectedIndex >= 0)
                    {
                        BaseRobotModel item = (BaseRobotModel)((DataGrid)sender).SelectedItem;
                        if (item == null) return;
                        var curScript = _logicModuls.GetScriptFromInstance(_robotsItem.Stratetgy);
                        var script = _logicModuls.GetScriptFromInstance(_robotsItem.Stratetgy);
                        AddNewRobot addNew = new AddNewRobot(item, absTerminal, _robotsItem.Stratetgy, curScript, _logicModuls, true);
                        addNew.ShowDialog();
                        item.IsEdit = false;
                        if (Convert.ToBoolean(addNew.DialogResult))
                        {
                            _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.TradeSettingsKey), item);
                            Save();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DialogMessage(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.EditRobotKey) + " " + ex.Message, LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionErrorKey));
            }
        }

        #region UpdataDataInRobotView

        /// <summary>
        /// Resets the stored data of every checked robot through its own terminal's CommonLogic.
        /// GetTerminal is called for each row, checked or not. A running robot has IsClearData set
        /// only for the duration of the reset call.
        /// </summary>
        private void btnClearData_Click(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyResetKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                for (int i = 0; i < TableItems.Count; i++)
                {
                    var term = absTerminal.GetTerminal(TableItems[i]);
                    if (TableItems[i].Check)
                    {
                        if (TableItems[i].IsRun)
                        {
                            TableItems[i].IsClearData = true;
                            term.CommonLogic.SetStatisticAfterClearData(TableItems[i]);
                            TableItems[i].IsClearData = false;
                        }
                        else
                        {
                            term.CommonLogic.SetStatisticAfterClearData(TableItems[i]);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Same reset as btnClearData_Click, but running robots are switched off before the reset
        /// and stay off afterwards.
        /// </summary>
        private void MnitClearDataAndStopAll_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyResetKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                for (int i = 0; i < TableItems.Count; i++)
                {
                    var term = absTerminal.GetTerminal(TableItems[i]);
                    if (TableItems[i].Check)
                    {
                        if (TableItems[i].IsRun)
                        {
                            TableItems[i].IsRun = false;
                            term.CommonLogic.SetStatisticAfterClearData(TableItems[i]);
                            TableItems[i].IsClearData = false;
                        }
                        else
                        {
                            term.CommonLogic.SetStatisticAfterClearData(TableItems[i]);
                        }
                    }
                }
            }
        }

        private void MnitClearDealsAll_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Marks orders for cancellation and positions for closing on every checked robot. Each
        /// stopped robot asks its own confirmation inside KillOrdersClosePos, so several dialogs
        /// can appear in a row.
        /// </summary>
        private void MnitClosePosAll_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyCancelAllOrdersKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                for (int i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        KillOrdersClosePos(item: TableItems[i], mes: LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ClosePositionKey));
                    }
                }
            }


        }

        /// <summary>
        /// Like MnitClosePosAll_OnClick, but IsStoprobot is set before the trades are marked, so
        /// the stop request goes with the close request.
        /// </summary>
        private void MnitCloseAndStopAll_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyCancelAllOrdersKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                for (int i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        TableItems[i].IsStoprobot = true;
                        KillOrdersClosePos(item: TableItems[i], mes: LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.CloseAndCancelKey));
                    }
                }
            }
        }

        /// <summary>
        /// Resets only the selected robot. A running robot is switched off for the reset and
        /// switched back on, and IsClearData stays true across the whole sequence including the log
        /// entry.
        /// </summary>
        private void MnitClearData_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyResetDataKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                BaseRobotModel item = (DtgdRobot.SelectedItem as BaseRobotModel);
                if (item != null)
                {
                    item.IsClearData = true;
                    _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ResetDataKey), item);
                    var term = absTerminal.GetTerminal(item);
                    if (item.IsRun)
                    {
                        item.IsRun = false;
                        term.CommonLogic.SetStatisticAfterClearData(item);
                        item.IsRun = true;
                    }
                    else
                    {
                        term.CommonLogic.SetStatisticAfterClearData(item);
                    }
                    item.IsClearData = false;
                }
            }

        }

        /// <summary>
        /// Resets the selected robot and leaves it stopped: IsRun is cleared before the reset and
        /// not restored.
        /// </summary>
        private void MnitClearDataAndStop_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyResetAndStopKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                BaseRobotModel item = (DtgdRobot.SelectedItem as BaseRobotModel);
                if (item != null)
                {
                    var term = absTerminal.GetTerminal(item);
                    item.IsClearData = true;
                    _logicModuls.SetLogRobotOnandOff(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ResetDataStopRobotKey), item);
                    item.IsRun = false;
                    term.CommonLogic.SetStatisticAfterClearData(item);
                    item.IsClearData = false;
                }
            }

        }

        private void MnitClearDeals_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same close action as the "all" variant, applied only to the selected row with no Check
        /// test.
        /// </summary>
        private void MnitClosePos_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyCancelOrdersClosePositionsKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                BaseRobotModel item = (DtgdRobot.SelectedItem as BaseRobotModel);
                if (item != null)
                {
                    KillOrdersClosePos(item, mes: LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ClosePositionKey));
                }
            }


        }

        /// <summary>
        /// Sets IsStoprobot on the selected robot, then marks its orders and positions as in
        /// MnitCloseAndStopAll_OnClick.
        /// </summary>
        private void MnitCloseAndStop_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyCancelOrdersClosePositionsKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                BaseRobotModel item = (DtgdRobot.SelectedItem as BaseRobotModel);
                if (item != null)
                {
                    item.IsStoprobot = true;
                    KillOrdersClosePos(item, mes: LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.CloseAndCancelKey));
                }
            }

        }

        #endregion
        /// <summary>
        /// Logs the message first, then flags the robot's trade list and every trade for order
        /// cancellation, position closing and removal. A running robot is flagged at once. A
        /// stopped robot needs confirmation, and once confirmed it is also set to IsRun true.
        /// Example: a stopped robot with 2 trades, confirmed, ends with both trades flagged and
        /// IsRun true; if cancelled, only the log entry remains.
        /// </summary>
        void KillOrdersClosePos(BaseRobotModel item, string mes)
        {
            _logicModuls.SetLogRobotOnandOff(mes, item);
            if (item.IsRun)
            {
                item.IsDelTradeOpenFromTradeList = true;
                for (int j = 0; j < item.TradeList.Count; j++)
                {
                    TradesOpen trade = item.TradeList[j];
                    trade.IsKillOrdersTradeOpen = true;
                    trade.IsClosePosTradeOpen = true;
                    trade.IsDelTradeOpen = true;
                }
                item.IsRun = true;
            }
            else
            {
                DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.CannonUseOperationKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
                if (dialog.Result == MessageBoxResult.OK)
                {
                    item.IsDelTradeOpenFromTradeList = true;
                    for (int j = 0; j < item.TradeList.Count; j++)
                    {
                        TradesOpen trade = item.TradeList[j];
                        trade.IsKillOrdersTradeOpen = true;
                        trade.IsClosePosTradeOpen = true;
                        trade.IsDelTradeOpen = true;
                    }
                    item.IsRun = true;

                }
            }
        }

        #region cell 

        /// <summary>
        /// Refreshes the info tabs only when the grid's SelectedItem is a BaseRobotModel. A cleared
        /// selection leaves the tabs showing the previous robot.
        /// </summary>
        private void DtgdRobot_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                BaseRobotModel baseRobotModel = dataGrid.SelectedItem as BaseRobotModel;

                if (baseRobotModel != null)
                {
                    UpdateInfo(baseRobotModel);
                }
            }
        }

        /// <summary>
        /// Robot whose events currently feed the info tabs. It starts as an empty model, so the
        /// first unsubscribe in UpdateInfo has a non-null target.
        /// </summary>
        BaseRobotModel _lastSelectedRobot = new BaseRobotModel();
        /// <summary>
        /// Refills the tabs, then moves the four event subscriptions from the previous robot to the
        /// new one, so only one robot feeds the tabs at a time. Selecting the same robot again
        /// removes and re-adds its handlers, which keeps one subscription each.
        /// </summary>
        void UpdateInfo(BaseRobotModel baseRobotModel)
        {

            NewDataSourceForTabItem(baseRobotModel);
            if (baseRobotModel != null)
            {
                if (_lastSelectedRobot != null)
                {
                    _lastSelectedRobot.OnAddPersonalLog -= SetPersonalLogToForm;
                    _lastSelectedRobot.OnAddNewDeal -= SetDealsToForm;
                    _lastSelectedRobot.OnAddTradesOpen -= SetOrdersToForm;
                    _lastSelectedRobot.OnUpdateTableInfoAftePreTradeEmulation -= UpdateTableInfoAfterPreTradeEmulation;
                }  
                baseRobotModel.OnAddPersonalLog += SetPersonalLogToForm;
                baseRobotModel.OnAddNewDeal += SetDealsToForm;
                baseRobotModel.OnAddTradesOpen += SetOrdersToForm;
                baseRobotModel.OnUpdateTableInfoAftePreTradeEmulation += UpdateTableInfoAfterPreTradeEmulation;
                _lastSelectedRobot = baseRobotModel;
            }
        }

        /// <summary>
        /// Rebuilds the tabs from the robot's stored data, but only while exactly one row is
        /// selected; with several rows selected the event is ignored.
        /// </summary>
        private void UpdateTableInfoAfterPreTradeEmulation()
        {
            if (DtgdRobot.SelectedItems.Count == 1)
            {
                BaseRobotModel baseRobotModel = DtgdRobot.SelectedItem as BaseRobotModel;
                if (baseRobotModel != null)
                {
                    NewDataSourceForTabItem(baseRobotModel);
                }
            }
        }

        #region Metods for info by robots

        #endregion

        /// <summary>
        /// Runs AddOrders directly when called on the dispatcher thread, otherwise queues it with
        /// BeginInvoke without waiting. WPF-bound ObservableCollections must be changed on the
        /// thread that owns the view.
        /// </summary>
        private void SetOrdersToForm(List<TradesOpen> order)
        {
            if (_dispatcher.CheckAccess())
            {
                AddOrders(order);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() => { AddOrders(order); }));
            }
        }

        /// <summary>
        /// Replaces the whole content of Orders with the given list, which is a full snapshot and
        /// not an increment. An item that fails to add is skipped, and the rest are still added.
        /// </summary>
        private void AddOrders(List<TradesOpen> order)
        {
            Orders.Clear();
            try
            {
                for (int i = 0; i < order.Count; i++)
                {
                    try
                    {
                        Orders.Add(order[i]);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Same thread handling as SetOrdersToForm, applied to a single new deal.
        /// </summary>
        private void SetDealsToForm(IStatisticDeal deal)
        {
            if (_dispatcher.CheckAccess())
            {
                AddDeals(deal);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() => { AddDeals(deal); }));
            }

        }

        /// <summary>
        /// New deals go to index 0, so the newest is on top, matching the reversed order built in
        /// NewDataSourceForTabItem. A deal that is not a StatisticDeals becomes null through the
        /// as-cast and is inserted as null.
        /// </summary>
        private void AddDeals(IStatisticDeal deal)
        {
            Deals.Insert(0, deal as StatisticDeals);
        }

        /// <summary>
        /// First raises a debug-output notice on the terminal from the calling thread, with the
        /// client code, time, robot and strategy names and a text of the localized strategy label,
        /// the strategy name, the localized name label, the robot name and the message. The log row
        /// is then added to the tab on the UI thread.
        /// </summary>
        private void SetPersonalLogToForm(PersonalLog log)
        {
            absTerminal.Raise_AlertSignals(
            EnumNotice.DebugOutput, new NoticeModel { Account = log.ClientCode, Comment = LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.StrategyKey) + ": " + log.NameStatetgy + " " + LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.NameKey) + ": " + log.NameRobot + " " + log.Message, Time = log.DateTimeMessage, NameRobot = log.NameRobot, NameStrategy = log.NameStatetgy });

            if (_dispatcher.CheckAccess())
            {
                AddPersonalLog(log);
            }
            else
            {
                _dispatcher.BeginInvoke(new Action(() => { AddPersonalLog(log); }));
            }
        }

        /// <summary>
        /// Newest log entries go on top; NewDataSourceForTabItem copies stored logs in list order
        /// instead.
        /// </summary>
        private void AddPersonalLog(PersonalLog log)
        {
            PersonalLogs.Insert(0, log);
        }
        #endregion

        #region Dataset for tabItem

        /// <summary>
        /// Raised by the four collection setters below when a new collection replaces the old one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChangedInfo;
        protected void RaisePropertyChangedInfo(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChangedInfo;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Created lazily on first read. The setter raises the change only when the reference
        /// differs, so assigning the same collection again sends no notification.
        /// </summary>
        public ObservableCollection<PersonalLog> PersonalLogs
        {
            get { return _personalLogs ?? (_personalLogs = new ObservableCollection<PersonalLog>()); }
            set
            {
                if (_personalLogs != value)
                {
                    _personalLogs = value;
                    RaisePropertyChangedInfo("PersonalLogs");
                }
            }
        }
        public ObservableCollection<PersonalLog> CommonLogs
        {
            get { return _commonLogs ?? (_commonLogs = new ObservableCollection<PersonalLog>()); }
            set
            {
                if (_commonLogs != value)
                {
                    _commonLogs = value;
                    RaisePropertyChangedInfo("CommonLogs");
                }
            }
        }
        public ObservableCollection<StatisticDeals> Deals
        {
            get { return _deals ?? (_deals = new ObservableCollection<StatisticDeals>()); }
            set
            {
                if (_deals != value)
                {
                    _deals = value;
                    RaisePropertyChangedInfo("Deals");
                }
            }
        }
        public ObservableCollection<TradesOpen> Orders
        {
            get { return _orders ?? (_orders = new ObservableCollection<TradesOpen>()); }
            set
            {
                if (_orders != value)
                {
                    _orders = value;
                    RaisePropertyChangedInfo("Orders");
                }
            }
        }

        /// <summary>
        /// Gives each info tab a fresh collection filled from the robot's stored data, hands it to
        /// the matching user control, and writes the stored counts back to the robot. Any failure
        /// is reported through Raise_OnSomething instead of a dialog. CommonLogs is not touched.
        /// </summary>
        private void NewDataSourceForTabItem(BaseRobotModel brm)
        {
            if (brm == null) return;
            try
            {
                var selectedItem = brm;
                // A new collection replaces the old one instead of clearing it, so the previous
                // robot's collection handed to the control is left as it was.
                PersonalLogs = new ObservableCollection<PersonalLog>();
                if (selectedItem != null)
                    for (int i = 0; i < selectedItem.PersonalLogs.Count; i++)
                    {
                        PersonalLogs.Add(selectedItem.PersonalLogs[i]);
                    }
                UcInfoPersonalLogs.SetParam(PersonalLogs);
                if (selectedItem != null) selectedItem.CountPersonalLogs = selectedItem.PersonalLogs.Count;

                Orders = new ObservableCollection<TradesOpen>();
                if (selectedItem != null)
                    for (int i = 0; i < selectedItem.TradeList.Count; i++)
                    {
                        Orders.Add(selectedItem.TradeList[i]);
                    }
                UcInfoOrders.SetParam(Orders, _robotsItem.Stratetgy);
                if (selectedItem != null) selectedItem.CountTradeList = selectedItem.TradeList.Count;

                Deals = new ObservableCollection<StatisticDeals>();
                if (selectedItem != null)
                    for (int i = 0; i < selectedItem.StatisticRobot.TradeDealsList.Count; i++)
                    {
                        // Inserting each deal at index 0 reverses the stored order. Example:
                        // stored [d1, d2, d3] is shown as [d3, d2, d1], newest first, just as
                        // AddDeals adds live deals.
                        Deals.Insert(0, selectedItem.StatisticRobot.TradeDealsList[i] as StatisticDeals);
                    }
                // The deals control receives null for both extra arguments.
                UcInfoDeals.SetParam(Deals, null, null);
                if (selectedItem != null)
                    selectedItem.CountDeals = selectedItem.StatisticRobot.TradeDealsList.Count;

                if (selectedItem != null)
                {
                    UcDaytatisticView.SetParam(selectedItem);
                }

            }
            catch (Exception ex)
            {
                absTerminal.Raise_OnSomething(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ErrorUpdateDataKey) + " " + ex.Message, false);
            }

        }



        #endregion

        #region MigrashChanges

        /// <summary>
        /// After confirmation, every trade of every checked robot is marked as a pre-trade
        /// emulation deal. MnitRealPosAll_OnClick is the exact inverse and clears the flag.
        /// </summary>
        private void MnitVirtaulPosAll_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyDoHistoryPositionsKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                for (int i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        for (int j = 0; j < TableItems[i].TradeList.Count; j++)
                        {
                            TableItems[i].TradeList[j].IsPretradeEmulationDeal = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the emulation flag on every trade of each checked robot, after confirmation.
        /// </summary>
        private void MnitRealPosAll_OnClick(object sender, RoutedEventArgs e)
        {
            DialogOkCancel dialog = new DialogOkCancel(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ReallyDoRealPositionsKey), LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            if (dialog.Result == MessageBoxResult.OK)
            {
                for (int i = 0; i < TableItems.Count; i++)
                {
                    if (TableItems[i].Check)
                    {
                        for (int j = 0; j < TableItems[i].TradeList.Count; j++)
                        {
                            TableItems[i].TradeList[j].IsPretradeEmulationDeal = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-robot version without confirmation: the selected robot's trades are all marked as
        /// emulation deals.
        /// </summary>
        private void MnitVirtaulPos_OnClick(object sender, RoutedEventArgs e)
        {
            BaseRobotModel item = (DtgdRobot.SelectedItem as BaseRobotModel);
            if (item != null)
            {
                for (int j = 0; j < item.TradeList.Count; j++)
                {
                    item.TradeList[j].IsPretradeEmulationDeal = true;
                }
            }
        }

        /// <summary>
        /// Single-robot version without confirmation: clears the emulation flag on all of the
        /// selected robot's trades.
        /// </summary>
        private void MnitRealPos_OnClick(object sender, RoutedEventArgs e)
        {
            BaseRobotModel item = (DtgdRobot.SelectedItem as BaseRobotModel);
            if (item != null)
            {
                for (int j = 0; j < item.TradeList.Count; j++)
                {
                    item.TradeList[j].IsPretradeEmulationDeal = false;
                }
            }
        }

        /// <summary>
        /// Starts a drag on the row under the pointer. The lookup is relative to the grid position,
        /// a row in cell-edit mode cannot be dragged, and a press outside any row starts nothing.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsEditing)
                return;

            var draggedItem = UIHelpers.TryFindFromPoint<DataGridRow>(sender as UIElement, e.GetPosition(DtgdRobot));
            if (draggedItem == null || draggedItem.IsEditing)
                return;

            IsDragging = true;
            DraggedItem = (BaseRobotModel)draggedItem.Item;
        }

        /// <summary>
        /// Dependency property wrapper, so the dragged row can take part in WPF bindings.
        /// </summary>
        public BaseRobotModel DraggedItem
        {
            get { return (BaseRobotModel)GetValue(DraggedItemProperty); }
            set { SetValue(DraggedItemProperty, value); }
        }

        /// <summary>
        /// Set on mouse-down over a row and cleared only by ResetDragDrop, which runs on every
        /// mouse-up that passes the initial guard.
        /// </summary>
        public bool IsDragging { get; set; }

        /// <summary>
        /// The drop target is whatever row OnMouseMove last selected. The dragged row is removed
        /// and reinserted at the target's old index. Example: [A, B, C, D], dragging A onto C: C is
        /// at 2, removing A gives [B, C, D], inserting at 2 gives [B, C, A, D]. Dragging D onto B
        /// gives [A, D, B, C]. Only TableItems changes here.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsDragging || IsEditing)
                return;
            // get the target item
            try
            {
                var targetItem = (BaseRobotModel)DtgdRobot.SelectedItem;

                // With no selection IndexOf(null) returns -1, so nothing moves. Dropping a row on
                // itself is skipped by the reference test.
                if (targetItem == null || !ReferenceEquals(DraggedItem, targetItem))
                {
                    var index = TableItems.IndexOf(targetItem);
                    if (index > -1)
                    {
                        TableItems.Remove(DraggedItem);
                        TableItems.Insert(index, DraggedItem);
                        DtgdRobot.SelectedItem = DraggedItem;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Runs even after a failed move, because exceptions inside the move are swallowed.
            ResetDragDrop();

        }

        /// <summary>
        /// Ends the drag and makes the grid editable again.
        /// </summary>
        private void ResetDragDrop()
        {
            IsDragging = false;
            DtgdRobot.IsReadOnly = false;
        }

        /// <summary>
        /// While the left button is held during a drag, the row under the pointer becomes the
        /// selection. Mouse-up reads it as the target, and each selection change also refreshes the
        /// info tabs through DtgdRobot_OnSelectionChanged.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsDragging || e.LeftButton != MouseButtonState.Pressed)
                return;

            // get the target item
            var targetItem = UIHelpers.TryFindFromPoint<DataGridRow>(DtgdRobot, e.GetPosition(DtgdRobot));
            if (targetItem == null)
            {
                return;
            }

            DtgdRobot.SelectedItem = targetItem.Item;
        }

        /// <summary>
        /// Detaching and reattaching TableItems makes the grid rebuild its rows from the
        /// collection.
        /// </summary>
        private void MnitCancelSort_OnClick(object sender, RoutedEventArgs e)
        {
            DtgdRobot.ItemsSource = null;
            DtgdRobot.ItemsSource = TableItems;
        }


        /// <summary>
        /// Exports only checked robots into the chosen folder, named after the strategy. With an
        /// empty robot list the folder dialog is never shown because of short-circuit evaluation.
        /// With robots present but none checked, a message is shown instead.
        /// </summary>
        private void MnitExport_Click(object sender, RoutedEventArgs e)
        {
            string name = _robotsItem.Stratetgy.NameStratetgy;
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            if (_robotsItem.BaseRobotModelList.Count > 0 && fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = fbd.SelectedPath;
                List<BaseRobotModel> exportRobots = new List<BaseRobotModel>();
                for (int i = 0; i < _robotsItem.BaseRobotModelList.Count; i++)
                {
                    if (_robotsItem.BaseRobotModelList[i].Check)
                    {
                        exportRobots.Add(_robotsItem.BaseRobotModelList[i]);
                    }

                }
                if (exportRobots.Count > 0)
                {
                    XmlHistory.SetXmlExportTamplates(exportRobots, path, name);
                }
                else
                {
                    new DialogMessage("Для экспорта необходимо отметить роботов", LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
                }



            }
        }

        /// <summary>
        /// Imports robots from an XML template file. Each robot loses its deals and trades, gets
        /// the strategy's events, is stopped, and is added to both lists before Save. If the
        /// content is not a List of BaseRobotModel the cast throws and an error is shown. Robots
        /// added before a failure stay in the lists.
        /// </summary>
        private void MnitImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.FilesKey) + " xml|*.xml";
                if (dlg.ShowDialog() == true)
                {
                    var robotsList = (List<BaseRobotModel>)XmlHistory.GetXmlImportTamplates(dlg.FileName);
                    foreach (BaseRobotModel item in robotsList)
                    {
                        item.TradeDealsList.Clear();
                        item.TradeList.Clear();
                        _logicModuls.AddEvenForRobots(item, _robotsItem.Stratetgy, false, true);
                        item.IsRun = false;
                        this.TableItems.Add(item);
                        _logicModuls.BaseRobotModelList.Add(item);
                    }
                    DtgdRobot.ItemsSource = TableItems;
                    Save();
                }

            }
            catch (Exception ex)
            {
                new DialogMessage(LanguageModel.GetString(PRIVALIN.Resources.RobotsBaseViewKey.ErrorImportSettingsKey)+ " " + ex.Message, LanguageModel.GetString(PRIVALIN.Resources.LanguageDialogMessageKeys.CaptionAttentionKey));
            }

        }

        /// <summary>
        /// Like MnitExport_Click, but every robot is exported whatever its Check flag.
        /// </summary>
        private void MnitExportAll_Click(object sender, RoutedEventArgs e)
        {
            string name = _robotsItem.Stratetgy.NameStratetgy;
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            if (_robotsItem.BaseRobotModelList.Count > 0 && fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = fbd.SelectedPath;
                List<BaseRobotModel> exportRobots = new List<BaseRobotModel>();
                for (int i = 0; i < _robotsItem.BaseRobotModelList.Count; i++)
                {
                    exportRobots.Add(_robotsItem.BaseRobotModelList[i]);
                }
                XmlHistory.SetXmlExportTamplates(exportRobots, path, name);
            }
        }

        /// <summary>
        /// Only one column-settings window is kept open: any application window whose title equals
        /// the localized column-settings text is brought to the front. Otherwise a new non-modal
        /// ColumnSetting is opened with this view's checkbox instances, so changes made there are
        /// applied and saved here.
        /// </summary>
        private void MenuCoulumsVisible_Click(object sender, RoutedEventArgs e)
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.Title == LanguageModel.GetString(PRIVALIN.Resources.LanguageRobotWinKeys.SettingColumnsKey))
                {
                    window.Activate();
                    return;
                }
            }
            ColumnSetting w = new ColumnSetting(_columnCheckBox);
            w.Show();
        }
        #endregion

    }


}
