using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

/// <summary>
/// Compares the revision a comment was written on with the end revision of its review, or with
/// the working copy when the comment belongs to no review revision.
/// </summary>
internal class ComparisonActionBase : FileKeyResolutionActionBase
{
  protected override bool IsComparisonEnabled()
  {
    return true;
  }

  protected override string GetNotFoundMessage()
  {
    return Strings.FileCanBeRemovedNowOrEarly;
  }

  protected override bool ValueChangedToExistFile(OperationInfo info)
  {
    string endRevision = info.ReviewRepository != null && info.ReviewRepository.EndEdition != null
      ? info.ReviewRepository.EndEdition.Revisions.LastRevision
      : null;
    info.BaseFileKey = GetFileKey(info, info.Comment.Revision);
    info.FileKey = GetFileKey(info, endRevision ?? string.Empty);
    return true;
  }
}
