using System;

namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Item selection identifier
	/// </summary>
    public class StringSelectableItemIdentifier : IEquatable<ISelectableItemIdentifier>, ISelectableItemIdentifier
    {
		/// <summary>
		/// The string.
		/// </summary>
		private readonly string _stringVar = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="StringSelectableItemIdentifier"/> class.
		/// </summary>
		/// <param name="str">The string.</param>
		public StringSelectableItemIdentifier(string str)
		{
			_stringVar = str;
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <value>The string.</value>
		public string String
		{
			get { return _stringVar; }
		}
        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        public bool Equals(ISelectableItemIdentifier other)
	{
		// Only another StringSelectableItemIdentifier can be equal; any other implementation or
		// null gives false.
		var sii = other as StringSelectableItemIdentifier;
		// The comparison is ordinal-insensitive to nothing: string.Compare is culture-sensitive
		// and case-sensitive, and two null strings compare as equal.
		return sii != null && string.Compare(sii.String, this.String) == 0;
	}
    }
}
