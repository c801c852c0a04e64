/*
 * Checks three model behaviours. A full ReviewInfo graph must survive DataContractSerializer.
 * Several changes inside BeginUpdate and EndUpdate must notify a listener only once. A
 * repository's editions must be found by EditionNo whatever order they were added in.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Xunit;

namespace ReviewAssistant.Tests
{
	public class ModelsTests
	{
		[Fact]
		public void ReviewInfoSurvivesTheContractSerialization()
		{
			var review = new Review { Id = Guid.NewGuid(), NumericId = 7, Title = "Parser", Status = ReviewStatus.Rejected, AuthorId = Guid.NewGuid(), ModeratorId = Guid.NewGuid(), ProjectId = Guid.NewGuid() };
			var repository = new ReviewRepository { Id = Guid.NewGuid(), Review = review, RepositoryId = Guid.NewGuid(), AllowFileAdd = true };
			var edition = new ReviewEdition { Id = Guid.NewGuid(), EditionNo = 1, ReviewRepository = repository, BaseRevision = "a1", Revisions = new RevisionSet("b2;c3") };
			var reviewer = new Reviewer { Id = Guid.NewGuid(), Review = review, UserId = Guid.NewGuid(), Status = ReviewerStatus.Accepted };
			var watcher = new Watcher { Id = Guid.NewGuid(), Review = review, UserId = Guid.NewGuid() };
			var info = new ReviewInfo { Review = review, Repositories = new[] { repository }, Editions = new[] { edition }, Reviewers = new[] { reviewer }, Watchers = new[] { watcher } };

			// ReviewInfo is the root type, so the review, repository, edition, reviewer and
			// watcher are written into one stream and read back as new objects.
			var serializer = new DataContractSerializer(typeof(ReviewInfo));
			var stream = new MemoryStream();
			serializer.WriteObject(stream, info);
			stream.Position = 0;
			var copy = (ReviewInfo)serializer.ReadObject(stream);

			// Each copy must be MemberwiseEquals to its source. The last assertion checks that a
			// review sharing only the Id does not pass.
			Assert.True(copy.Review.MemberwiseEquals(review));
			Assert.True(copy.Repositories[0].MemberwiseEquals(repository));
			Assert.True(copy.Editions[0].MemberwiseEquals(edition));
			// The RevisionSet built from the text b2;c3 must come back with the same text.
			Assert.Equal("b2;c3", copy.Editions[0].Revisions.ToString());
			Assert.True(copy.Reviewers[0].MemberwiseEquals(reviewer));
			Assert.True(copy.Watchers[0].MemberwiseEquals(watcher));
			Assert.False(copy.Review.MemberwiseEquals(new Review { Id = review.Id }));
		}

		[Fact]
		public void ChangesInsideOneUpdateBlockRaiseChangedOnce()
		{
			var review = new Review();
			var changes = 0;
			// The lambda counts notifications; GC.KeepAlive at the end keeps the listener
			// reachable until the assertion runs.
			var listener = new ModelChangeListener<Review>(review, () => changes++);

			review.BeginUpdate();
			review.Title = "One";
			review.Status = ReviewStatus.Closed;
			// Three changes are made inside the block, one of them on the nested RowInfo, and
			// exactly one notification is expected at EndUpdate.
			review.RowInfo.Version = 2;
			review.EndUpdate();

			Assert.Equal(1, changes);
			GC.KeepAlive(listener);
		}

		[Fact]
		public void EditionsAreOrderedByTheirNumbers()
		{
			var repository = new ReviewRepository();
			// Added as 2, 0, 1. GetEdition(1) must return EditionNo 1 even though position 1 holds
			// 0, so the lookup is by number and not by position.
			repository.Editions.Add(new ReviewEdition { EditionNo = 2 });
			repository.Editions.Add(new ReviewEdition { EditionNo = 0 });
			repository.Editions.Add(new ReviewEdition { EditionNo = 1 });

			Assert.Equal(0, repository.FirstEdition.EditionNo);
			Assert.Equal(2, repository.EndEdition.EditionNo);
			Assert.Equal(1, repository.GetEdition(1).EditionNo);
		}
	}
}
