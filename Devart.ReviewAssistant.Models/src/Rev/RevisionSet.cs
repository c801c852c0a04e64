using System;
using Devart.ReviewAssistant.Common;

#if RAREV
namespace Devart.ReviewAssistant.Rev
#else
namespace Devart.ReviewAssistant.Models
#endif
{
	/// <summary>
	/// Set of revisions or shelveset.
	/// </summary>
	public class RevisionSet
	{
		private readonly string[] _revisionIds;

		public RevisionSet(string[] revisionIds)
		{
			_revisionIds = revisionIds;
		}

		public RevisionSet(string text)
		{
			if (string.IsNullOrEmpty(text))
				_revisionIds = new string[0];
			else
				_revisionIds = text.Split(';');
		}

		public string[] RevisionIds
		{
			get { return _revisionIds; }
		}

		public bool IsSpecified
		{
			get { return _revisionIds.Length > 0; }
		}

		public string FirstRevision
		{
			get { return _revisionIds.Length > 0 ? _revisionIds[0] : String.Empty; }
		}

		public string LastRevision
		{
			get { return _revisionIds.Length > 0 ? _revisionIds[_revisionIds.Length - 1] : String.Empty; }
		}

		public override string ToString()
		{
			if (_revisionIds.Length == 0)
				return null;

			return String.Join(";", _revisionIds);
		}

		public bool IsShelveset()
        {
            return VCShelveset.Parse(FirstRevision)!=null;
        }

		public string ToDisplayString()
		{
			return ToDisplayString(null); 
		}

		public string ToDisplayString(RevisionSet endRevisionSet)
		{
			string endRevision = null;
			if (endRevisionSet != null && endRevisionSet.LastRevision != FirstRevision)
				endRevision = endRevisionSet.LastRevision;
			else if (_revisionIds.Length > 1)
				endRevision = LastRevision;

			if (string.IsNullOrEmpty(endRevision))
				return RevisionDisplayHelper.GetRevisionStr(FirstRevision);

			return string.Format("{0} - {1}", RevisionDisplayHelper.GetRevisionStr(FirstRevision), RevisionDisplayHelper.GetRevisionStr(endRevision));
		}
	}
}
