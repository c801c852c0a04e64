/*
 * Holds two DateTime values and compares pairs by value through IEquatable.
 */
using System;

namespace Devart.ReviewAssistant.Store
{
    public class DatePair : IEquatable<DatePair>
    {
        public DatePair()
        {
        }

        #region IEquatable<DatePair> Members
        public bool Equals(DatePair other)
        {
            // A null argument gives false; DateTime equality compares ticks only, so the Kind of
            // each date does not affect the result.
            return other != null && this.Date1 == other.Date1 && this.Date2 == other.Date2;
        }
        #endregion IEquatable<DatePair> Members

        public DateTime Date1 { get; set; }

        public DateTime Date2 { get; set; }
    }
}
