/*
 * Shows a window that hosts the caller's check boxes in LbxNameColumns and detaches them when it
 * closes.
 */
using Ex.UI.Kit;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace ModulSolution.View.Robots
{
    public partial class ColumnSetting : ExWindow
    {
        public ColumnSetting(List<ExCheckBox> columnCheckBox )
        {
            InitializeComponent();

            foreach (ExCheckBox exCheckBox in columnCheckBox)
            {
                LbxNameColumns.Children.Add(exCheckBox);
            }
        }
        private void ExWindow_Closing(object sender, CancelEventArgs e)
        {
              // A WPF element can have only one parent, so emptying the panel lets the same check
              // boxes be added to another window later.
              LbxNameColumns.Children.Clear(); 
        }
    }
}
