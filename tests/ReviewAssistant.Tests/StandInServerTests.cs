/*
 * Checks answers from the server behind the shared ApiTests.StandInServer fixture, seen through
 * the client Storage that its LogIn returns. The tests cover which reviews the board's filter type
 * loads, what state revisions get from the reviews holding them, and whether a user's own name
 * change survives signing in again. Storage, ChangeContexts and ReviewAssistantOptions.Instance
 * are process-wide, so each test signs in first and puts back any option it changes. The Storage
 * collection keeps these classes from running at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// What the stand-in server answers to the board's review filter, the revisions dialog and the
	/// account page, through the client store.
	/// </summary>
	[Collection("Storage")]
	public class StandInServerTests : IClassFixture<ApiTests.StandInServer>
	{
		private readonly ApiTests.StandInServer standIn;

		public StandInServerTests(ApiTests.StandInServer standIn)
		{
			this.standIn = standIn;
		}

		[Fact]
		public void ArchiveAndMyReviewsFiltersLoadTheReviewsTheBoardsRuleTakes()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Project compiler = storage.Projects.Items.First(p => p.Name == "Compiler");
			var closed = new Review { Id = Guid.NewGuid(), Title = "Old lexer", ProjectId = compiler.Id, AuthorId = storage.CurrentUser.Id, Status = ReviewStatus.Closed };
			closed.Assignees.Add(new ReviewAssignee { Id = Guid.NewGuid(), Review = closed, UserId = storage.CurrentUser.Id });
			ChangeContexts.Reviews.AddItem(closed);
			// The closed review is committed through ChangeContexts so that the server holds it
			// before the filter changes.
			Assert.True(ChangeContexts.Reviews.CommitItem(closed).IsOk);

			// The finally restores MyReviews, under which the closed review drops out again and
			// only the two titles checked last are loaded.
			ReviewAssistantOptions.Instance.FilterOptions.FilterType = DataFilterType.MyClosed;
			try
			{
				Assert.Equal(new[] { "Old lexer" }, storage.Reviews.Items.Select(r => r.Title));
			}
			finally
			{
				ReviewAssistantOptions.Instance.FilterOptions.FilterType = DataFilterType.MyReviews;
			}
			Assert.Equal(new[] { "Parser fixes", "Parser tests" }, storage.Reviews.Items.Select(r => r.Title).OrderBy(t => t));
		}

		[Fact]
		public void RevisionsGetTheStateOfTheReviewsThatHoldThem()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Review open = storage.Reviews.Items.First(r => r.Title == "Parser fixes");
			Review accepted = storage.Reviews.Items.First(r => r.Title == "Parser tests");
			VCRevision[] revisions = new[] { "a1b2c3", "0f1e2d", "ffffff" }.Select(id => new VCRevision(id)).ToArray();

			// The result is keyed by revision id; an id that no review holds still gets an entry,
			// with NeedsReview and no related reviews.
			Dictionary<string, RevisionInfo> status = storage.GetRevisionsStatus(open.Repositories.Single().RepositoryId, revisions);

			Assert.Equal(RevisionStatus.Open, status["a1b2c3"].Status);
			Assert.Equal(new[] { open.Id }, status["a1b2c3"].RelatedReviews);
			Assert.Equal(RevisionStatus.Accepted, status["0f1e2d"].Status);
			Assert.Equal(new[] { accepted.Id }, status["0f1e2d"].RelatedReviews);
			Assert.Equal(RevisionStatus.NeedsReview, status["ffffff"].Status);
			Assert.Empty(status["ffffff"].RelatedReviews);
		}

		[Fact]
		public void UserChangesTheirOwnFullNameAndStillSignsIn()
		{
			Storage storage = standIn.LogIn("carol", "carol3");
			User edited = ChangeContexts.Users.EditItem(storage.CurrentUser);
			edited.FullName = "Carol Green";

			Assert.True(ChangeContexts.Users.CommitItem(edited).IsOk);
			// Both CheckLogin and a fresh LogIn with the unchanged password still succeed, and the
			// reloaded CurrentUser carries the new name.
			Assert.True(storage.CheckLogin());
			standIn.LogIn("carol", "carol3");
			Assert.Equal("Carol Green", storage.CurrentUser.FullName);
		}
	}
}
