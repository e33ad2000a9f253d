/*
 * Data grid with extra properties for its template: borders, corner radius, paddings, top and
 * bottom heights, a header check box and management-button visibility. It also has a
 * ColumnDefinitions collection filled from markup. Adding definitions turns off automatic column
 * generation and inserts each created column into Columns at the matching index. Other collection
 * changes also switch off AutoGenerateColumns but leave Columns as it is. An ExSimpleTableManager
 * can link to a table and reveal its management buttons.
 */
namespace Ex.UI.Kit
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;

    public class ExSimpleTable : DataGrid
    {
        public static readonly DependencyProperty ContentCheckBoxHeaderProperty =
            DependencyProperty.Register("ContentCheckBoxHeader", typeof(string), typeof(ExSimpleTable));
        /// <summary>
        /// The header check box state starts as true.
        /// </summary>
        public static readonly DependencyProperty IsCheckedHeaderProperty = DependencyProperty.Register(
            "IsCheckedHeader", typeof(bool), typeof(ExSimpleTable), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Collapsed by default. A linked ExSimpleTableManager sets it to Visible once the table
        /// has loaded.
        /// </summary>
        public static readonly DependencyProperty VisibleManagementButtonsProperty =
            DependencyProperty.Register("VisibleManagementButtons",
                typeof(Visibility), typeof(ExSimpleTable),
                new FrameworkPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Both border switches default to true, so borders show unless they are turned off.
        /// </summary>
        public static readonly DependencyProperty EnableHeaderBorderProperty =
            DependencyProperty.Register("EnableHeaderBorder", typeof(bool), typeof(ExSimpleTable),
                new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty EnableMainBorderProperty =
            DependencyProperty.Register("EnableMainBorder", typeof(bool), typeof(ExSimpleTable),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// The defaults give square corners and no row or header row padding.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius",
            typeof(CornerRadius), typeof(ExSimpleTable), new FrameworkPropertyMetadata(new CornerRadius(0.0)));

        public static readonly DependencyProperty RowPaddingProperty = DependencyProperty.Register("RowPadding",
            typeof(Thickness), typeof(ExSimpleTable), new FrameworkPropertyMetadata(new Thickness(0.0)));

        public static readonly DependencyProperty HeaderRowPaddingProperty = DependencyProperty.Register(
            "HeaderRowPadding",
            typeof(Thickness), typeof(ExSimpleTable), new FrameworkPropertyMetadata(new Thickness(0.0)));

        /// <summary>
        /// Header cells default to 8 units left and right and 4 top and bottom, in Thickness order
        /// left, top, right, bottom.
        /// </summary>
        public static readonly DependencyProperty HeaderCellPaddingProperty = DependencyProperty.Register(
            "HeaderCellPadding",
            typeof(Thickness), typeof(ExSimpleTable), new FrameworkPropertyMetadata(new Thickness(8, 4, 8, 4)));

        /// <summary>
        /// Heights of the table's top and bottom areas, for its template.
        /// </summary>
        public static readonly DependencyProperty topHeightProperty = DependencyProperty.Register("topHeight",
            typeof(double), typeof(ExSimpleTable), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty bottomHeightProperty = DependencyProperty.Register("bottomHeight",
            typeof(double), typeof(ExSimpleTable), new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Columns given in markup; each one added becomes a grid column in the same place.
        /// </summary>
        public ObservableCollection<ExSimpleTableColumnDefinition> ColumnDefinitions { get; } =
            new ObservableCollection<ExSimpleTableColumnDefinition>();

        public ExSimpleTable()
        {
            // The handler runs for every kind of change, so AutoGenerateColumns goes false even on
            // a removal or reset. Only Add actions are copied into Columns.
            ColumnDefinitions.CollectionChanged += (s, e) =>
            {
                AutoGenerateColumns = false;
                // Each new definition's column goes to NewStartingIndex plus its offset in the
                // batch. For example, adding two definitions at index 1 inserts their columns at 1
                // and 2, which keeps Columns in step with ColumnDefinitions as long as both grew
                // together.
                if (e.Action == NotifyCollectionChangedAction.Add)
                    for (var i = 0; i < e.NewItems.Count; i++)
                        Columns.Insert(e.NewStartingIndex + i, ((ExSimpleTableColumnDefinition)e.NewItems[i]).CreateColumn());
            };
        }

        public double topHeight
        {
            get { return (double)this.GetValue(topHeightProperty); }
            set { this.SetValue(topHeightProperty, value); }
        }

        public double bottomHeight
        {
            get { return (double)this.GetValue(bottomHeightProperty); }
            set { this.SetValue(bottomHeightProperty, value); }
        }

        /// <summary>
        /// Text for the header check box, registered with no default, so it starts null.
        /// </summary>
        public string ContentCheckBoxHeader
        {
            get { return (string)this.GetValue(ContentCheckBoxHeaderProperty); }
            set { this.SetValue(ContentCheckBoxHeaderProperty, value); }
        }

        public bool IsCheckedHeader
        {
            get { return (bool)GetValue(IsCheckedHeaderProperty); }
            set { SetValue(IsCheckedHeaderProperty, value); }
        }

        public Visibility VisibleManagementButtons
        {
            get { return (Visibility)this.GetValue(VisibleManagementButtonsProperty); }
            set { this.SetValue(VisibleManagementButtonsProperty, value); }
        }

        public bool EnableHeaderBorder
        {
            get { return (bool)this.GetValue(EnableHeaderBorderProperty); }
            set { this.SetValue(EnableHeaderBorderProperty, value); }
        }

        public bool EnableMainBorder
        {
            get { return (bool)this.GetValue(EnableMainBorderProperty); }
            set { this.SetValue(EnableMainBorderProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        public Thickness RowPadding
        {
            get { return (Thickness)this.GetValue(RowPaddingProperty); }
            set { this.SetValue(RowPaddingProperty, value); }
        }

        public Thickness HeaderRowPadding
        {
            get { return (Thickness)this.GetValue(HeaderRowPaddingProperty); }
            set { this.SetValue(HeaderRowPaddingProperty, value); }
        }

        public Thickness HeaderCellPadding
        {
            get { return (Thickness)this.GetValue(HeaderCellPaddingProperty); }
            set { this.SetValue(HeaderCellPaddingProperty, value); }
        }
    }
}
