/*
 * Bit flags that set how a report column aggregates, formats, groups and sorts its values.
 */
using System;

namespace Devart.ReviewAssistant.Contracts
{
    [Flags]
    public enum ReportColumnOptions
    {
        None = 0,
        ShowAverage = 1,
        ShowSum = 2,
        ShowRelativeTime = 4,
        ShowPercent = 8,

        /// <summary>
        /// Equals 3 (1 + 2), so it sets both the average and sum bits.
        /// </summary>
        ShowAverageAndSum = ShowAverage + ShowSum,
        GroupColumn = 16,
        SortAscending = 32,
        SortDescending = 64,
        DateWithTime = 128,
        DateOnly = 256
    }
}
