/*
 * Shows a collection of notice models in a data grid and lets the user move through it with
 * buttons: one row forward or back, jump to the first or last row, or clear the list. The grid is
 * bound directly to the collection passed to the constructor, so the grid and the caller share the
 * same list. Clearing from this window therefore empties the caller's collection as well. The
 * parameterless constructor leaves the grid without an items source and the list field unset.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using BelbeNor.CommonSettings.Notice;
using Ex.UI.Kit;

namespace TerminalZenravo.View.Notice
{
    /// <summary>
    /// Логика взаимодействия для NoticeBox.xaml
    /// </summary>
    public partial class NoticeBox : ExWindow
    {
        private ObservableCollection<NoticeModel> _noticeModelList; 

		public NoticeBox()
		{
			InitializeComponent();
	    }
        public NoticeBox(ObservableCollection<NoticeModel> noticeModelList)
        {
            InitializeComponent();
            _noticeModelList = noticeModelList;
            DtgdSignals.ItemsSource = _noticeModelList;
            DtgdSignals.SelectedIndex = 0;
        }

        /// <summary>
        /// Moves the selection back to the first row.
        /// </summary>
        public void SetNewMessageVisible(int index)
        {
            DtgdSignals.SelectedIndex = 0;
        }

        /// <summary>
        /// Steps one row forward, but only while a next row exists. For example, with 5 rows and
        /// index 4, the check 5 &gt; 5 fails and the selection stays on the last row. When nothing
        /// is selected (index -1) and rows exist, the first row is selected instead.
        /// </summary>
        private void BtnSingleRight_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdSignals.SelectedIndex >= 0 && DtgdSignals.Items.Count > 0)
            {
                if (DtgdSignals.Items.Count > DtgdSignals.SelectedIndex + 1)
                {
                    DtgdSignals.SelectedIndex = DtgdSignals.SelectedIndex + 1;
                }
            }
            else
            {
                if (DtgdSignals.Items.Count > 0)
                {
                    DtgdSignals.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Steps one row back while the index is above 0. At row 0, or with nothing selected, it
        /// selects the first row if any rows exist.
        /// </summary>
        private void BtnSingleLeft_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdSignals.SelectedIndex > 0 && DtgdSignals.Items.Count > 0)
            {
                if (DtgdSignals.SelectedIndex - 1 >= 0)
                {
                    DtgdSignals.SelectedIndex = DtgdSignals.SelectedIndex - 1;
                }
            }
            else
            {
                if (DtgdSignals.Items.Count > 0)
                {
                    DtgdSignals.SelectedIndex = 0;
                }
            }
        }

        private void BtnAllLeft_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdSignals.Items.Count > 0)
            {
                DtgdSignals.SelectedIndex = 0;
            }
        }

        private void BtnAllRight_OnClick(object sender, RoutedEventArgs e)
        {
            if (DtgdSignals.Items.Count > 0)
            {
                // The last row's index is Count - 1, so 5 rows give index 4.
                DtgdSignals.SelectedIndex = DtgdSignals.Items.Count - 1;
            }
        }

        private void DtgdSignals_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void BtnClear_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears the collection shared with the caller, not a copy of it.
            _noticeModelList.Clear();
        }
    }
}
