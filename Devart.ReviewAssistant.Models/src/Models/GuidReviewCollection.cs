/*
 * Finds the review owning a given repository id, remembering the last successful match so a
 * repeated lookup skips the scan over all reviews and their Repositories.
 */
using System;

namespace Devart.ReviewAssistant.Models
{
	public class GuidReviewCollection : GuidItemCollection<Review>
	{
		#region Fields

		private Guid reviewRepositoryId = Guid.Empty;
		private Guid reviewId = Guid.Empty;

		#endregion

		#region Constructor

		public GuidReviewCollection()
		{
		}

		#endregion

		#region Methods

		public Review GetReviewByReviewRepository(Guid reviewRepositoryId)
		{
			if(this.reviewRepositoryId == reviewRepositoryId)
				return GetItemById(reviewId);
			foreach(var review in this)
			{
				foreach(var repository in review.Repositories)
				{
					if(repository.Id == reviewRepositoryId)
					{
						this.reviewRepositoryId = reviewRepositoryId;
						// Caches the repository's ReviewId and resolves it through the Id index.
						this.reviewId = repository.ReviewId;
						return GetItemById(reviewId);
					}
				}
			}
			// A miss clears the cache, so the next lookup scans again.
			this.reviewRepositoryId = Guid.Empty;
			this.reviewId = Guid.Empty;
			return null;
		}

		#endregion
	}
}
