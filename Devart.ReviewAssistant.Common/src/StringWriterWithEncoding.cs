/*
 * A StringWriter that reports a caller-chosen encoding instead of UTF-16, so writers such as
 * XmlWriter declare that encoding in their output; the text itself stays a .NET string.
 */
using System.Text;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
	public sealed class StringWriterWithEncoding : StringWriter
	{
		#region Private Fields

		private readonly Encoding _encoding;

		#endregion Private Fields

		#region Public Constructors

		public StringWriterWithEncoding(Encoding encoding)
		{
			_encoding = encoding;
		}

		#endregion Public Constructors

		#region Public Properties

		public override Encoding Encoding
		{
			get { return _encoding; }
		}

		#endregion Public Properties
	}
}
