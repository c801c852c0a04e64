namespace Devart.ReviewAssistant.Reports.Properties
{
    /// <summary>
    /// Texts of the reports page.
    /// </summary>
    internal static class Resources
    {
        public const string ID_MsgInsufficientRights = "Reports are available to project administrators only.";

        /// <summary>
        /// {0} the report type, {1} "project: NAME; period: " or "period: ", {2} and {3} the dates.
        /// </summary>
        public const string statusLabelTemplate = "{0} ({1}{2} - {3})";
    }

    /// <summary>
    /// Texts of the reports page.
    /// </summary>
    internal static class Strings
    {
        public const string ID_MsgCurrentReportTypeDescription = "No data. Choose a report, a project and a period and click Get Report.";
        public const string ID_AllProjects = "All projects";

        /// <summary>
        /// {0} the report type without spaces, {1} and {2} the start and end dates.
        /// </summary>
        public const string FileTemplate = "{0}_{1:yyyy-MM-dd}_{2:yyyy-MM-dd}";
    }
}
