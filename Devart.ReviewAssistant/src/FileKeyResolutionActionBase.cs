using System;
using System.Linq;

using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

/// <summary>
/// Base for the actions that open the file of a comment (args[0] is its CommentViewModel): the
/// comment's position gives the file, and the subclass picks the revisions to show.
/// </summary>
internal abstract class FileKeyResolutionActionBase : RevisionActionBase
{
  protected abstract bool IsComparisonEnabled();

  protected abstract bool ValueChangedToExistFile(OperationInfo info);

  /// <summary>
  /// Returns null, so nothing is opened, when the comment has no repository or no position.
  /// </summary>
  protected sealed override OperationInfo GetOperationInfo(object[] args)
  {
    Comment comment = ((CommentViewModel)args[0]).Entity;
    CommentPosition position;
    Storage.Instance.Positions.GetFilePathByComment(comment.Id, out position);
    if (comment.Repository == null || position == null)
    {
      return null;
    }

    ReviewRepository reviewRepository = comment.Review == null
      ? null
      : comment.Review.Repositories.FirstOrDefault(r => r.RepositoryId == comment.Repository.Id);
    OperationInfo info = new OperationInfo(comment.Repository, comment.Review, reviewRepository, comment, position.RelativePath, null);
    info.ComparisonUsage = IsComparisonEnabled() ? ComparisonUsage.WithBothFiles : ComparisonUsage.Never;
    if (!ValueChangedToExistFile(info))
    {
      return null;
    }

    // The comment's line is looked for in its own revision, which is the base side of a diff.
    info.NavigateToBaseFile = info.BaseFileKey != null;
    return info;
  }
}
