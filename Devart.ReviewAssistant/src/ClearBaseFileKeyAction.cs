/*
 * Resolution action with comparison disabled that, for an existing file, drops the base file key
 * and takes the file key from the comment's revision.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

internal sealed class ClearBaseFileKeyAction : FileKeyResolutionActionBase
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
    info.FileKey = GetFileKey(info, info.Comment.Revision);
    return true;
  }
}
