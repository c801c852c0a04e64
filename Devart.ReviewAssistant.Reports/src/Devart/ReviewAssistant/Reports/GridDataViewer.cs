/*
 * Shows report data in a DevExpress grid. FillComboBox turns ReportData into a DataTable, rebuilds
 * the columns with per-type templates, converters, default sorting, grouping and summaries, and
 * then RestoreSettings applies the layout saved for the report type in ReviewAssistantOptions. The
 * save-on-change handlers are attached only after the deferred FixColumnWidths step. From then on,
 * filter, column, column chooser and grouping changes are written back by SaveSettings.
 * HasDefaultSettings compares those saved settings with the report's own defaults. Group rows
 * carry a custom count statistic that also shows the group's share of its parent's count.
 */
#region Using Directives

using Devart.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Utils;
using Devart.ReviewAssistant.View;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors.Filtering;
using DevExpress.Xpf.Editors;
using DevExpress.XtraGrid;
using DevExpress.Data;
using System.Windows.Forms;
using System.Globalization;

#endregion

namespace Devart.ReviewAssistant.Reports {

	/// <summary>Represents grid data viewer.</summary>
	public class GridDataViewer : DataViewer {

		#region Constructors

		/// <summary>Creates instance of <see cref="GridDataViewer"/> object.</summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly",
			Justification = "Control with name _allElementsComboBoxItem is a class member.")]
		public GridDataViewer(GridControl gridControl, ReportParameters reportParameters, ReportData reportData) :
			base(reportParameters, reportData) {
			// The same grid instance is rebuilt by every FillComboBox call; Show and Hide attach
			// and detach its events.
			this.gridControl = gridControl;
			// This is null when the grid's view is not a TableView. It is used for printing,
			// best-fit widths and total summary visibility.
			this.tableView = gridControl.View as TableView;
		}

		#endregion

		#region Properties

		#region Public Commands

		/// <summary>Gets command that navigates to link.</summary>
		public ICommand NavigateToLinkCommand {
			// Created on first read and reused afterwards.
			get {
				if (navigateToLinkCommand == null)
					navigateToLinkCommand = new DelegateCommand(OnNavigateToLinkExecuted);
				return navigateToLinkCommand;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>Gets a value indicating if viewer has default settings.</summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
			Justification = "We use this field from XAML as Binding source.")]
		public override bool HasDefaultSettings {
			get {
				// Without parameters or stored settings, the viewer counts as default.
				if (ReportParameters == null)
					return true;
				ReportSettings reportSettings = ReviewAssistantOptions.Instance.ReportOptions.
					GetReportSettings(ReportParameters.ReportType);
				if (reportSettings == null)
					return true;
				if (!string.IsNullOrEmpty(reportSettings.FilterString))
					return false;
				if (reportSettings.HiddenColumns != null && reportSettings.HiddenColumns.Count > 0)
					return false;
				// sortedColl is trimmed to fields that still exist in the grid and compared in
				// order with the grid's column order. Example: saved [B, A, X] and grid [A, B]
				// give [B, A] against [A, B], so the result is false.
				if (reportSettings.SortedColumns != null) {
					var sortedColl = new List<string>(reportSettings.SortedColumns);
					var columns = gridControl.Columns.
						Where(column => sortedColl.Contains(column.FieldName)).Select(column => column.FieldName).ToList();
					sortedColl.RemoveAll(@field => !columns.Contains(@field));
					if (sortedColl.Count != columns.Count)
						return false;
					for (int i = 0; i < sortedColl.Count; i++)
						if (sortedColl[i] != columns[i])
							return false;
				}
				// SaveSettings stores only groupings that differ from the report defaults, so any
				// stored entry that still disagrees with groupedColumns means a non-default
				// layout.
				if (reportSettings.GroupColumns != null)
					foreach (var pair in reportSettings.GroupColumns)
						if (groupedColumns.Contains(pair.Key) != pair.Value)
							return false;
				return true;
			}
		}

		#endregion

		#endregion

		#region Public Methods

		/// <summary>Shows data.</summary>
		public override void Show() {
			// The sort, summary and group text handlers are subscribed before FillComboBox, so the
			// rebuilt grid uses them.
			gridControl.Visibility = Visibility.Visible;
			gridControl.CustomColumnSort += OnCustomColumnSort;
			gridControl.CustomSummary += OnCustomSummary;
			gridControl.CustomGroupDisplayText += OnGridControlCustomGroupDisplayText;
			FillComboBox(ReportData);
		}
		/// <summary>Hides data.</summary>
		public override void Hide() {
			// The change handlers are detached as well, so tearing the grid down is not saved as
			// user settings.
			gridControl.ItemsSource = null;
			gridControl.Visibility = Visibility.Hidden;
			gridControl.CustomColumnSort -= OnCustomColumnSort;
			gridControl.CustomSummary -= OnCustomSummary;
			gridControl.CustomGroupDisplayText -= OnGridControlCustomGroupDisplayText;
			HandleChanges(false);
		}
		/// <summary>Prints data using preview window.</summary>
		/// <exception cref="ArgumentNullException"><b>previewWindow</b> argument is null.</exception>
		public override void Print(DocumentPreviewWindow previewWindow, string documentName) {
			// The link prints the table view, so tableView must be set.
			var link = new PrintableControlLink(this.tableView);
			try {
				// While this flag is on, RevisionStatus group headings get plain text from
				// revisionStatusConverter for the printed document.
				this.UsePrintSettingsConverters = true;
				previewWindow.Model = new GridReportPreviewModel(link);
				link.DocumentName = documentName;
				link.CreateDocument(true);
				// ShowDialog blocks until the preview closes, so the flag stays on for the whole
				// preview.
				previewWindow.ShowDialog();
				this.UsePrintSettingsConverters = false;
			}
			finally {
				link.Dispose();
			}
		}
		/// <summary>Reset the properties to default.</summary>
		public override void Reset() {
			// Handlers are detached while defaults are restored, so the restore is not saved back.
			// After removal, RestoreSettings falls back to a new ReportSettings.
			HandleChanges(false);
			ReviewAssistantOptions.Instance.ReportOptions.RemoveReportSettings(ReportParameters.ReportType);
			RestoreSettings();
			OnPropertyChanged("HasDefaultSettings");
			HandleChanges(true);
		}
		/// <summary>Opens Filter Editor window.</summary>
		public override void EditFilter() {
			gridControl.View.ShowFilterEditor(null);
		}

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Maps report column types to DataTable column types. UriLink columns hold
		/// ReportReviewValue objects, and any type not listed, including ReviewLink, becomes
		/// string.
		/// </summary>
		private static Type GetColumnType(ReportColumn reportColumn) {
			switch (reportColumn.ColumnType) {
				case ReportColumnType.Double: return typeof(double);
				case ReportColumnType.Int: return typeof(int);
				case ReportColumnType.DateTime: return typeof(DateTime);
				case ReportColumnType.RevisionStatus: return typeof(RevisionStatus);
				case ReportColumnType.UriLink: return typeof(ReportReviewValue);
				default: return typeof(string);
			}
		}
		/// <summary>
		/// Unwraps typed report values so they fit int, double, DateTime and RevisionStatus
		/// columns. Any other value is stored as the ReportValue object itself.
		/// </summary>
		private static object GetValue(ReportValue value) {
			ReportIntValue reportInt = value as ReportIntValue;
			if (reportInt != null)
				return reportInt.Value;
			ReportDoubleValue reportDouble = value as ReportDoubleValue;
			if (reportDouble != null)
				return reportDouble.Value;
			ReportDateTimeValue reportDateTime = value as ReportDateTimeValue;
			if (reportDateTime != null)
				return reportDateTime.Value;
			ReportRevisionStatusValue reportStatus = value as ReportRevisionStatusValue;
			if (reportStatus != null)
				return reportStatus.Value;
			return value;
		}
		/// <summary>
		/// Columns are added in report order, so value index i in each row lands in column i.
		/// </summary>
		private static void PopulateDataTable(DataTable dataTable, ReportData reportData) {
			if (dataTable == null)
				throw new ArgumentNullException("dataTable");
			foreach (ReportColumn reportColumn in reportData.Columns)
				dataTable.Columns.Add(reportColumn.Name, GetColumnType(reportColumn));
			foreach (ReportRow reportRow in reportData.Rows) {
				DataRow dataRow = dataTable.NewRow();
				for (int i = 0; i < reportRow.Values.Length; i++)
					dataRow[i] = GetValue(reportRow.Values[i]);
				dataTable.Rows.Add(dataRow);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Sorts the ReviewLink column by text left-padded to 8 characters and compared ordinally,
		/// so shorter numbers sort first. Example: "9" and "10" become "       9" and "      10",
		/// and a space sorts before '1', so 9 comes before 10.
		/// </summary>
		private void OnCustomColumnSort(object sender, CustomColumnSortEventArgs e) {
			if (!string.IsNullOrEmpty(statusFieldName) && e.Column.FieldName == statusFieldName) {
				e.Result = string.CompareOrdinal(e.Value1.ToString().PadLeft(8), e.Value2.ToString().PadLeft(8));
				e.Handled = true;
			}
		}
		private void OnGridControlCustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e) {
			// This applies only during printing; on screen the group value template from the
			// resources renders the status.
			if (e.Column.FieldType == typeof(RevisionStatus) && this.UsePrintSettingsConverters) {
				e.DisplayText = this.revisionStatusConverter.Convert(e.Value, typeof(string), 
					"Enum", CultureInfo.InvariantCulture).ToString();
			}
		}
		/// <summary>
		/// Rebuilds the whole grid for new report data. Change handlers are detached first and
		/// reattached only by FixColumnWidths, so the rebuild and restore are not saved as user
		/// changes.
		/// </summary>
		private void FillComboBox(ReportData reportData) {
			HandleChanges(false);
			// Visibility is read before the rebuild to pick the priority of the deferred width
			// fit.
			bool isVisible = gridControl.IsVisible;
			DataTable dataView = new DataTable();
			dataView.Locale = CultureInfo.CurrentCulture;
			PopulateDataTable(dataView, reportData);
			// Old summaries, filters, edit settings, default groups and columns are cleared before
			// the new source is bound.
			gridControl.TotalSummary.Clear();
			foreach (GridColumn column in gridControl.Columns) {
				gridControl.ClearColumnFilter(column);
				if (column.EditSettings != null)
					column.EditSettings = null;
			}
			groupedColumns.Clear();
			gridControl.Columns.Clear();
			gridControl.FilterCriteria = null;
			gridControl.ItemsSource = dataView;
			// PopulateColumns creates columns in DataTable order, so Columns[i] matches
			// reportData.Columns[i] in the loop below.
			gridControl.PopulateColumns();
			bool hasSummaries = false;
			// This is set by the ReviewLink branch; if there are several ReviewLink columns, the
			// last one wins.
			statusFieldName = string.Empty;
			for (int i = 0; i < reportData.Columns.Length; i++) {
				ReportColumnOptions options = reportData.Columns[i].Options;
				GridColumn column = gridControl.Columns[i];
				ReportColumn currentColumn = reportData.Columns[i];
				TextEditSettings settings = new TextEditSettings {
					TextWrapping = System.Windows.TextWrapping.Wrap,
				};
				if (currentColumn.ColumnType == ReportColumnType.ReviewLink) {
					settings.TextWrapping = System.Windows.TextWrapping.NoWrap;
					column.SortMode = ColumnSortMode.Custom;
					statusFieldName = currentColumn.Name;
				}
				else if (currentColumn.ColumnType == ReportColumnType.RevisionStatus) {
					// RevisionStatus columns get templates and a print style from the grid's
					// resources, plus custom filter popup and filter editor handlers.
					gridControl.View.ShowFilterPopup += OnGridControlViewShowFilterPopup;
					gridControl.View.FilterEditorCreated += OnGridControlFilterEditorCreated;
					column.DisplayTemplate = (ControlTemplate)gridControl.FindResource("_revisionStatusDisplayTemplate");
					column.GroupValueTemplate = (DataTemplate)gridControl.FindResource("_revisionStatusGroupValueTemplate");
					column.EditTemplate = column.DisplayTemplate;
					column.PrintCellStyle = (Style)gridControl.FindResource("revStatusForPrintStyle");
				}
				else if (currentColumn.ColumnType == ReportColumnType.UriLink) {
					// UriLink columns are filtered, sorted and grouped by display text rather than
					// by the stored object.
					column.ColumnFilterMode = DevExpress.Xpf.Grid.ColumnFilterMode.DisplayText;
					column.CellTemplate = (DataTemplate)gridControl.FindResource("_reviewLinkCellTemplate");
					column.SortMode = ColumnSortMode.DisplayText;
					column.GroupInterval = ColumnGroupInterval.DisplayText;
				}
				else if (currentColumn.ColumnType == ReportColumnType.Double)
					settings.DisplayTextConverter = new FormatDisplayTextConverter("N2");
				else if ((options & ReportColumnOptions.DateWithTime) != 0)
					settings.DisplayTextConverter = new FormatDisplayTextConverter("g");
				else if ((options & ReportColumnOptions.DateOnly) != 0)
					settings.DisplayTextConverter = new DateTimeFormatDisplayTextConverter(true);
				// A column flagged for grouping is only recorded as a default group, and its sort
				// flags are ignored. Descending is checked before ascending.
				if ((options & ReportColumnOptions.GroupColumn) != 0) {
					if (!groupedColumns.Contains(column.FieldName))
						groupedColumns.Add(column.FieldName);
				}
				else if ((options & ReportColumnOptions.SortDescending) != 0) {
					gridControl.SortBy(column, ColumnSortOrder.Descending);
				}
				else if ((options & ReportColumnOptions.SortAscending) != 0) {
					gridControl.SortBy(column, ColumnSortOrder.Ascending);
				}
				column.EditSettings = settings;
				// Average and Sum may both be added; either one turns on the total summary row.
				if ((options & ReportColumnOptions.ShowAverage) != 0) {
					gridControl.TotalSummary.Add(SummaryItemType.Average, column.FieldName);
					hasSummaries = true;
				}
				if ((options & ReportColumnOptions.ShowSum) != 0) {
					gridControl.TotalSummary.Add(SummaryItemType.Sum, column.FieldName);
					hasSummaries = true;
				}
				column.ReadOnly = true;
			}
			// This count item is always added. OnCustomSummary finds it by its Tag and uses its
			// value as the base for top-level group percentages.
			GridSummaryItem summaryItem = new GridSummaryItem {
				Alignment = GridSummaryItemAlignment.Right,
				SummaryType = SummaryItemType.Count,
				DisplayFormat = "{Tag}",
				Tag = statisticsReportName,
			};
			gridControl.TotalSummary.Add(summaryItem);
			gridControl.View.ShowFixedTotalSummary = true;
			// The saved layout is applied after the report defaults, so user settings override
			// them.
			RestoreSettings();
			// Normal priority when the grid is already visible; otherwise Loaded, which runs after
			// layout and render.
			gridControl.Dispatcher.BeginInvoke(isVisible ? DispatcherPriority.Normal : DispatcherPriority.Loaded,
				 new Action(FixColumnWidths));
			tableView.ShowTotalSummary = hasSummaries;
		}
		/// <summary>
		/// Replaces the RevisionStatus filter popup items with one item per enum value, shown by
		/// its description and filtering with "[S] = 'N'" for column S and status name N. The "all"
		/// item comes first.
		/// </summary>
		private void OnGridControlViewShowFilterPopup(object sender, FilterPopupEventArgs e) {
			if (e.Column.FieldType != typeof(RevisionStatus))
				return;
			var statuses = new List<RevisionStatus>(Enum.GetValues(typeof(RevisionStatus)) as IEnumerable<RevisionStatus>);
			var items = statuses.ConvertAll((status) => {
				return new CustomComboBoxItem {
					DisplayValue = EnumHelper.GetEnumDescription(status),
					EditValue = CriteriaOperator.Parse(string.Format(CultureInfo.InvariantCulture, 
					"[{0}] = '{1}'", e.Column.FieldName, status)),
				};
			});
			items.Insert(0, _allElementsComboBoxItem);
			e.ComboBoxEdit.ItemsSource = items;
		}
		/// <summary>
		/// Only group summaries are handled. Rows counted between Start and Finalize give the
		/// group's size, and ExpandedCount takes the parent group's TotalCount. When no parent
		/// statistic is found, the grid's total row count is used. Example: 5 rows out of a
		/// parent's 20 display as "5 (25 %)".
		/// </summary>
		private void OnCustomSummary(object sender, CustomSummaryEventArgs e) {
			if (!e.IsGroupSummary)
				return;
			if (e.SummaryProcess == CustomSummaryProcess.Start)
				groupRowVisibleCount = 0;
			if (e.SummaryProcess == CustomSummaryProcess.Calculate)
				groupRowVisibleCount++;
			if (e.SummaryProcess == CustomSummaryProcess.Finalize) {
				GridSummaryItem currentSummaryItem = gridControl.GroupSummary.FirstOrDefault((item) => {
					return item.Tag != null && item.Tag.ToString() == totalStatisticsReportName;
				});
				if (currentSummaryItem != null) {
					GroupSummaryStatistics newStatistics = new GroupSummaryStatistics {
						TotalCount = groupRowVisibleCount,
					};
					GroupSummaryStatistics curStat = gridControl.GetGroupSummaryValue(
						gridControl.GetParentRowHandle(e.GroupRowHandle), currentSummaryItem) as GroupSummaryStatistics;
					if (curStat != null)
						newStatistics.ExpandedCount = curStat.TotalCount;
					else {
						GridSummaryItem totalSummaryStat = gridControl.TotalSummary.FirstOrDefault((item) => {
							return item.Tag != null && item.Tag.ToString() == statisticsReportName;
						});
						if (totalSummaryStat != null) {
							int? count = gridControl.GetTotalSummaryValue(totalSummaryStat) as int?;
							if (count != null)
								newStatistics.ExpandedCount = (int)count;
						}
					}
					e.TotalValue = newStatistics;
				}
			}
		}
		/// <summary>
		/// Attaches or detaches the save-on-change subscriptions: VisibleColumns changes, column
		/// chooser hiding, filter changes and the end of grouping. Calls should alternate;
		/// attaching twice would save twice per change.
		/// </summary>
		private void HandleChanges(bool apply) {
			DependencyPropertyDescriptor changes = DependencyPropertyDescriptor.FromProperty(
				GridViewBase.VisibleColumnsProperty, typeof(GridViewBase));
			if (apply) {
				changes.AddValueChanged(gridControl.View, OnAnySettingChanged);
				gridControl.View.HiddenColumnChooser += OnAnySettingChanged;
				gridControl.FilterChanged += OnAnySettingChanged;
				gridControl.EndGrouping += OnEndGrouping;
			}
			else {
				changes.RemoveValueChanged(gridControl.View, OnAnySettingChanged);
				gridControl.View.HiddenColumnChooser -= OnAnySettingChanged;
				gridControl.FilterChanged -= OnAnySettingChanged;
				gridControl.EndGrouping -= OnEndGrouping;
			}
		}
		/// <summary>
		/// Group summaries are refreshed after saving so the statistics follow the new grouping.
		/// </summary>
		private void OnEndGrouping(object sender, RoutedEventArgs e) {
			SaveSettings();
			gridControl.UpdateGroupSummary();
		}
		/// <summary>
		/// Rebuilds GroupSummary so that exactly one custom statistics item, bound to the first
		/// column, comes first and all other items follow. With no columns there is no field to
		/// bind, so it returns.
		/// </summary>
		private void UpdateTotalSummaryStatistics() {
			if (gridControl.Columns.Count == 0)
				return;
			GridSummaryItemCollection totalCheckSummaryItems = gridControl.GroupSummary;
			List<GridSummaryItem> generalSummaryItems = new List<GridSummaryItem>();
			foreach (GridSummaryItem item in totalCheckSummaryItems)
				if (item.Tag == null || item.Tag.ToString() != totalStatisticsReportName)
					generalSummaryItems.Add(item);
			gridControl.GroupSummary.Clear();
			GridSummaryItem summStat = new GridSummaryItem {
				DisplayFormat = "{0}",
				SummaryType = SummaryItemType.Custom,
				Tag = totalStatisticsReportName,
				FieldName = gridControl.Columns[0].FieldName,
			};
			gridControl.GroupSummary.Add(summStat);
			foreach (GridSummaryItem item in generalSummaryItems)
				gridControl.GroupSummary.Add(item);
			gridControl.UpdateGroupSummary();
		}
		/// <summary>
		/// The two overloads match the different handler signatures of the events subscribed in
		/// HandleChanges.
		/// </summary>
		private void OnAnySettingChanged(object sender, RoutedEventArgs e) {
			SaveSettings();
		}
		private void OnAnySettingChanged(object sender, EventArgs e) {
			SaveSettings();
		}
		/// <summary>
		/// Skipped when the grid has no columns. Otherwise the current filter, column order, hidden
		/// columns and grouping deviations are written into this report type's settings.
		/// </summary>
		private void SaveSettings() {
			if (gridControl.Columns.Count == 0)
				return;
			ReportSettings reportSettings = ReviewAssistantOptions.Instance.ReportOptions.
				GetReportSettings(ReportParameters.ReportType) ?? new ReportSettings();
			reportSettings.FilterString = gridControl.FilterString;
			List<GridColumn> sortCol = new List<GridColumn>(gridControl.Columns);
			// Grouped columns come first by GroupIndex, then the rest by VisibleIndex. Example: C
			// grouped and A, B visible at 0 and 1 give [C, A, B], which lets RestoreSettings
			// regroup them in order.
			sortCol.Sort((c, c1) => {
				if (c.IsGrouped) {
					if (c1.IsGrouped) {
						int groupIndex = c.GroupIndex;
						return groupIndex.CompareTo(c1.GroupIndex);
					}
					else
						return -1;
				}
				else {
					if (c1.IsGrouped)
						return 1;
					else
						return c.VisibleIndex.CompareTo(c1.VisibleIndex);
				}
			});
			reportSettings.SortedColumns = sortCol.ConvertAll((column) => column.FieldName);
			reportSettings.HiddenColumns = new List<string>();
			foreach (GridColumn column in gridControl.Columns) {
				// Grouped columns are not recorded as hidden even when they are not visible.
				if (!column.Visible && !column.IsGrouped)
					reportSettings.HiddenColumns.Add(column.FieldName);
			}
			reportSettings.GroupColumns.Clear();
			// Only groupings that differ from groupedColumns are stored, so defaults keep
			// following the report definition.
			foreach (GridColumn column in gridControl.Columns) {
				if (column.Visible || column.IsGrouped)
					if (column.IsGrouped != groupedColumns.Contains(column.FieldName))
						reportSettings.GroupColumns.Add(column.FieldName, column.IsGrouped);
			}
			ReviewAssistantOptions.Instance.ReportOptions.SetReportSettings(ReportParameters.ReportType, reportSettings);
			OnPropertyChanged("HasDefaultSettings");
		}
		/// <summary>
		/// Applies saved settings in a fixed order: filter, visibility, column order, then
		/// grouping, and finally rebuilds the group statistics item.
		/// </summary>
		private void RestoreSettings() {
			ReportSettings reportSettings = ReviewAssistantOptions.Instance.ReportOptions.
				GetReportSettings(ReportParameters.ReportType) ?? new ReportSettings();
			gridControl.FilterString = reportSettings.FilterString;
			foreach (GridColumn column in gridControl.Columns)
				column.Visible = reportSettings.HiddenColumns == null ||
					!reportSettings.HiddenColumns.Contains(column.FieldName);
			int position = 0;
			// The position counter also advances for missing or hidden fields, so indices can have
			// gaps. Example: saved [A, X, B] with X missing gives A 0 and B 2.
			if (reportSettings.SortedColumns != null && reportSettings.SortedColumns.Count > 0) {
				foreach (string field in reportSettings.SortedColumns) {
					GridColumn column = ((ColumnCollectionBase<GridColumn>)gridControl.Columns)[field];
					if (column != null && column.Visible)
						column.VisibleIndex = position;
					position++;
				}
			}
			else {
				foreach (GridColumn column in gridControl.Columns) {
					column.VisibleIndex = position;
					position++;
				}
			}
			// Starts with every field and removes each one once its grouping is decided. Whatever
			// remains at the end is ungrouped.
			var wasGroupedColumns = new List<GridColumn>(gridControl.Columns).ConvertAll(col => col.FieldName);
			if (reportSettings.SortedColumns != null)
				foreach (string fieldName in reportSettings.SortedColumns) {
					bool needGroup;
					// A saved grouping overrides the report default; otherwise the default
					// decides.
					if (!reportSettings.GroupColumns.TryGetValue(fieldName, out needGroup))
						needGroup = groupedColumns.Contains(fieldName);
					if (((ColumnCollectionBase<GridColumn>)gridControl.Columns)[fieldName] != null) {
						if (needGroup)
							gridControl.GroupBy(fieldName);
						else
							gridControl.UngroupBy(fieldName);
						wasGroupedColumns.Remove(fieldName);
					}
				}
			// Default group columns that are missing from the saved order are still grouped.
			foreach (string fieldName in groupedColumns) {
				if (wasGroupedColumns.Contains(fieldName)) {
					gridControl.GroupBy(fieldName);
					wasGroupedColumns.Remove(fieldName);
				}
			}
			foreach (string fieldName in wasGroupedColumns)
				gridControl.UngroupBy(fieldName);
			UpdateTotalSummaryStatistics();
		}
		/// <summary>
		/// For each created filter editor, a RevisionStatus operand gets a non-editable combo box
		/// listing all enum values with a resource template instead of the default editor.
		/// </summary>
		private void OnGridControlFilterEditorCreated(object sender, FilterEditorEventArgs e) {
			e.FilterControl.BeforeShowValueEditor += (s, args) => {
				FilterControl filterControl = s as FilterControl;
				if (filterControl == null)
					return;
				List<FilterColumn> filterColumns = new List<FilterColumn>(filterControl.FilterColumns);
				var fieldName = args.CurrentNode.FirstOperand.PropertyName;
				FilterColumn filterColumn = filterColumns.Find((column) => {
					return fieldName == column.FieldName;
				});
				if (filterColumn == null || filterColumn.ColumnType != typeof(RevisionStatus))
					return;
				ShowValueEditorEventArgs customEditorArgs = args;
				ComboBoxEditSettings settings = new ComboBoxEditSettings {
					IsTextEditable = false,
					ApplyItemTemplateToSelectedItem = true,
					ItemsSource = Enum.GetValues(typeof(RevisionStatus)),
					ItemTemplate = (DataTemplate)gridControl.FindResource("revisionStatusTemplateForFilterCombobox")
				};
				customEditorArgs.CustomEditSettings = settings;
			};
		}
		/// <summary>
		/// Builds the review URI from the review and project ids and navigates to it. Parameters
		/// that are not ReviewDetails are ignored.
		/// </summary>
		private static void OnNavigateToLinkExecuted(object parameter) {
			ReviewDetails review = parameter as ReviewDetails;
			if (review != null) {
				string uri = ReviewUriHandler.GetReviewUri(review.ReviewId, review.ProjectId.ToString());
				ReviewUriHandler.NavigateToUri(new Uri(uri));
			}
		}
		/// <summary>
		/// Each column gets its best-fit width, capped at 200. Change handlers are attached only
		/// here, after the deferred fit.
		/// </summary>
		private void FixColumnWidths() {
			foreach (GridColumn column in gridControl.Columns) {
				column.Width = Math.Min(tableView.CalcColumnBestFitWidth(column), 200d);
			}
			HandleChanges(true);
		}

		#endregion

		#region Private Classes

		/// <summary>
		/// The value of the custom group statistic. Comparison uses TotalCount, and any other
		/// object compares as smaller.
		/// </summary>
		private sealed class GroupSummaryStatistics : IComparable {
			int expandedCount;
			int totalCount;

			public GroupSummaryStatistics() { }

			public int TotalCount {
				get {
					return totalCount;
				}
				set {
					totalCount = value;
				}
			}

			public int ExpandedCount {
				get {
					return expandedCount;
				}
				set {
					expandedCount = value;
				}
			}

			public override string ToString() {
				// With no parent count only the number is shown, which also avoids dividing by
				// zero.
				if (ExpandedCount == 0)
					return string.Format(CultureInfo.InvariantCulture, "{0}", TotalCount);
				else
					return string.Format(CultureInfo.InvariantCulture, "{0} ({1:p0})", TotalCount, (double)TotalCount / ExpandedCount);
			}
			public int CompareTo(object obj) {
				GroupSummaryStatistics statistics = obj as GroupSummaryStatistics;
				if (statistics != null)
					return TotalCount.CompareTo(statistics.TotalCount);
				return 1;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Tags that identify the count item in TotalSummary and the statistics item in
		/// GroupSummary.
		/// </summary>
		const string statisticsReportName = "StatisticsReport";
		const string totalStatisticsReportName = "TotalStatisticsReport";

		/// <summary>
		/// Running row count shared by the Start, Calculate and Finalize calls for one group.
		/// </summary>
		int groupRowVisibleCount;
		/// <summary>
		/// The first entry in the RevisionStatus filter popup.
		/// </summary>
		CustomComboBoxItem _allElementsComboBoxItem = new CustomComboBoxItem { DisplayValue = CommandParameters.AllLabel, EditValue = new CustomComboBoxItem() };
		TableView tableView;
		GridControl gridControl;
		/// <summary>
		/// Field names that the report marks as grouped by default. FillComboBox fills it, and
		/// HasDefaultSettings, SaveSettings and RestoreSettings compare against it.
		/// </summary>
		List<string> groupedColumns = new List<string>();
		/// <summary>
		/// Name of the ReviewLink column that OnCustomColumnSort sorts; empty when there is none.
		/// </summary>
		string statusFieldName = string.Empty;
		RevisionStatusToTextConverter revisionStatusConverter = new RevisionStatusToTextConverter();
		ICommand navigateToLinkCommand;
		/// <summary>
		/// True only while Print builds and shows the document.
		/// </summary>
		bool UsePrintSettingsConverters;

		#endregion

	}

}
