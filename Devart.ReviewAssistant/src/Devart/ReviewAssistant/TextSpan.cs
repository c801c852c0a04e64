using System;
using System.Globalization;

namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Span of symbols in text.
	/// </summary>
	public class TextSpan
	{
		/// <summary>
		/// The start position.
		/// </summary>
		private TextPosition startPosition;
		/// <summary>
		/// The end position.
		/// </summary>
		private TextPosition endPosition;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSpan"/> class.
		/// </summary>
		/// <param name="lineIndex">Index of the line.</param>
		public TextSpan(int lineIndex)
		{
			StartPosition = new TextPosition(lineIndex, 0);
			// int.MaxValue as the end column makes the span cover the whole line, whatever its
			// length.
			EndPosition = new TextPosition(lineIndex, int.MaxValue);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSpan"/> class.
		/// </summary>
		/// <param name="startPosition">The start position.</param>
		/// <param name="endPosition">The end position.</param>
		public TextSpan(TextPosition startPosition, TextPosition endPosition)
		{
			StartPosition = startPosition;
			EndPosition = endPosition;
		}
		/// <summary>
		/// Gets the start position.
		/// </summary>
		public TextPosition StartPosition
		{
			get { return startPosition; }
			private set { startPosition = value;}
		}

		/// <summary>
		/// Gets the end position.
		/// </summary>
		public TextPosition EndPosition
		{
			get { return endPosition; }
			private set { endPosition = value;}
		}
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Formatting uses the invariant culture so the text does not depend on the user's
			// locale.
			return String.Format(CultureInfo.InvariantCulture, "StartPosition:[{0}], EndPosition{1}", StartPosition.ToString(), EndPosition.ToString());
		}
	}
}
