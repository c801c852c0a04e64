/*
 * Keeps comment positions in two maps keyed by comment id: a local map of positions not yet
 * confirmed by the service, and the confirmed map owned by the storage synchronizer.
 * SetCommentPositions merges new positions into the local map. When a comment, or a review holding
 * comments, is added or changed, those comments' local positions are sent through the context's
 * service; on success they are merged into the confirmed map and dropped locally. Removing a
 * comment or review drops its positions from both maps. After projects load, confirmed positions
 * are rebound to the current storage and local positions of vanished comments are dropped. Queries
 * combine both maps, unconfirmed positions first, under a filter and a PositionComparison sort.
 */
namespace Devart.ReviewAssistant.Store {
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Devart.Common;
    using Devart.ReviewAssistant.Contracts;
    using Devart.ReviewAssistant.Models;

    /// <summary>
    /// Provides methods for comment position synchronizing for the specified <see cref="Storage">Storage</see>.
    /// </summary>
    public class PositionsSynchronizer {
        private readonly StoreContext context;
        /// <summary>
        /// Local positions keyed by comment id. An entry leaves this map once ConfirmUnsentChanges
        /// sends it successfully, or when its comment or review is removed.
        /// </summary>
        private CommentPositions commentPositions;

        /// <summary>
        /// Constructs a PositionsSynchronizer object owned by the specified
        /// <see cref="Storage">Storage</see>.
        /// </summary>
        /// <param name="context">The <see cref="Storage">Storage</see> owner.</param>
        internal PositionsSynchronizer(StoreContext context) {
            this.context = context;
            this.commentPositions = new CommentPositions();

            // Removals are handled first, so a removed comment's positions leave both maps. Then
            // only added or changed comments that still have local positions are sent for
            // confirmation.
            this.Storage.Comments.Changed.AddHandler(
                this, delegate (object sender, ItemChangesEventArgs<Comment> args) {
                    foreach (ItemChange<Comment> removed in args.GetChanges(ItemChangeType.Removed)) {
                        this.commentPositions.Remove(removed.Item.Id);
                        this.Storage.GetStorageSynchronizer().Positions.Remove(removed.Item.Id);
                    }

                    HashSet<Guid> commentIdsWithChangedPositions = new HashSet<Guid>();
                    foreach (ItemChange<Comment> change in args.GetChanges(ItemChangeType.Changed, ItemChangeType.Added)) {
                        if (this.commentPositions.ContainsKey(change.Item.Id)) {
                            commentIdsWithChangedPositions.Add(change.Item.Id);
                        }
                    }

                    // An empty set returns Ok at once without contacting the service.
                    this.ConfirmUnsentChanges(commentIdsWithChangedPositions);
                });

            this.Storage.Reviews.Changed.AddHandler(this, this.OnReviewsChanged);
            // Runs after projects load; an empty storage has nothing to rebind or prune.
            this.Storage.ProjectsLoaded(delegate (object sender, EventArgs args) {
                if (this.Storage.IsEmpty) {
                    return;
                }

                // Адреса репозиториев могли быть изменены другим клиентом, обновим
                foreach (List<CommentPosition> positions in this.StorageSynchronizerPositions.Values) {
                    foreach (CommentPosition position in positions) {
                        // Only confirmed positions are rebound here; local unconfirmed ones keep
                        // the context they already had.
                        position.Context = this.Storage;
                    }
                }

                // Удалим позиции, комментариев которых уже не существует
                HashSet<Guid> toRemove = new HashSet<Guid>();
                // Ids are gathered first so that the map is not modified while its Keys are being
                // enumerated.
                foreach (Guid id in this.commentPositions.Keys) {
                    if (this.Storage.GetStorageSynchronizer().Comments.GetItemById(id) == null) {
                        toRemove.Add(id);
                    }
                }

                foreach (Guid id in toRemove) {
                    this.commentPositions.Remove(id);
                }
            });
        }

        /// <summary>
        /// Получает позиции синхронизатора.
        /// </summary>
        private CommentPositions StorageSynchronizerPositions {
            get { return this.Storage.GetStorageSynchronizer().Positions; }
        }

        /// <summary>
        /// Gets the current Storage.
        /// </summary>
        /// <value>
        /// The Storage.
        /// </value>
        private Storage Storage {
            get { return this.context.GetStorage(); }
        }

        /// <summary>
        /// Scans every list of the confirmed map, not only the entry under commentId, and returns
        /// the positions whose CommentId matches. Local unconfirmed positions are not included, and
        /// a comment with none gives an empty list.
        /// </summary>
        public List<CommentPosition> GetCommentPositions(Guid commentId) {
            List<CommentPosition> commentPositions = new List<CommentPosition>();
            foreach (KeyValuePair<Guid, List<CommentPosition>> commentPosition in this.StorageSynchronizerPositions) {
                foreach (CommentPosition storageCommentPosition in commentPosition.Value) {
                    if (storageCommentPosition.CommentId == commentId) {
                        commentPositions.Add(storageCommentPosition);
                    }
                }
            }

            return commentPositions;
        }

        public CommentPositions GetCommentsWithPositions(Repository repository, string relativePath, string revision) {
            // Matches positions, confirmed and unconfirmed, in the given repository and relative
            // path. A null or empty revision matches every revision; otherwise the comment's
            // Revision must equal it.
            return this.GetCommentsWithAdditionalCondition(revision, (CommentPosition item) => this.PositionToCheckOut(item, repository, relativePath, revision));
        }

        public string GetFilePathByComment(Guid commentId) {
            CommentPosition position;
            // Same as the overload below, discarding the chosen position.
            return this.GetFilePathByComment(commentId, out position);
        }

        /// <summary>
        /// Prefers the first position whose absolute path exists on disk, testing each distinct
        /// relative path once. If none exists, it falls back to the first position in sorted order.
        /// It returns null, with a null position, when the comment has no positions. For example,
        /// positions with paths a, a, b where only b exists check a once, skip the second a, then
        /// return b's path.
        /// </summary>
        public string GetFilePathByComment(Guid commentId, out CommentPosition position) {
            // An empty revision is used only to build the sort comparer; the filter matches by
            // comment id alone.
            CommentPositions positions = this.GetCommentsWithAdditionalCondition(string.Empty, item => item.CommentId == commentId);
            List<CommentPosition> commentPositions;
            if (positions.TryGetValue(commentId, out commentPositions) && commentPositions.Count > 0) {
                HashSet<string> paths = new HashSet<string>();
                foreach (CommentPosition p in commentPositions) {
                    if (!paths.Contains(p.RelativePath)) {
                        string absolutePath = this.GetPath(p);
                        if (File.Exists(absolutePath)) {
                            position = p;
                            return absolutePath;
                        }

                        paths.Add(p.RelativePath);
                    }
                }

                position = commentPositions[0];
                return this.GetPath(position);
            }

            position = null;
            return null;
        }

        /// <summary>
        /// Each incoming position goes into the local unconfirmed map and is not sent here; sending
        /// happens later, when the comment or its review changes. A new comment id gets a fresh
        /// one-item list, while an existing one is merged by revision through
        /// UpdateCommentPositionsList.
        /// </summary>
        public void SetCommentPositions(List<CommentPosition> commentPositions) {
            foreach (CommentPosition commentPosition in commentPositions) {
                List<CommentPosition> currentPositions = new List<CommentPosition>();
                List<CommentPosition> newPositionAsList = new List<CommentPosition>();
                newPositionAsList.Add(commentPosition);
                if (this.commentPositions.TryGetValue(commentPosition.CommentId, out currentPositions)) {
                    this.UpdateCommentPositionsList(currentPositions, newPositionAsList);
                }
                else {
                    this.commentPositions.Add(commentPosition.CommentId, newPositionAsList);
                }
            }
        }

        private string GetPath(CommentPosition item) {
            // Without a repository, the stored relative path is returned unchanged rather than
            // being resolved against a working directory.
            if (item.Repository != null) {
                return PathHelper.GetAbsolutePath(item.Repository.WorkingDirectory, item.RelativePath);
            }

            return item.RelativePath;
        }

        private bool PositionToCheckOut(CommentPosition item, Repository repository, string relativePath, string revision) {
            // Rejects null positions, positions without a repository, and positions from another
            // repository, compared by Id, before comparing paths with PathHelper.PathsAreEqual.
            // The revision test uses the comment's Revision, not the position's.
            if (item == null || item.Repository == null || item.Repository.Id != repository.Id) {
                return false;
            }

            return PathHelper.PathsAreEqual(item.RelativePath, relativePath) && (String.IsNullOrEmpty(revision) || item.Comment.Revision == revision);
        }

        /// <summary>
        /// Builds a fresh map from comment id to the positions passing the filter. Unconfirmed
        /// positions come first, but only for comments the synchronizer still knows. Confirmed
        /// positions are then appended to the same list. Each list is sorted with a
        /// PositionComparison for the revision, and the flags are stripped.
        /// </summary>
        private CommentPositions GetCommentsWithAdditionalCondition(string revision, Predicate<CommentPosition> additionalCondition) {
            // The flag of each tuple is true for unconfirmed positions and false for the synchronizer's positions
            Dictionary<Guid, List<Tuple<bool, CommentPosition>>> differentPositions = new Dictionary<Guid, List<Tuple<bool, CommentPosition>>>();
            foreach (KeyValuePair<Guid, List<CommentPosition>> change in this.UnconfirmedCommentPositions) {
                List<Tuple<bool, CommentPosition>> positionsList = new List<Tuple<bool, CommentPosition>>();
                foreach (CommentPosition position in change.Value) {
                    if (additionalCondition(position)) {
                        positionsList.Add(new Tuple<bool, CommentPosition>(true, position));
                    }
                }

                if (positionsList.Count > 0) {
                    differentPositions.Add(change.Key, positionsList);
                }
            }

            foreach (KeyValuePair<Guid, List<CommentPosition>> position in this.StorageSynchronizerPositions) {
                List<Tuple<bool, CommentPosition>> positionsList;
                // A comment with both kinds of positions reuses the list already holding its
                // unconfirmed ones. That is why a list is added to the dictionary only when it is
                // new and gained at least one match.
                bool positionsListContainsKey = differentPositions.TryGetValue(position.Key, out positionsList);

                if (!positionsListContainsKey) {
                    positionsList = new List<Tuple<bool, CommentPosition>>();
                }

                foreach (CommentPosition pos in position.Value) {
                    if (additionalCondition(pos)) {
                        positionsList.Add(new Tuple<bool, CommentPosition>(false, pos));
                    }
                }

                if (!positionsListContainsKey && positionsList.Count > 0) {
                    differentPositions.Add(position.Key, positionsList);
                }
            }

            CommentPositions commentsWithPositions = new CommentPositions();
            foreach (KeyValuePair<Guid, List<Tuple<bool, CommentPosition>>> pair in differentPositions) {
                // The comparer receives each whole tuple, including the unconfirmed flag, and is
                // built from the requested revision. ConvertAll then drops the flags, keeping the
                // sorted order.
                pair.Value.Sort(new PositionComparison(revision));
                commentsWithPositions.Add(pair.Key, pair.Value.ConvertAll(item => item.Item2));
            }

            return commentsWithPositions;
        }

        /// <summary>
        /// Walks the synchronizer's comments, skipping those with no ReviewId, and returns the ids
        /// whose review is in the set. An empty set gives an empty list.
        /// </summary>
        private List<Guid> GetCommentIdsByReviewIds(HashSet<Guid> reviewIds) {
            List<Guid> commentIds = new List<Guid>();
            foreach (Comment comment in this.Storage.GetStorageSynchronizer().Comments) {
                if (comment.ReviewId != null) {
                    Guid reviewId = comment.ReviewId.Value;
                    if (reviewIds.Contains(reviewId)) {
                        commentIds.Add(comment.Id);
                    }
                }
            }

            return commentIds;
        }

        /// <summary>
        /// Handles removals first, dropping from both maps the positions of comments that belong to
        /// removed reviews. It then confirms the local positions of comments in added or changed
        /// reviews.
        /// </summary>
        private void OnReviewsChanged(object sender, ItemChangesEventArgs<Review> e) {
            {
                HashSet<Guid> removedReviewIds = new HashSet<Guid>();
                foreach (ItemChange<Review> removed in e.GetChanges(ItemChangeType.Removed)) {
                    removedReviewIds.Add(removed.Item.Id);
                }

                // Comments are looked up through the synchronizer's comment list, so only comments
                // still present there lose their positions.
                foreach (Guid commentId in this.GetCommentIdsByReviewIds(removedReviewIds)) {
                    this.commentPositions.Remove(commentId);
                    this.StorageSynchronizerPositions.Remove(commentId);
                }
            }

            {
                HashSet<Guid> reviewIdsWithChangedPositions = new HashSet<Guid>();
                foreach (ItemChange<Review> change in e.GetChanges(ItemChangeType.Changed, ItemChangeType.Added)) {
                    reviewIdsWithChangedPositions.Add(change.Item.Id);
                }

                HashSet<Guid> commentIdsWithChangedPositions = new HashSet<Guid>();
                foreach (Guid commentId in this.GetCommentIdsByReviewIds(reviewIdsWithChangedPositions)) {
                    if (this.commentPositions.ContainsKey(commentId)) {
                        commentIdsWithChangedPositions.Add(commentId);
                    }
                }

                this.ConfirmUnsentChanges(commentIdsWithChangedPositions);
            }
        }

        /// <summary>
        /// Builds a new map holding the local entries whose comment the synchronizer still has. The
        /// lists are shared with commentPositions, not copied.
        /// </summary>
        private CommentPositions SynchronizerPositionsWithActualCommentsPair {
            get {
                CommentPositions actualPositions = new CommentPositions();
                foreach (KeyValuePair<Guid, List<CommentPosition>> change in this.commentPositions) {
                    if (this.Storage.GetStorageSynchronizer().Comments.GetItemById(change.Key) != null) {
                        actualPositions.Add(change.Key, change.Value);
                    }
                }

                return actualPositions;
            }
        }

        /// <summary>
        /// Lazily yields the same entries as the property above without building a map. The result
        /// therefore reflects commentPositions at the time it is enumerated.
        /// </summary>
        private IEnumerable<KeyValuePair<Guid, List<CommentPosition>>> UnconfirmedCommentPositions {
            get {
                foreach (KeyValuePair<Guid, List<CommentPosition>> pair in this.commentPositions) {
                    if (this.Storage.GetStorageSynchronizer().Comments.GetItemById(pair.Key) != null) {
                        yield return pair;
                    }
                }
            }
        }

        /// <summary>
        /// Sends all local positions of the given comments in one call. On success it moves them
        /// into the confirmed map and drops them locally; on failure they stay in the local map.
        /// </summary>
        private OperationResult ConfirmUnsentChanges(HashSet<Guid> commentIds) {
            // Starts as AccessDenied, so the result remains a failure if With never runs the
            // callback.
            OperationResult result = new OperationResult(OperationResultStatus.AccessDenied);

            List<CommentPosition> unconfirmedPositions = new List<CommentPosition>();
            foreach (Guid commentId in commentIds) {
                List<CommentPosition> positions;
                if (this.commentPositions.TryGetValue(commentId, out positions)) {
                    unconfirmedPositions.AddRange(positions);
                }
            }

            if (unconfirmedPositions.Count == 0) {
                return OperationResult.Ok;
            }

            // In local mode nothing is sent and Ok is returned, but the positions remain in the
            // local map.
            if (this.context.IsLocal()) {
                return OperationResult.Ok;
            }

            try {
                this.context.With((service, loginInfo) => {
                    result = this.SendComments(service, loginInfo, unconfirmedPositions.ToArray());
                    return result;
                });
            }
            catch {
                // Any exception from the service call becomes AccessDenied instead of propagating
                // into the change handlers that call this method.
                result = new OperationResult(OperationResultStatus.AccessDenied);
            }

            if (result.IsOk) {
                foreach (Guid commentId in commentIds) {
                    List<CommentPosition> positions;
                    if (this.commentPositions.TryGetValue(commentId, out positions)) {
                        List<CommentPosition> confirmedPositions;
                        if (this.StorageSynchronizerPositions.TryGetValue(commentId, out confirmedPositions)) {
                            // Merges by revision, so a confirmed position is replaced only by one
                            // with the same revision and a greater Modified value.
                            this.UpdateCommentPositionsList(confirmedPositions, positions);
                        }
                        else {
                            this.StorageSynchronizerPositions.Add(commentId, positions);
                        }

                        this.commentPositions.Remove(commentId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Merges newCommentPositions into commentPositions in place, matching on Revision, with
        /// null treated as empty. The target list must hold at most one position per revision,
        /// because Dictionary.Add throws on a duplicate key. New positions with an absent revision
        /// are appended. Since appended ones are not added to the dictionary, two new positions
        /// sharing an unseen revision are both appended.
        /// </summary>
        private void UpdateCommentPositionsList(List<CommentPosition> commentPositions, List<CommentPosition> newCommentPositions) {
            Dictionary<string, int> commentPositionsDict = new Dictionary<string, int>();

            int i;
            for (i = 0; i < commentPositions.Count; ++i) {
                commentPositionsDict.Add(commentPositions[i].Revision ?? string.Empty, i);
            }
            
            int idx;
            bool isModifiedIterationGreater;
            foreach (CommentPosition comment in newCommentPositions) {
                if (!commentPositionsDict.TryGetValue(comment.Revision ?? string.Empty, out idx)) {
                    commentPositions.Add(comment);
                    continue;
                }

                isModifiedIterationGreater = comment.RowInfo.Modified > commentPositions[idx].RowInfo.Modified;
                // A position replaces the stored one only when its Modified is greater. For
                // example, stored 5 and new 7 replace the stored entry, while stored 7 and new 5
                // keep it.
                if (isModifiedIterationGreater) {
                    commentPositions[idx] = comment;
                }
            }
        }

        /// <summary>
        /// Wraps the positions in CommentsData and returns the service's result. The dictionary the
        /// service returns through outPositions is discarded.
        /// </summary>
        private OperationResult SendComments(IReviewAssistantService service, LoginInfo loginInfo, CommentPosition[] positions) {
            CommentsData commentsData = new CommentsData {
                Positions = positions
            };

            Dictionary<Guid, int> outPositions;

            return service.SendComments(loginInfo, commentsData, out outPositions);
        }
    }
}
