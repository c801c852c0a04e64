namespace Devart.ReviewAssistant.Reports
{
    /// <summary>
    /// Texts of the review export.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// {0} the report type, {1} the review title.
        /// </summary>
        public const string TitlePreviewReportDialog = "{0}: {1}";
    }

    internal static class Constants
    {
        /// <summary>
        /// {0} the report type, {1} the review number.
        /// </summary>
        public const string ReportFileNameFormat = "{0} - Review {1}";
    }

    internal static class Res
    {
        /// <summary>
        /// The format the review report is saved in from its preview.
        /// </summary>
        public const string DataViewer_ExportFormatFilesFilter = "pdf";
    }
}
