using System;
using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The reviews the user has authored, as the check-in policy looks them up: project, number
    /// and repositories of each.
    /// </summary>
    public static class ReviewCache
    {
        private static readonly List<ReviewCacheItem> items = new List<ReviewCacheItem>();

        /// <summary>
        /// Takes the review's current project, number and repositories, replacing what was kept
        /// for it.
        /// </summary>
        public static void Update(Review review)
        {
            items.RemoveAll(item => item.ReviewId == review.Id);
            items.Add(new ReviewCacheItem
            {
                ReviewId = review.Id,
                ProjectId = review.ProjectId,
                ReviewNumericId = review.NumericId,
                RepositoryIds = review.Repositories.Select(repository => repository.RepositoryId).ToArray()
            });
        }
    }

    /// <summary>
    /// One review kept by <see cref="ReviewCache"/>.
    /// </summary>
    public class ReviewCacheItem
    {
        public Guid ReviewId { get; set; }

        public Guid ProjectId { get; set; }

        public int ReviewNumericId { get; set; }

        public Guid[] RepositoryIds { get; set; }
    }
}
