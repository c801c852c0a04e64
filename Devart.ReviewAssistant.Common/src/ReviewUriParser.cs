/*
 * Teaches Uri to parse the devartreview scheme with generic rules, and rejects addresses that have
 * no command segment after the root.
 */
using System;

namespace Devart.ReviewAssistant.Common
{
	public class ReviewUriParser : GenericUriParser
	{
		#region Private Constructors

		private ReviewUriParser()
			: base(GenericUriParserOptions.Default)
		{ }

		#endregion Private Constructors

		#region Public Fields

		public const string UriScheme = "devartreview";

		#endregion Public Fields

		#region Public Methods

		public static void Register()
		{
			// UriParser.Register throws for a scheme that is already known, so repeated calls are
			// skipped.
			if (!UriParser.IsKnownScheme("devartreview"))
			{
				UriParser.Register(new ReviewUriParser(), "devartreview", 80);
			}
		}

		protected override void InitializeAndValidate(Uri uri, out UriFormatException parsingError)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");

			base.InitializeAndValidate(uri, out parsingError);
			if (uri.Segments.Length < 2)
				parsingError = new UriFormatException(Localization.ParserError_MissingCommandName);
		}

		#endregion Public Methods
	}
}
