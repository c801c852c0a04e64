using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

/// <summary>
/// Opens the working copy of a comment's file at the comment.
/// </summary>
internal sealed class OpenWorkingCopyAction : FileKeyResolutionActionBase
{
  protected override bool IsComparisonEnabled()
  {
    return false;
  }

  protected override string GetNotFoundMessage()
  {
    return Strings.FileCanBeRemovedNowOrEarly;
  }

  protected override bool ValueChangedToExistFile(OperationInfo info)
  {
    info.BaseFileKey = null;
    info.FileKey = GetFileKey(info, string.Empty);
    return true;
  }
}
