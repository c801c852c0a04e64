/*
 * Identifies a shelveset, or its base, by name and author, and converts it to and from revision id
 * strings of the form prefix:*:author:name. Colons, semicolons and backslashes in the author and
 * name are written as escape tokens so the id splits cleanly, and Parse undoes them. Equality
 * compares name, author and the base flag.
 */
using System;
using System.Globalization;

namespace Devart.ReviewAssistant.Common
{
	public sealed partial class VCShelveset : IEquatable<VCShelveset>
	{
		#region Public Constructors

		public VCShelveset(string name, string author)
		{
			SetName(name);
			SetAuthor(author);
		}

		#endregion Public Constructors

		#region Private Fields

		/// <summary>
		/// Revision id prefixes of a shelveset and of its base, and the owner field that means any user.
		/// </summary>
		private const string PrefixShelveset = "shelveset";
		private const string PrefixBase = "shelvesetbase";
		private const string QueryAllUsers = "*";

		private static readonly char[] _wrongSymbols = new[] { '\\', ':', ';' };

		#endregion Private Fields

		#region Public Properties

		public string Author { get; private set; }

		private void SetAuthor(string value)
		{
			Author = value;
		}

		public string Name { get; private set; }

		private void SetName(string value)
		{
			Name = value;
		}

		public bool IsBase { get; private set; }

		private void SetIsBase(bool value)
		{
			IsBase = value;
		}

		public string DisplayPrefix
		{
			get
			{
				if (!IsBase)
					return Localization.PrefixShelveset;
				else
					return Localization.PrefixBase;
			}
		}

		/// <summary>
		/// Returns a copy marked as base, or null when this is already a base.
		/// </summary>
		public VCShelveset GetBase
		{
			get
			{
				if (!IsBase)
				{
					VCShelveset shelveset = new VCShelveset(Name, Author);
					shelveset.SetIsBase(true);
					return shelveset;
				}
				else
					return null;
			}
		}

		#endregion Public Properties

		#region Public Methods

		public static VCShelveset Parse(string revisionId)
		{
			if (!string.IsNullOrEmpty(revisionId))
			{
				// "shelvesetbase:" does not start with "shelveset:", so each id matches at most
				// one prefix.
				bool isShelveset = revisionId.IndexOf(VCShelveset.PrefixShelveset + ':', StringComparison.Ordinal) == 0;
				bool isBase = false;

				if (!isShelveset && revisionId.IndexOf(VCShelveset.PrefixBase + ':', StringComparison.Ordinal) == 0)
				{
					isShelveset = true;
					isBase = true;
				}

				if (isShelveset)
				{
					string author = string.Empty;
					string name;

					string[] revisionIdParts = revisionId.Split(new[] { ':' }, 4);
					// Only the full form with a * owner is unescaped: "shelveset:*:dev:fix(0x58)1"
					// gives author "dev" and name "fix:1". Limiting Split to 4 parts keeps any
					// further colons in the name.
					if (revisionIdParts.Length == 4 && revisionIdParts[1] == string.Format(CultureInfo.InvariantCulture, "{0}", QueryAllUsers))
					{
						author = UnSymboledString(revisionIdParts[2], true);
						name = UnSymboledString(revisionIdParts[3], true);
					}
					else
					{
						// In the short form, everything after the first colon is the name and the
						// author stays empty, e.g. "shelveset:abc" gives name "abc".
						name = revisionId.Substring(revisionId.IndexOf(':') + 1);
					}

					VCShelveset shelveset = new VCShelveset(name, author);
					shelveset.SetIsBase(isBase);
					return shelveset;
				}
			}
			return null;
		}

		public static string ToRevisionId(string name, string author)
		{
			VCShelveset shelveset = new VCShelveset(name, author);
			return shelveset.ToRevisionId();
		}

		public string ToRevisionId()
		{
			// Always writes * as the owner, e.g. name "a;b" by dev gives
			// "shelveset:*:dev:a(0x59)b".
			return string.Format(CultureInfo.InstalledUICulture, @"{0}{4}{1}{4}{2}{4}{3}", 
				this.GetRevisionIdPrefix(), QueryAllUsers, UnSymboledString(Author, false), UnSymboledString(Name, false), ':');
		}

		public string ToDisplayString(int maxLength, bool withPrefix)
		{
			string result = Name;
			// The dots count toward maxLength and the kept part is trimmed; withPrefix prepends
			// the bare prefix word with no separator.
			if (result.Length > maxLength)
				result = result.Substring(0, maxLength - 3).Trim() + "...";

			if (withPrefix)
				result = this.GetRevisionIdPrefix() + result;

			return result;
		}

		public override string ToString()
		{
			return this.ToRevisionId();
		}

		#endregion Public Methods

		#region IEquatable<VCShelveset> Members

		public bool Equals(VCShelveset other)
		{
			return other != null && this.Name == other.Name && this.IsBase == other.IsBase && this.Author == other.Author;
		}
		#endregion

		#region Private Methods

		private static string UnSymboledString(string value, bool back)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			foreach (char ch in _wrongSymbols)
			{
				// The token holds the decimal character code inside "(0x...)", so ':' becomes
				// "(0x58)"; empty or null input gives an empty string.
				string unsafeCh = string.Format(CultureInfo.InvariantCulture, @"(0x{0})", (int)ch);
				string safeCh = new string(ch, 1);
				if (back)
					value = value.Replace(unsafeCh, safeCh);
				else
					value = value.Replace(safeCh, unsafeCh);
			}
			return value;
		}

		private string GetRevisionIdPrefix()
		{
			return this.IsBase ? PrefixBase : PrefixShelveset;
		}

		#endregion Private Methods
	}
}
