/*
 * Validates an operation on a new file that is always compared: a null base revision aborts, an
 * empty one leaves no base key, and the file key uses an empty revision.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

internal sealed class CompareNewFileAction : RevisionOperationBase
{
  protected override string GetNotFoundMessage()
  {
    return Strings.FileCanNotBeOpened;
  }
  
  protected override bool ValidateOperation(ReviewOperationInfo info)
  {
    string revisionLocal = GetBaseRevisionId(info, false);
    if (revisionLocal == null)
      return false;
    if (revisionLocal.Length > 0)
      info.BaseFileKey = GetOldFileKey(info, revisionLocal);
    info.FileKey = GetFileKey(info, string.Empty);
    info.ComparisonUsage = ComparisonUsage.Always;      
    return true;
  }
}
