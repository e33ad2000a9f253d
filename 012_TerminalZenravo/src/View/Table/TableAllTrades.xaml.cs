/*
 * Code-behind that only builds the table's XAML-defined layout on construction.
 */
using System.Windows.Controls;
using BelbeNor.Table;

namespace TerminalZenravo.View.Table
{
    public partial class TableAllTradesOrTick
    {
        public TableAllTradesOrTick()
        {
            InitializeComponent();
        }
    }
}
