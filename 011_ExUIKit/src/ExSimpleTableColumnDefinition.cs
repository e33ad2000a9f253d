/*
 * Describes one ExSimpleTable column given in markup and turns it into a WPF text column through
 * CreateColumn. The BindingColumn* properties matter only when ColumnType is Binding; a Text
 * column ignores them.
 */
namespace Ex.UI.Kit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// One column of an ExSimpleTable given in markup: header, width and the row property it shows.
    /// </summary>
    public class ExSimpleTableColumnDefinition
    {
        public object Header { get; set; }

        public DataGridLength Width { get; set; } = DataGridLength.Auto;

        public string BindingPropertyName { get; set; }

        public string HeaderStringFormat { get; set; }

        public ExSimpleTableColumnType ColumnType { get; set; }

        public string BindingColumnPropertyName { get; set; }

        public string BindingColumnPropertyValue { get; set; }

        public Brush BindingColumnPropertyBackgroundColor { get; set; }

        public Brush BindingColumnPropertyForegroundColor { get; set; }

        public FontWeight BindingColumnFontWeight { get; set; } = FontWeights.Normal;

        /// <summary>
        /// NaN means the column has no size of its own, so CreateColumn leaves the column's
        /// FontSize at the grid's default.
        /// </summary>
        public double FontSize { get; set; } = double.NaN;

        /// <summary>
        /// Builds the grid column this definition describes.
        /// </summary>
        public DataGridColumn CreateColumn()
        {
            // Always builds a text column whatever ColumnType is; each row shows its
            // BindingPropertyName property.
            var column = new DataGridTextColumn
            {
                Header = Header,
                Width = Width,
                Binding = new Binding(BindingPropertyName),
                HeaderStringFormat = HeaderStringFormat
            };
            if (!double.IsNaN(FontSize))
                column.FontSize = FontSize;

            if (ColumnType == ExSimpleTableColumnType.Binding)
            {
                // Rows that do not match show an empty cell.
                var cellStyle = new Style(typeof(DataGridCell));
                // Every cell starts Hidden; unlike Collapsed, Hidden keeps the cell's space, so
                // the row layout does not shift.
                cellStyle.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Hidden));
                // The trigger makes the cell visible when the row's BindingColumnPropertyName
                // property equals BindingColumnPropertyValue; with name Side and value Buy, the
                // cell shows only in rows whose Side is Buy.
                var match = new DataTrigger { Binding = new Binding(BindingColumnPropertyName), Value = BindingColumnPropertyValue };
                match.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Visible));
                if (BindingColumnPropertyBackgroundColor != null)
                    match.Setters.Add(new Setter(Control.BackgroundProperty, BindingColumnPropertyBackgroundColor));
                if (BindingColumnPropertyForegroundColor != null)
                    match.Setters.Add(new Setter(Control.ForegroundProperty, BindingColumnPropertyForegroundColor));
                // The font weight is always set in the trigger, Normal unless given, while the
                // colours above are added only when set.
                match.Setters.Add(new Setter(Control.FontWeightProperty, BindingColumnFontWeight));
                cellStyle.Triggers.Add(match);
                column.CellStyle = cellStyle;
            }
            return column;
        }
    }
}
