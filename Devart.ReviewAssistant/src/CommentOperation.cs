/*
 * Prepares a request to create a new comment on a file. TFS repositories only get a file key,
 * computed with an empty second argument, and skip all other checks. Other repositories go through
 * the base validation and then have in-place comparison turned off when the diff tool settings
 * can't host it.
 */
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;

internal sealed class CommentOperation : OldAndNewFileKeyAction
{

  protected override bool ValidateOperation(ReviewOperationInfo info)
  {
    if (info == null)
    {
      return false;
    }

    // Set before any branch, so the TFS path carries it too.
    info.CreateNewComment = true;

    if (info.Repository.Info.Type == RepositoryType.TFS)
    {
      // TFS skips both the base validation and the comparison-setting adjustment below.
      info.FileKey = GetFileKey(info, string.Empty);
      return true;
    }

    if (!base.ValidateOperation(info))
    {
      return false;
    }

    DiffToolOptions.ComparerType comparisonType
      = ReviewAssistantOptions.Instance.DiffToolOptions.ComparisonType;

    // In-place comparison is turned off for an unintegrated Code Compare, Code Compare under VS
    // version 10 (an outside program there), or an external tool.
    if (((comparisonType == DiffToolOptions.ComparerType.CodeCompare
      && !InstallInfoHelper.IsCodeCompareIntegrated())
      || (comparisonType == DiffToolOptions.ComparerType.CodeCompare
        && (GlobalServiceProvider.GetService<IResourceManager>().GetVsVersion() == 10)
      || (comparisonType == DiffToolOptions.ComparerType.External)))        )
    {
      // Validation still succeeds; the operation only goes ahead without in-place comparison.
      info.ComparisonUsage = ComparisonUsage.Never;
    }

    return true;
  }
}
