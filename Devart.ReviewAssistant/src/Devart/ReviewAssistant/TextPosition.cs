using System;
using System.Globalization;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Line and column position.
    /// </summary>
    public struct TextPosition : IComparable<TextPosition>, IEquatable<TextPosition>
    {
        /// <summary>
        /// The readonly fields make each position immutable once it is built, so copies of this
        /// struct can never drift apart.
        /// </summary>
        private readonly int lineIndex;
        private readonly int columnIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextPosition"/> structure.
        /// </summary>
        /// <param name="lineIndex">The line index.</param>
        /// <param name="columnIndex">The column index.</param>
        public TextPosition(int lineIndex, int columnIndex)
        {
            // Neither value is range checked, so negative indexes are stored and compared like any
            // others.
            this.lineIndex = lineIndex;
            this.columnIndex = columnIndex;
        }

        /// <summary>
        /// Gets the line index.
        /// </summary>
        /// <value>The line index.</value>
        public int LineIndex
        {
            get { return lineIndex; }
        }

        /// <summary>
        /// Gets the column index.
        /// </summary>
        /// <value>The column index.</value>
        public int ColumnIndex
        {
            get { return columnIndex; }
        }

        /// <summary>
        /// Determines if one instance of a TextPosition is equal to another one.
        /// </summary>
        /// <param name="a">The first TextPosition instance.</param>
        /// <param name="b">The second TextPosition instance.</param>
        /// <returns>True if the input parameters are equal.</returns>
        public static bool operator ==(TextPosition a, TextPosition b)
        {
            // Every comparison operator goes through CompareTo, so ordering, the operators and
            // Equals always agree on which positions are the same.
            return a.CompareTo(b) == 0;
        }

        /// <summary>
        /// Determines if one instance of a TextPosition is not equal to another one.
        /// </summary>
        /// <param name="a">The first TextPosition instance.</param>
        /// <param name="b">The second TextPosition instance.</param>
        /// <returns>True if the input parameters are different.</returns>
        public static bool operator !=(TextPosition a, TextPosition b)
        {
            return a.CompareTo(b) != 0;
        }

        /// <summary>
        /// Indicates whether the first instance of a TextPosition is "greater" than another one.
        /// </summary>
        /// <param name="a">The first TextPosition instance.</param>
        /// <param name="b">The second TextPosition instance.</param>
        /// <returns>True if the first instance is greater than the second one.</returns>
        public static bool operator >(TextPosition a, TextPosition b)
        {
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Indicates whether the first instance of a TextPosition is "less" than another one.
        /// </summary>
        /// <param name="a">The first TextPosition instance.</param>
        /// <param name="b">The second TextPosition instance.</param>
        /// <returns>True if the first instance is less than the second one.</returns>
        public static bool operator <(TextPosition a, TextPosition b)
        {
            return a.CompareTo(b) < 0;
        }

        /// <summary>
        /// Indicates whether the first instance of a TextPosition is "greater or equal" than another one.
        /// </summary>
        /// <param name="a">The first TextPosition instance.</param>
        /// <param name="b">The second TextPosition instance.</param>
        /// <returns>True if the first instance is greater or equal than the second one.</returns>
        public static bool operator >=(TextPosition a, TextPosition b)
        {
            return a.CompareTo(b) >= 0;
        }

        /// <summary>
        /// Indicates whether the first instance of a TextPosition is "less or equal" than another one.
        /// </summary>
        /// <param name="a">The first TextPosition instance.</param>
        /// <param name="b">The second TextPosition instance.</param>
        /// <returns>True if the first instance is less or equal than the second one.</returns>
        public static bool operator <=(TextPosition a, TextPosition b)
        {
            return a.CompareTo(b) <= 0;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the comparands. 
        /// The return value has the following meanings: 
        /// - Less than zero: The current instance precedes <paramref name="other"/>.
        /// - Zero: This current instance has the same position in the sort order as <paramref name="other"/>.
        /// - Greater than zero: The current instance follows <paramref name="other"/>.
        /// </returns>
        public int CompareTo(TextPosition other)
        {
            // Lines are compared first and columns only break ties, so any position on a later
            // line follows every position on an earlier one: (2, 0) is greater than (1, 99).
            int value = LineIndex.CompareTo(other.LineIndex);
            if (value == 0)
                value = ColumnIndex.CompareTo(other.ColumnIndex);
            return value;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// Value <c>true</c> if the current object is equal to the <paramref name="other"/> parameter; otherwise, value <c>false</c>.
        /// </returns>
        public bool Equals(TextPosition other)
        {
            // Two positions are equal only when both the line and the column match.
            return CompareTo(other) == 0;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>True if obj and this instance are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // A null or an object of any other type returns false, because the cast runs only
            // after the type test succeeds.
            return obj is TextPosition && Equals((TextPosition)obj);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Equal positions always give equal hashes, which keeps hashing consistent with
            // Equals. Different positions can share a hash: (1, 2) and (2, 1) both give 3, and any
            // position whose line and column are the same gives 0.
            return lineIndex ^ columnIndex;
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>The string that represents this instance.</returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "line {0}, column {1}", LineIndex, ColumnIndex);
        }
    }
}
