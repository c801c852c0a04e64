/*
 * Builds a ReviewOperationInfo from the selected file's view-model change and passes it to a
 * subclass's ValidateOperation; a null result means the operation doesn't apply. Helpers choose
 * the revision ids that bound a diff: the last revision of the right edition, and a base revision
 * on the left. For a non-strict base, GetNearestRevision loads the version-control revision graph,
 * flags ancestors and covered revisions, and returns the newest uncovered ancestor of the end
 * revision that touched the file. From these helpers, null means a version-control call failed and
 * an empty string means no revision.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;

internal abstract class RevisionOperationBase : RevisionActionBase
{
  protected abstract bool ValidateOperation(ReviewOperationInfo info);

  protected sealed override OperationInfo GetOperationInfo(params object[] args)
  {
    if (args == null)
    {
      // args[0] must be a List<FileItemViewModel>; the cast throws for anything else.
      throw new ArgumentNullException(@"args");
    }

    Change<FileItemViewModel> change
      = FileItemViewModel.GetViewModelsChange((List<FileItemViewModel>)args[0]);

    // Without a new-side file item there is nothing to act on, so null tells the caller the
    // operation doesn't apply.
    if (change == null || change.New == null)
    {
      return null;
    }

    FileItemViewModel fileItem = change.New;
    FileItemViewModel oldFileItem = change.Old;
    ReviewRepositoryViewModel repository = fileItem.ReviewRepositoryViewModel;
    ReviewRepository editRepository = repository.Editable;

    ReviewOperationInfo info = new ReviewOperationInfo(
      repository.Editable.Repository,
      repository.Review.Editable,
      editRepository,
      null,
      fileItem.RelativePath,
      oldFileItem == null ? null : oldFileItem.RelativePath,
      repository.LeftPosition,
      repository.RightPosition);

    // The subclass may both reject and adjust the info before it is returned.
    return ValidateOperation(info) ? info : null;
  }

  #region Helper

  protected string GetLastRevisionId(ReviewOperationInfo info)
  {
    ReviewEdition edition;
    // With shelvesets the end edition is used and the positions are ignored.
    if (info.ContainShelvesets)
    {
      edition = info.ReviewRepository.EndEdition;
    }
    else
    {
      // RightPosition is exclusive: RightPosition 3 reads edition 2.
      edition = info.ReviewRepository.GetEdition(info.RightPosition - 1);
    }

    return edition.Revisions.LastRevision ?? string.Empty;
  }

  /// <summary>
  /// Strict with LeftPosition 0 uses the first edition's stored base, or the parent of its first
  /// revision; non-strict searches the graph across the selected editions; otherwise it takes the
  /// last revision of the edition before LeftPosition.
  /// </summary>
  protected string GetBaseRevisionId(ReviewOperationInfo info, bool strict)
  {
    string leftRevision = null;

    if (info.ContainShelvesets)
    {
      ReviewEdition edition = info.ReviewRepository.EndEdition;
      leftRevision = edition.BaseRevision;
    }
    else if (info.LeftPosition == 0 && strict)
    {
      ReviewEdition firstEdition
        = info.ReviewRepository.GetEdition(0);

      leftRevision = firstEdition.BaseRevision;

      // Without a stored base revision the parent of the first revision is the base; a failed
      // lookup gives the whole operation null.
      if (string.IsNullOrEmpty(leftRevision)
        && !string.IsNullOrEmpty(firstEdition.Revisions.FirstRevision)
        && info.VCConnection != null)
      {
        VCOperationResult<string> result
          = info.VCConnection.GetParentRevisionId(firstEdition.Revisions.FirstRevision);

        if (result.ResultType != VCOperationResultType.Success)
        {
          return null;
        }
        leftRevision = result.Value;
      }
    }
    else
    {
      if (!strict)
      {
        // Editions from LeftPosition up to RightPosition exclusive; for example 1 and 3 collect
        // editions 1 and 2.
        List<ReviewEdition> editions = new List<ReviewEdition>();
        for (int i = info.LeftPosition; i < info.RightPosition; i++)
        {
          editions.Add(info.ReviewRepository.GetEdition(i));
        }

        leftRevision = GetNearestRevision(info, editions);
        // Null means a version-control call failed and is passed up; an empty string falls through
        // to the previous edition.
        if (leftRevision == null)
        {
          return null;
        }
      }

      // For example, LeftPosition 2 takes the last revision of edition 1; at LeftPosition 0 the
      // result stays empty.
      if (string.IsNullOrEmpty(leftRevision)
        && info.LeftPosition > 0)
      {
        leftRevision = info.ReviewRepository
          .GetEdition(info.LeftPosition - 1).Revisions.LastRevision;
      }
    }

    // An empty string, never null here, means no base revision was found.
    return leftRevision ?? string.Empty;
  }

  #region GetNearestRevision

  /// <summary>
  /// Compares two arrays of revisions and returns a new array. 
  /// The collection returned contains all the items of <paramref name="a"/> array and items 
  /// of <paramref name="b"/> array that aren't contained in <paramref name="a"/> array. 
  /// Parents and children of the items found in both arrays are merged.
  /// </summary>
  private VCRevision[] CompareArrays(VCRevision[] a, VCRevision[] b)
  {
    if (a.Length == 0)
    {
      return b;
    }

    List<VCRevision> result = new List<VCRevision>();
    Dictionary<string, VCRevision> dictionary = new Dictionary<string, VCRevision>();
    foreach (VCRevision vcRevision in a)
    {
      result.Add(vcRevision);
      // Dictionary.Add throws if a holds two revisions with the same Id.
      dictionary.Add(vcRevision.Id, vcRevision);
    }

    VCRevision aValue;
    foreach (VCRevision vcRevision in b)
    {
      // exists in first array
      if (dictionary.TryGetValue(vcRevision.Id, out aValue))
      {
        // copy parent and children collections
        foreach (VCRevision parent in vcRevision.Parents)
        {
          if (!aValue.Parents.Contains(parent))
          {
            VCRevision value;
            dictionary.TryGetValue(parent.Id, out value);
            aValue.Parents.Add(value ?? parent);
          }
        }

        foreach (VCRevision child in vcRevision.Children)
        {
          if (!aValue.Children.Contains(child))
          {
            VCRevision value;
            dictionary.TryGetValue(child.Id, out value);
            aValue.Children.Add(value ?? child);
          }
        }
      }
      // if it doesn't exist in first array - add it   
      else
      {
        // Revisions found only in b are added as they are and keep their own parent and child
        // references.
        result.Add(vcRevision);
      }
    }

    return result.ToArray();
  }

  /// <returns>String.Empty if base version of the diff is the last revision of previous edition. <br />
  /// Null if operation has been failed.</returns>
  private string GetNearestRevision(ReviewOperationInfo info, List<ReviewEdition> editions)
  {
    // An empty list gives an empty string, so GetBaseRevisionId falls back to the previous
    // edition's last revision.
    if (editions == null || editions.Count == 0)
    {
      return string.Empty;
    }

    string relativePath = info.RelativePath;

    // find all covered revisions
    HashSet<string> knownRevisionIds = new HashSet<string>();
    // Union of the revision ids of all the selected editions, used as the covered set.
    foreach (ReviewEdition edition in editions)
    {
      foreach (string revision in edition.Revisions.RevisionIds)
      {
        knownRevisionIds.Add(revision);
      }
    }

    // The range ends at the last revision of the last edition and starts from the first edition's
    // stored base.
    string leftRevision = editions[editions.Count - 1].Revisions.LastRevision;
    string baseRevision = editions[0].BaseRevision;

    // Without a path, covered revisions, a connection or a base, or for repository types with a
    // flat revision list, the graph is not examined and the stored base is returned.
    if (string.IsNullOrEmpty(relativePath)
      || knownRevisionIds.Count == 0
      || info.VCConnection == null
      || string.IsNullOrEmpty(baseRevision)
      || VCConnectionHelper.HasFlatRevisionList(info.VCConnection.RepositoryInfo.Type))
    {
      return baseRevision ?? string.Empty;
    }

    relativePath = relativePath.ToLowerInvariant();

    // Requests history up to the end revision, limited to at least 100 entries or twice the
    // covered count; 80 covered ids give a limit of 160.
    VCRevisionsFilter filter = new VCRevisionsFilter(
      string.Empty,
      leftRevision,
      Math.Max(100, knownRevisionIds.Count * 2));

    VCOperationResult<VCRevision[]> getRevisionsResult = info.VCConnection.GetRevisions(filter);

    if (getRevisionsResult.ResultType != VCOperationResultType.Success)
    {
      return null;
    }

    VCRevision[] revisionArray = getRevisionsResult.Value;

    // The first batch must contain every covered id plus the base; otherwise a second query
    // starting at the base is merged in.
    if (revisionArray.Count(delegate(VCRevision r) { return knownRevisionIds.Contains(r.Id) || r.Id == baseRevision; })
        != knownRevisionIds.Count + 1)
    {
      filter = new VCRevisionsFilter(
        baseRevision,
        leftRevision,
        0);

      getRevisionsResult = info.VCConnection.GetRevisions(filter);

      if (getRevisionsResult.ResultType != VCOperationResultType.Success)
      {
        return null;
      }

      revisionArray = CompareArrays(revisionArray, getRevisionsResult.Value);
    }

    // observe graph
    Dictionary<string, RevisionFlags> flags = new Dictionary<string, RevisionFlags>();
    // If the base is not in the fetched graph, a new node stands in for it and adopts every
    // revision that has no parents.
    VCRevision root = revisionArray.FirstOrDefault(delegate(VCRevision r) { return r.Id == baseRevision; });
    bool hasRoot = root != null;
    if (!hasRoot)
    {
      root = new VCRevision(baseRevision);
      flags[root.Id] = RevisionFlags.None;
    }

    VCRevision end = null;
    #region Parse tree

    foreach (VCRevision revision in revisionArray)
    {
      if (revision.Parents.Count == 0 && !hasRoot)
      {
        revision.Parents.Add(root);
        root.Children.Add(revision);
      }

      if (revision.Id == leftRevision)
      {
        end = revision;
      }

      flags[revision.Id] = knownRevisionIds.Contains(revision.Id) ? RevisionFlags.Covered : RevisionFlags.None;
    }

    // If the end revision is not in the graph, the stored base is returned.
    if (end == null)
    {
      return baseRevision;
    }

    Action<VCRevision, RevisionFlags> propagateFlags = null;
    // Sets the flag on r and all its ancestors, stopping at nodes that already have it, so shared
    // ancestors are walked once.
    propagateFlags = delegate(VCRevision r, RevisionFlags flag)
    {
      RevisionFlags current = flags[r.Id];
      if ((current & flag) != 0)
      {
        return;
      }

      flags[r.Id] = current | flag;

      foreach (VCRevision parent in r.Parents)
      {
        propagateFlags(parent, flag);
      }
    };

    // After these two calls, EndAncestor marks everything reachable backwards from the end, and
    // BaseAncestor marks the base and its ancestors.
    propagateFlags(end, RevisionFlags.EndAncestor);
    propagateFlags(root, RevisionFlags.BaseAncestor);

    HashSet<string> visitedRevisions = new HashSet<string>();
    Action<VCRevision, bool> propagateChildren = null;
    // Walks descendants from the root: a covered revision and everything below it get Dominant. A
    // non-dominant walk doesn't revisit a node, but a dominant walk may re-enter nodes that were
    // reached earlier without it.
    propagateChildren = delegate(VCRevision r, bool isDominant)
    {
      if ((flags[r.Id] & RevisionFlags.Dominant) != 0
        || (visitedRevisions.Contains(r.Id) && !isDominant))
      {
        return;
      }

      visitedRevisions.Add(r.Id);

      bool dominant = isDominant || knownRevisionIds.Contains(r.Id);
      if (dominant)
      {
        flags[r.Id] |= RevisionFlags.Dominant;
      }

      foreach (VCRevision child in r.Children)
      {
        propagateChildren(child, dominant);
      }
    };

    propagateChildren(root, false);
    #endregion

    #region Observe graph
    // The base keeps only its Covered and EndAncestor bits, so an uncovered base can still pass
    // the filter below.
    flags[baseRevision] &= RevisionFlags.Covered | RevisionFlags.EndAncestor;

    // Candidates carry exactly EndAncestor: ancestors of the end that are not covered, not base
    // ancestors and not below a covered revision. Example: base B, then X, then covered C and end
    // E, leaves X as the only candidate. Sorted newest first.
    List<VCRevision> revisionList = revisionArray
      .Where(r => flags[r.Id] == RevisionFlags.EndAncestor)
      .OrderByDescending(a => a.DateTime)
      .ToList();

    // convert VCRevision to Revision and filter out unchanged file
    List<string> revisionIdList = revisionList.ConvertAll(a => a.Id);
    // Processes ids in batches of at most 25; 60 candidates give batches of 25, 25 and 10.
    while (revisionIdList.Count > 0)
    {
      int idsCount = Math.Min(revisionIdList.Count, 25);
      string[] revisionIds = new string[idsCount];
      revisionIdList.CopyTo(0, revisionIds, 0, idsCount);
      revisionIdList.RemoveRange(0, idsCount);

      VCOperationResult<VCRevisionChange[]> result = info.VCConnection.GetChanges(revisionIds);

      // A failed batch request makes the whole search return null.
      if (result.ResultType != VCOperationResultType.Success)
      {
        return null;
      }

      // Ids are checked newest first, so the first revision that touched the file, compared in
      // lower case, is returned.
      foreach (string r in revisionIds)
      {
        VCOperationResult<VCRevisionChange[]> a = info.VCConnection.GetChanges(new string[] { r });

        if (a.ResultType != VCOperationResultType.Success)
        {
          return null;
        }

        foreach (VCRevisionChange change in a.Value)
        {
          if (change.RelativeFilePath.ToLowerInvariant() == relativePath)
          {
            return r;
          }
        }
      }
    }
    #endregion

    // No candidate changed the file, so the stored base is used.
    return baseRevision;
  }

  #endregion
  #endregion

  /// <summary>
  /// Bits combined per revision id while the graph is analysed in GetNearestRevision.
  /// </summary>
  [Flags]
  private enum RevisionFlags
  {
    None = 0,
    Covered = 1,
    Dominant = 2,
    EndAncestor = 4,
    BaseAncestor = 8
  }

  /// <summary>
  /// Adds the diff's edition positions to the base operation info; the helpers treat LeftPosition
  /// as inclusive and RightPosition as exclusive.
  /// </summary>
  protected sealed class ReviewOperationInfo : OperationInfo
  {
    public ReviewOperationInfo(
      Repository repository,
      Review review,
      ReviewRepository reviewRepository,
      Comment comment,
      string relativePath,
      string oldRelativePath,
      int leftPosition,
      int rightPosition)
      : base(repository, review, reviewRepository, comment, relativePath, oldRelativePath)
    {
      LeftPosition = leftPosition;
      RightPosition = rightPosition;
    }

    public int LeftPosition { get; private set; }

    public int RightPosition { get; private set; }
  }
}
