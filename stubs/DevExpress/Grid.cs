// Stand-in for DevExpress.Xpf.Grid (the data grid, its table view, columns and summaries), which is
// not served: only the members that Devart.ReviewAssistant.Reports uses and the XAML tag dxg:GridControl. What needs the real
// grid (columns from data, sorting, grouping, summaries, best fit) throws NotSupportedException.
// See Xmlns.cs.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Filtering;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.XtraGrid;

namespace DevExpress.Xpf.Grid
{
    public enum ColumnFilterMode
    {
        Value,
        DisplayText
    }

    public enum BestFitArea
    {
        None,
        Rows
    }

    public enum GridSummaryItemAlignment
    {
        Default,
        Right
    }

    public class ColumnBase : DependencyObject
    {
        public string FieldName { get; set; }
        public Type FieldType { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public double Width { get; set; }
        public double MinWidth { get; set; }
        public bool ReadOnly { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnFilterMode ColumnFilterMode { get; set; }
        public BestFitArea BestFitArea { get; set; }
        public BestFitMode BestFitMode { get; set; }
        public BaseEditSettings EditSettings { get; set; }
        public ControlTemplate DisplayTemplate { get; set; }
        public ControlTemplate EditTemplate { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public Style PrintCellStyle { get; set; }
        public DataViewBase View { get; set; }
    }

    public class GridColumn : ColumnBase
    {
        public bool IsGrouped { get; set; }
        public int GroupIndex { get; set; }
        public ColumnGroupInterval GroupInterval { get; set; }
        public DataTemplate GroupValueTemplate { get; set; }
    }

    public class ColumnCollectionBase<TColumn> : ObservableCollection<TColumn> where TColumn : ColumnBase
    {
        public TColumn this[string fieldName]
        {
            get { return this.FirstOrDefault(c => c.FieldName == fieldName); }
        }
    }

    public class GridColumnCollection : ColumnCollectionBase<GridColumn>
    {
    }

    public class GridSummaryItem
    {
        public string FieldName { get; set; }
        public SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }
        public GridSummaryItemAlignment Alignment { get; set; }
        public object Tag { get; set; }
    }

    public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem>
    {
        public GridSummaryItem Add(SummaryItemType summaryType, string fieldName)
        {
            var item = new GridSummaryItem { SummaryType = summaryType, FieldName = fieldName };
            Add(item);
            return item;
        }
    }

    public class CustomColumnSortEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class CustomGroupDisplayTextEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomGroupDisplayTextEventHandler(object sender, CustomGroupDisplayTextEventArgs e);

    public class CustomSummaryEventArgs : EventArgs
    {
        public bool IsGroupSummary { get; set; }
        public CustomSummaryProcess SummaryProcess { get; set; }
        public int GroupRowHandle { get; set; }
        public object TotalValue { get; set; }
    }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);

    public class FilterPopupEventArgs : RoutedEventArgs
    {
        public ColumnBase Column { get; set; }
        public ComboBoxEdit ComboBoxEdit { get; set; }
    }

    public delegate void FilterPopupEventHandler(object sender, FilterPopupEventArgs e);

    public class FilterEditorEventArgs : RoutedEventArgs
    {
        public FilterControl FilterControl { get; set; }
    }

    public delegate void FilterEditorEventHandler(object sender, FilterEditorEventArgs e);

    public abstract class DataControlBase : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase));

        public static bool AllowInfiniteGridSize { get; set; }

        /// <summary>
        /// Only stored in this stub, so no rows are shown; the library grid lists the items.
        /// </summary>
        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataViewBase View { get; set; }
    }

    public class GridControl : DataControlBase
    {
        public GridControl()
        {
            Columns = new GridColumnCollection();
            TotalSummary = new GridSummaryItemCollection();
            GroupSummary = new GridSummaryItemCollection();
        }

        public GridColumnCollection Columns { get; private set; }
        public GridSummaryItemCollection TotalSummary { get; private set; }
        public GridSummaryItemCollection GroupSummary { get; private set; }
        public CriteriaOperator FilterCriteria { get; set; }
        /// <summary>
        /// Kept apart from FilterCriteria here; in the library, setting one updates the other, and
        /// either one filters the rows.
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// None of these events is ever raised by this stub, whereas the library raises them while
        /// sorting, summing, grouping and filtering.
        /// </summary>
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CustomSummaryEventHandler CustomSummary;
        public event CustomGroupDisplayTextEventHandler CustomGroupDisplayText;
        public event RoutedEventHandler FilterChanged;
        public event RoutedEventHandler EndGrouping;

        /// <summary>
        /// Throws here; the library creates a column for each field of the items source.
        /// </summary>
        public void PopulateColumns() { throw StandIn.NotHere(); }
        public void ClearColumnFilter(GridColumn column) { throw StandIn.NotHere(); }
        /// <summary>
        /// This call and the grouping and summary calls below all throw, where the library reorders
        /// the rows or computes the values.
        /// </summary>
        public void SortBy(GridColumn column, ColumnSortOrder sortOrder) { throw StandIn.NotHere(); }
        public void GroupBy(string fieldName) { throw StandIn.NotHere(); }
        public void UngroupBy(string fieldName) { throw StandIn.NotHere(); }
        public void UpdateGroupSummary() { throw StandIn.NotHere(); }
        public object GetGroupSummaryValue(int rowHandle, GridSummaryItem item) { throw StandIn.NotHere(); }
        public int GetParentRowHandle(int rowHandle) { throw StandIn.NotHere(); }
        public object GetTotalSummaryValue(GridSummaryItem item) { throw StandIn.NotHere(); }
    }

    public abstract class DataViewBase : Control
    {
        public bool ShowFixedTotalSummary { get; set; }

        public event FilterPopupEventHandler ShowFilterPopup;
        public event FilterEditorEventHandler FilterEditorCreated;
        public event RoutedEventHandler HiddenColumnChooser;

        /// <summary>
        /// Both throw here; the library opens the filter editor dialog and measures the column's
        /// best-fit width.
        /// </summary>
        public void ShowFilterEditor(ColumnBase defaultColumn) { throw StandIn.NotHere(); }
        public double CalcColumnBestFitWidth(ColumnBase column) { throw StandIn.NotHere(); }
    }

    public abstract class GridViewBase : DataViewBase
    {
        public static readonly DependencyProperty VisibleColumnsProperty =
            DependencyProperty.Register("VisibleColumns", typeof(GridColumnCollection), typeof(GridViewBase));

        public bool ShowGroupPanel { get; set; }
    }

    public class TableView : GridViewBase
    {
        public bool AutoWidth { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowTotalSummary { get; set; }
        public ScrollBarVisibility VerticalScrollbarVisibility { get; set; }
    }
}
