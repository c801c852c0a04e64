/*
 * Sets both keys for an old-versus-new view: a null base revision aborts the operation, a
 * non-empty base revision gives the base key, and a non-empty last revision gives the file key.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

internal class OldAndNewFileKeyAction : RevisionOperationBase
{
  protected sealed override string GetNotFoundMessage()
  {
    return Strings.FileCanBeRemovedEarly;
  }
  
  protected override bool ValidateOperation(ReviewOperationInfo info)
  {
    string revisionLocal=GetBaseRevisionId(info, false);
    if (revisionLocal == null)
      return false;
    if (!string.IsNullOrEmpty(revisionLocal))
      info.BaseFileKey = GetOldFileKey(info, revisionLocal);
    string revisionRemote = GetLastRevisionId(info);
    if (!string.IsNullOrEmpty(revisionRemote))
      info.FileKey = GetFileKey(info, revisionRemote);
    return true;
  }
}
