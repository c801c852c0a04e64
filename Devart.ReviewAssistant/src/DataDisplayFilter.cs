/*
 * Filters comments and reviews for display against the search text and selected comment parent in
 * the shared view options. CommentFilter groups comments by parent when it is built, so its
 * per-parent checks work on that snapshot. ReviewFilter owns a CommentFilter and also accepts a
 * review when any of its comments match. A numeric search text also matches items by their numeric
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Properties;
using Devart.ReviewAssistant.Store;
using System.Windows.Controls;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Common;

internal sealed class CommentFilter : ViewFilter<Comment>
{
  /// <summary>
  /// Comments grouped by parent id, filled once in the constructor; comments added to the
  /// collection later are not included.
  /// </summary>
  readonly Dictionary<CommentParentId, List<Comment>> _commentsByParentId;
  int? _searchId;

  public CommentFilter(ItemsChangeContext<Comment> changeContext, CommentParentId commentParentId = null): base(changeContext)
  {
    if (!string.IsNullOrEmpty(ViewOptions.Instance.FilterOptions.SearchText))
    {
      // A search text that parses as an integer, such as "42", is also kept as an id, so the item
      // numbered 42 matches directly.
      int searchId = -1;
      if (int.TryParse(ViewOptions.Instance.FilterOptions.SearchText, out searchId))
        _searchId = searchId;
    }
    _commentsByParentId = new Dictionary<CommentParentId, List<Comment>>();
    // With a given parent, only that parent's group is built, and only if it has comments, so
    // lookups for any other parent find nothing.
    if (commentParentId != null)
    {
      var comments = ChangeContexts.Comments.Items.Where(i => CommentParentId.FromComment(i).Equals(commentParentId)).ToList();
      if (comments.Count > 0)
        _commentsByParentId.Add(commentParentId, comments);
      return;
    }
    foreach (var item in ChangeContexts.Comments.Items)
    {
      var parentId = CommentParentId.FromComment(item);
      List<Comment> list;
      if (!_commentsByParentId.TryGetValue(parentId, out list))
      {
        list = new List<Comment>();
        _commentsByParentId.Add(parentId, list);
      }
      list.Add(item);
    }
  }

  public bool HasMatchingComments(CommentParentId commentParentId)
  {
    List<Comment> comments;
    if (_commentsByParentId.TryGetValue(commentParentId, out comments))
    {
      foreach (var comment in comments)
      {
        // New items are allowed here, so a new comment that matches nothing still counts as a hit.
        if (CheckItem(comment, false, true))
          return true;
      }
    }
    return false;
  }

  public int CountMatchingComments(CommentParentId commentParentId)
  {
    int count = 0;
    List<Comment> comments;
    if (_commentsByParentId.TryGetValue(commentParentId, out comments))
    {
      foreach (var comment in comments)
      {
        // Unlike the existence check, new comments that do not match the search are not counted.
        if (CheckItem(comment, false, false))
          ++count;
      }
    }
    return count;
  }

  protected override bool CheckItem(Comment item)
  {
    return CheckItem(item, true, true);
  }

  bool CheckItem(Comment item, bool checkParentId, bool checkNew)
  {
    if (item == null)
      return false;
    // Comments under a parent other than the selected one are rejected before they are counted.
    if (checkParentId && CommentParentId.FromComment(item) != ViewOptions.Instance.FilterOptions.CommentParentId)
      return false;
    // The count includes every item past the parent check, whether or not the search then matches.
    ++FilteredByParentCount;
    // filter item by search
    string searchText = ViewOptions.Instance.FilterOptions.SearchText;
    if (!string.IsNullOrEmpty(searchText))
    {
      searchText = searchText.ToLower();
      if (_searchId != null && item.NumericId == _searchId)
        return true;
      // Author and assignee names are searched only for comments with no review id.
      if (CheckContainedSearchText(item.Text) ||
          (item.ReviewId == null && ((item.Author != null && CheckContainedSearchText(item.Author.FullName)) || (item.Assignee != null && CheckContainedSearchText(item.Assignee.FullName)))))
        return true;
      // Only the file name, without directories, is compared in lowercase against the search text.
      string itemFilePath = Storage.Instance.Positions.GetFilePathByComment(item.Id);
      if (itemFilePath != null)
      {
        itemFilePath = System.IO.Path.GetFileName(itemFilePath);
        if (itemFilePath.ToLower().Contains(searchText))
          return true;
      }
      // A new item that matches nothing stays visible only when checkNew is set.
      return checkNew && ChangeContext.IsItemNew(item);
    }
    return true;
  }

  bool CheckContainedSearchText(string text)
  {
    return text != null && TextHelper.Contains(text, ViewOptions.Instance.FilterOptions.SearchText, _searchId != null, true);
  }
}

internal sealed class ReviewFilter : ViewFilter<Review>
{
  int? _searchId;
  CommentFilter _commentFilter;

  public ReviewFilter(ItemsChangeContext<Review> changeContext, ItemsChangeContext<Comment> commentChangeContext): base(changeContext)
  {
    _commentFilter = new CommentFilter(commentChangeContext);
    _searchId = null;
    if (!string.IsNullOrEmpty(ViewOptions.Instance.FilterOptions.SearchText))
    {
      int searchId = -1;
      if (int.TryParse(ViewOptions.Instance.FilterOptions.SearchText, out searchId))
        _searchId = searchId;
    }
  }

  protected override bool CheckItem(Review item)
  {
    if (item == null)
      return false;
    ++FilteredByParentCount;
    // filter item by search
    string searchText = ViewOptions.Instance.FilterOptions.SearchText;
    if (!string.IsNullOrEmpty(searchText))
    {
      searchText = searchText.ToLower();
      if (_searchId != null && item.NumericId == _searchId)
        return true;
      if (CheckContainedSearchText(item.Title) ||
          (item.Author != null && CheckContainedSearchText(item.Author.FullName)) || (item.Moderator != null && CheckContainedSearchText(item.Moderator.FullName)))
        return true;
      // Reviewer names and then every revision id of every edition are searched.
      foreach (var reviewer in item.Reviewers)
      {
        if (reviewer.User != null && CheckContainedSearchText(reviewer.User.FullName))
          return true;
      }
      foreach (var repository in item.Repositories)
      {
        foreach (var edition in repository.Editions)
        {
          if (edition.Revisions != null && edition.Revisions.RevisionIds !=null)
          {
            foreach (var revision in edition.Revisions.RevisionIds)
            {
              if (CheckContainedRevision(revision, searchText))
                return true;
            }
          }
        }
      }
      // A review also matches when any comment whose parent is this review matches, using the
      // comment filter built over the whole comment collection.
      if (_commentFilter.HasMatchingComments(new CommentParentId(item)))
        return true;
      return ChangeContext.IsItemNew(item);
    }
    return true;
  }

  bool CheckContainedSearchText(string text)
  {
    return text != null && TextHelper.Contains(text, ViewOptions.Instance.FilterOptions.SearchText, _searchId != null, true);
  }

  /// <summary>
  /// Shelveset names match by case-insensitive substring. Other revisions compare only the common
  /// prefix once both strings have at least eight characters; shorter ones must be equal. Example:
  /// "1a2b3c4d" matches "1a2b3c4d5e6f", but "1a2b" does not match "1a2b3c4d".
  /// </summary>
  bool CheckContainedRevision(string realRevision, string searchText)
  {
    realRevision = realRevision ?? string.Empty;
    searchText = searchText ?? string.Empty;
    VCShelveset shelveset = VCShelveset.Parse(realRevision);
    if (shelveset != null)
      return shelveset.Name.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0;
    int minLength = Math.Min(realRevision.Length, searchText.Length);
    if (minLength < 8)
      return realRevision.Equals(searchText, StringComparison.InvariantCultureIgnoreCase);
    return realRevision.Substring(0, minLength).Equals(searchText.Substring(0, minLength), StringComparison.InvariantCultureIgnoreCase);
  }
}
