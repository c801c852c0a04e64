/*
 * Shows the code review details report inside a Windows Forms web browser hosted in WPF. Show
 * turns the serialized report data into a typed data set, applies the filter saved for the report
 * type, and renders the report as single-file HTML into the browser. EditFilter and Reset change
 * that filter, save or remove it in the shared report options, re-render the report and raise a
 * change notice for HasDefaultSettings. Show must run first, since Print and EditFilter use the
 * report and table it sets, and Hide clears the report again.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Filtering;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace Devart.ReviewAssistant.Reports
{
    public class PageDataViewer : DataViewer
    {
        /// <summary>
        /// Built by Show and set to null by Hide, so Print and EditFilter need a successful Show
        /// before they are called.
        /// </summary>
        private CodeReviewDetailsReport report;
        private WindowsFormsHost host;
        private System.Windows.Forms.WebBrowser hostControlWebBrowser;
        /// <summary>
        /// Reviews table of the loaded data set; it is the filter control's source and lets Reset
        /// tell whether anything has been loaded yet.
        /// </summary>
        private DataTable reviewsTable;

        public PageDataViewer(WindowsFormsHost hostControlWebBrowser, ReportParameters reportParameters, ReportData reportData) : base(reportParameters, reportData)
        {
            // The cast with as gives null when the host's child is not a WebBrowser, and later
            // methods use this field without checking for that.
            this.hostControlWebBrowser = hostControlWebBrowser.Child as System.Windows.Forms.WebBrowser;
            host = hostControlWebBrowser;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "We use this field from XAML as Binding source.")]
        public override bool HasDefaultSettings
        {
            get
            {
                // The settings count as default when there are no parameters, no stored settings
                // for the report type, or only an empty filter string.
                if (ReportParameters == null) return true;
                var settings = ReviewAssistantOptions.Instance.ReportOptions.GetReportSettings(ReportParameters.ReportType);
                if (settings == null)
                {
                    return true;
                }
                return string.IsNullOrEmpty(settings.FilterString);
            }
        }

        /// <summary>
        /// Returns null when the serialized data set is null or empty; otherwise it reads the XML
        /// into a typed data set and uses it as the report's data source, with the given dates as
        /// the StartDate and EndDate parameters.
        /// </summary>
        public static CodeReviewDetailsReport GetCodeReviewDetailsReport(ReportData reportData, DateTime reportStartDate, DateTime reportEndDate)
        {
            if (!string.IsNullOrEmpty(reportData.SerializedDataSet))
            {
                var report = new CodeReviewDetailsReport();
                using (TextReader reader = new StringReader(reportData.SerializedDataSet))
                {
                    var dataSet = new CodeReviewDetailsReportDataSet();

                    dataSet.ReadXml(reader);

                    report.DataSource = dataSet;
                    report.Parameters["StartDate"].Value = reportStartDate;
                    report.Parameters["EndDate"].Value = reportEndDate;
                }
                return report;
            }
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We rethrow all exceptions to our exception helper class.")]
        public override void Show()
        {
            host.Visibility = Visibility.Visible;

            // The zoom call goes through the browser's ActiveX object, and the empty catch ignores
            // any failure so that loading the report still goes ahead.
            try
            {
                int commandId = 63;
                int executionOption = 2;
                ((dynamic)hostControlWebBrowser.ActiveXInstance).Zoom(commandId, executionOption, 100, null);
            }
            catch { }
            try
            {
                report = GetCodeReviewDetailsReport(ReportData, ReportParameters.StartDate, ReportParameters.EndDate);

                // The type check allows the cast below and skips rendering when there is no report
                // or its source is some other type.
                if (report != null && report.DataSource is CodeReviewDetailsReportDataSet)
                {
                    reviewsTable = ((CodeReviewDetailsReportDataSet)report.DataSource).Reviews;
                    // The saved filter is applied before rendering, so the first HTML the browser
                    // shows is already filtered.
                    ApplyReportSettings();
                    ShowReport();
                }
            }
            catch (Exception ex)
            {
                // Load and render errors go to the shared failure handler instead of reaching the
                // caller.
                GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
            }
        }

        public override void Hide()
        {
            host.Visibility = Visibility.Hidden;
            // Clearing the document text and the report means a new Show is needed before printing
            // or editing the filter.
            hostControlWebBrowser.DocumentText = string.Empty;
            report = null;
        }

        public override void Print(DocumentPreviewWindow previewWindow, string documentName)
        {
            // The bottom margin is hidden while the modal preview is open and shown again after
            // ShowDialog returns, so the on-screen HTML keeps it.
            previewWindow.Model = new CodeReviewDetailsReportPreviewModel(report);
            report.ExportOptions.PrintPreview.DefaultFileName = documentName;
            report.ReviewBottomMarginVisible = false;
            report.CreateDocument(true);
            previewWindow.ShowDialog();
            report.ReviewBottomMarginVisible = true;
        }

        public override void EditFilter()
        {
            var filterControl = new FilterControl() { ShowBorder = false, SourceControl = reviewsTable, FilterCriteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(report.FilterString) };

            var filterParams = new FloatingContainerParameters()
            {
                Title = "Edit Filter",
                AllowSizing = true,
                ShowApplyButton = false,
                CloseOnEscape = false,
                ClosedDelegate = delegate(bool? applied )
                {
                    // Only a dialog closed as applied is handled; a null or false result throws
                    // the edits away.
                    if (applied.HasValue && applied.GetValueOrDefault(false))
                    {
                        // No criteria becomes an empty string, which clears the report filter.
                        string newFilterString = string.Empty;
                        if (!ReferenceEquals(filterControl.FilterCriteria, null))
                            newFilterString = filterControl.FilterCriteria.LegacyToString();

                        // A changed filter is saved and the report re-rendered; an unchanged one
                        // skips both.
                        if (report.FilterString != newFilterString)
                        {
                            report.FilterString = newFilterString;
                            SaveReportSettings(report.FilterString);
                            ShowReport();
                        }
                    }
                }
            };
            FloatingContainer.ShowDialogContent(filterControl, host, new Size(500, 350), filterParams);
        }

        public override void Reset()
        {
            // Reset before any successful Show does nothing.
            if (reviewsTable == null)
            {
                return;
            }

            // With the stored settings removed, ApplyReportSettings falls back to a new
            // ReportSettings and sets an empty filter.
            ReviewAssistantOptions.Instance.ReportOptions.RemoveReportSettings(ReportParameters.ReportType);
            ApplyReportSettings();

            // The table view's row filter is cleared as well, apart from the report's own
            // FilterString.
            reviewsTable.DefaultView.RowFilter = null;
            ShowReport();

            // Removing the settings does not pass through SaveReportSettings, so the notice is
            // raised here.
            OnPropertyChanged("HasDefaultSettings");
        }

        private void ShowReport()
        {
            // The previous cursor is restored in finally, even when building or exporting the
            // report throws.
            Cursor oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // The document is rebuilt first so the export reflects the current FilterString.
                report.CreateDocument();
                var stream = new MemoryStream();

                var htmlExportOptions = report.ExportOptions.Html;
                // Single-file mode puts the whole page in one stream for the browser.
                htmlExportOptions.ExportMode = HtmlExportMode.SingleFile;
                htmlExportOptions.TableLayout = false;

                report.ExportToHtml(stream, htmlExportOptions);
                // The stream is rewound so the browser reads it from the start; it is handed to
                // the browser and not disposed here.
                stream.Position = 0;

                hostControlWebBrowser.DocumentStream = stream;
            }
            finally
            {
                Mouse.OverrideCursor = oldCursor;
            }
        }

        private void SaveReportSettings(string filterString)
        {
            // Stored settings are written only when the filter differs; for example, an empty
            // filter saved over missing settings compares equal to the new object's filter, so
            // nothing is stored and no notice is raised.
            var settings = ReviewAssistantOptions.Instance.ReportOptions.GetReportSettings(ReportParameters.ReportType) ?? new ReportSettings();

            if (settings.FilterString != filterString)
            {
                settings.FilterString = filterString;
                ReviewAssistantOptions.Instance.ReportOptions.SetReportSettings(ReportParameters.ReportType, settings);
                OnPropertyChanged("HasDefaultSettings");
            }
        }

        private void ApplyReportSettings()
        {
            var settings = ReviewAssistantOptions.Instance.ReportOptions.GetReportSettings(ReportParameters.ReportType) ?? new ReportSettings();

            var filterString = string.Empty;
            // A null or empty stored filter becomes an empty string on the report.
            if (!string.IsNullOrEmpty(settings.FilterString))
            {
                filterString = settings.FilterString;
            }

            report.FilterString = filterString;
        }
    }
}
