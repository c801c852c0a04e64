/*
 * Validation that never fails: the file key is set from the last revision only when one exists,
 * otherwise it is left as it was.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

internal sealed class EarlyRemovalFileKeyAction : RevisionOperationBase
{
  protected override string GetNotFoundMessage()
  {
    return Strings.FileCanBeRemovedEarly;
  }
  
  protected override bool ValidateOperation(ReviewOperationInfo info)
  {
    string revisionRemote = GetLastRevisionId(info);
    if (!string.IsNullOrEmpty(revisionRemote))
      info.FileKey = GetFileKey(info, revisionRemote);
    return true;
  }
}
