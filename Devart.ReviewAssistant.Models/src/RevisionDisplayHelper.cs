/*
 * Turns revision IDs into display text. An empty ID means the working copy, a shelveset ID shows
 * its parsed name, and any other ID is cut to 12 characters.
 */
using System;

namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Format revision number.
	/// </summary>
	public static class RevisionDisplayHelper
	{
		public static string GetRevisionStr(string revisionId)
		{
			return GetRevisionStr(revisionId, false);
		}

		public static string GetRevisionFileTitlePrefix(string revisionId)
		{
			var shelveset = Common.VCShelveset.Parse(revisionId);

			if (shelveset != null)
				return shelveset.DisplayPrefix+": "; 

			return "Rev: ";
		}

		public static string GetRevisionStr(string revisionId, bool withPrefix, bool fullIdentifier = false)
		{
			if (String.IsNullOrEmpty(revisionId))
				return StringLoaderStub.GetString("WorkingCopy");

			var shelveset = Common.VCShelveset.Parse(revisionId);
			if (shelveset != null)
				return shelveset.Name;

			// A full identifier skips both the 12-character cut and the prefix.
			if (fullIdentifier)
				return revisionId;

			// For example, a 16-character hash a1b2c3d4e5f6a7b8 becomes a1b2c3d4e5f6, and any
			// prefix is added after this cut.
			if (revisionId.Length > 12)
				revisionId = revisionId.Substring(0, 12).Trim();

			if (withPrefix)
				revisionId = StringLoaderStub.GetString("Revision") + revisionId;

			return revisionId;
		}
	}
}
