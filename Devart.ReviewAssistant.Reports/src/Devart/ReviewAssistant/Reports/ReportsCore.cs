/*
 * Keeps one lazily created reports page and the visual theme shared by the reports, and exports a
 * single review to a print preview window. SetReportsTheme stores the chosen theme, which is
 * applied to the page once it exists; ApplyTheme sets both the DevExpress theme and the shared
 * ForegroundBrush that report converters read. ExportReview loads the report data for the day the
 * review was created, filters it to that review's id and shows it in a modal preview. The theme
 * field, page and brush are static, so every caller shares them.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;
using App.Converters;
using System;
using System.Windows;
using System.Windows.Media;

namespace Devart.ReviewAssistant.Reports
{
    public enum VisualStudioTheme
    {
        Light,
        Blue,
        Dark
    }

    public static class ReportsCore
    {
        /// <summary>
        /// Starts as Light, the enum's first member, until SetReportsTheme is called.
        /// </summary>
        private static VisualStudioTheme currentTheme;

        private static Brush defaultForegroundBrush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF464646"));
        private static SolidColorBrush darkForegroundBrush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC6C6C6"));

        private static System.Windows.Controls.Control reportsControl;
        /// <summary>
        /// Stays null until ApplyTheme runs, which first happens when ReportsControl is first read,
        /// unless the setter is used before then.
        /// </summary>
        private static Brush foregroundBrush;

        public static System.Windows.Controls.Control ReportsControl
        {
            get
            {
                if (reportsControl == null)
                {
                    // The page is created on first access and given the current theme right away.
                    reportsControl = new ReportsPage();
                    OnThemeChanged();
                }
                return reportsControl;
            }
        }

        public static Brush ForegroundBrush
        {
            get { return foregroundBrush; }
            set { foregroundBrush = value; }
        }

        public static void SetReportsTheme(VisualStudioTheme newTheme)
        {
            // Before the page exists this only records the theme; it is applied when
            // ReportsControl is first read.
            currentTheme = newTheme;
            OnThemeChanged();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We rethrow all exceptions to our exception helper class.")]
        public static void ExportReview(Guid reviewId)
        {
            try
            {
                Review review = ReviewAssistant.Store.Storage.Instance.Reviews.GetItemById(reviewId);

                if (review == null) return;
                ReportParameters reportParameters = new ReportParameters();
                // The range covers the whole creation day; for example, a review created at 14:30
                // gives that day at 00:00 through the next day at 00:00.
                reportParameters.StartDate = review.RowInfo.Created.Date;
                reportParameters.EndDate = review.RowInfo.Created.Date.AddDays(1);
                reportParameters.ReportType = ReportType.CodeReviewDetails;
                reportParameters.ProjectId = review.ProjectId;
                ReportData reportData = ReviewAssistant.Store.Storage.Instance.GetReport(reportParameters);
                // With no data the export stops without showing anything.
                if (IsEmpty(reportData))
                {
                    return;
                }
                // The current time is passed as both report dates, so the report's date parameters
                // show the export time, not the review's day.
                CodeReviewDetailsReport reviewDetailsReport = PageDataViewer.GetCodeReviewDetailsReport(reportData, DateTime.Now, DateTime.Now);

                if (reviewDetailsReport == null) return;
                // The filter keeps only this review's rows; the D format writes the id as 32 hex
                // digits with hyphens.
                reviewDetailsReport.FilterString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "[ReviewId] = '{0}'", review.Id.ToString("D"));

                string reportType = EnumDescription.FromValue<ReportType>(reportParameters.ReportType).ToString();

                //create the preview window
                DocumentPreviewWindow documentPreviewWindow = new DocumentPreviewWindow();
                ThemeManager.SetTheme(documentPreviewWindow, GetSelectedTheme());
                documentPreviewWindow.Owner = System.Windows.Application.Current.MainWindow;
                documentPreviewWindow.ShowTitle = true;
                documentPreviewWindow.Title = string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.TitlePreviewReportDialog, reportType, review.Title);
                // The trailing " report" is dropped from the type name before it and the review's
                // numeric id fill the file name format.
                string documentName = string.Format(System.Globalization.CultureInfo.InvariantCulture, Constants.ReportFileNameFormat, reportType.Replace(" report", string.Empty), review.NumericId);

                documentPreviewWindow.Model = new CodeReviewDetailsReportPreviewModel(reviewDetailsReport);
                reviewDetailsReport.ExportOptions.PrintPreview.DefaultFileName = documentName;
                // The margin is not turned back on here, because this report object is used only
                // for this modal preview.
                reviewDetailsReport.ReviewBottomMarginVisible = false;
                reviewDetailsReport.CreateDocument(true);
                documentPreviewWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
            }
        }

        /// <summary>
        /// The data counts as empty only when Rows is null or has no items and the serialized set
        /// is empty or lacks a Reviews table; for example, one row with an empty serialized set
        /// gives false.
        /// </summary>
        public static bool IsEmpty(ReportData reportData)
        {
            if (reportData == null) return true;
            var isEmptySet =
                string.IsNullOrEmpty(reportData.SerializedDataSet) ||
                !reportData.SerializedDataSet.Contains("Table name=\"Reviews\"");
            var isEmptyRows =
                reportData.Rows != null &&
                reportData.Rows.Length > 0;
            return !isEmptyRows && isEmptySet;
        }

        public static bool IsDialogOpen()
        {
            // Reading ReportsControl creates the page if it does not exist yet.
            var filterContainer = ((ReportsPage)ReportsControl).FilterContainer;
            if (filterContainer == null)
            {
                return false;
            }
            return true;
        }

        private static void OnThemeChanged()
        {
            if (reportsControl != null)
            {
                ApplyTheme();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        private static void ApplyTheme()
        {
            var theme = GetSelectedTheme();

            switch (currentTheme)
            {
                // Blue and Light use the same default brush; only Dark uses the dark brush.
                case VisualStudioTheme.Blue:
                    ForegroundBrush = defaultForegroundBrush;
                    break;
                case VisualStudioTheme.Dark:
                    ForegroundBrush = darkForegroundBrush;
                    break;
                default:
                    ForegroundBrush = defaultForegroundBrush;
                    break;
            }

            // Comparing theme names avoids setting the same theme on the page again.
            if (ThemeManager.GetThemeName(reportsControl) != theme.Name)
            {
                ThemeManager.SetTheme(reportsControl, theme);
            }
        }

        /// <summary>
        /// Blue maps to VS2010, Dark to MetropolisDark, and Light or any other value to
        /// MetropolisLight.
        /// </summary>
        private static Theme GetSelectedTheme()
        {
            switch (currentTheme)
            {
                case VisualStudioTheme.Blue:
                    return Theme.VS2010;
                case VisualStudioTheme.Dark:
                    return Theme.MetropolisDark;
                default:
                    return Theme.MetropolisLight;
            }
        }
    }
}
