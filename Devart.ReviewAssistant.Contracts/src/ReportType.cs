/*
 * Report kinds, each with its readable title in a Description attribute from
 * System.ComponentModel.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Contracts
{
    public enum ReportType
    {
        /// <summary>
        /// Members have no explicit numbers, so they take values 0 to 7 in the order they are
        /// declared.
        /// </summary>
        [Description("Reviewers Statistics")]
        ReviewersStatistics,

        [Description("Authors Statistics")]
        AuthorsStatistics,

        [Description("Users Status")]
        UserStatus,

        [Description("Reviews Status")]
        ReviewStatus,

        [Description("Code Coverage")]
        CodeCoverage,

        [Description("Code Review Details")]
        CodeReviewDetails,

        [Description("Single Project History")]
        SingleProjectHistory,

        [Description("Full Project History")]
        FullProjectHistory
    }
}
