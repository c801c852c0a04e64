/*
 * Checks three things against the server reached through the fixture. A comment link from
 * ReviewUriHandler must parse back to its project and numbers and resolve to the same comment.
 * TextHelper must drop emphasis markers. A comment committed without a review must keep its
 * assignee and take a link with review 0.
 */
using System;
using System.Linq;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// A comment's link and a comment outside a review, through the client store against the
	/// stand-in server, hosted here over stubs/Server/data.xml.
	/// </summary>
	[Collection("Storage")]
	public class CommentTests : IClassFixture<ApiTests.StandInServer>
	{
		private readonly ApiTests.StandInServer standIn;

		public CommentTests(ApiTests.StandInServer standIn)
		{
			this.standIn = standIn;
			// Registered before any test builds a Uri of the review scheme, so the extension
			// methods can read it.
			ReviewUriParser.Register();
		}

		[Fact]
		public void CommentLinkIsOpenedByTheLinkHandler()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Comment comment = storage.Comments.Items.First(c => c.Text == "Rename this method.");

			// As CommentViewModel.CopyLinkCommand writes it.
			var uri = new Uri(ReviewUriHandler.GetReviewUri(comment.Review.NumericId, comment.Project.Name, comment.NumericId));
			// GetReviewStatus turns the project name and the two numbers from the link back into
			// server ids.
			ReviewStatusData status = storage.GetReviewStatus(uri.Project(), uri.ReviewId(), uri.CommentId());

			Assert.Equal(CommandNames.Comment, uri.CommandName().ToUpperInvariant());
			// The seeded comment is expected to be comment 2 of review 1.
			Assert.Equal(new[] { 1, 2 }, new[] { uri.ReviewId(), uri.CommentId() });
			Assert.Equal(comment.Id, status.CommentId);
		}

		[Fact]
		public void BoldAndItalicMarkersAreLeftOutOfACommentsText()
		{
			// As CommentViewModel.Title shows a comment.
			Assert.Equal("Fix this and that now.", TextHelper.GetPlainText("Fix *this* and /that/ now.", true));
		}

		[Fact]
		public void CommentOutsideAReviewIsKeptWithItsAssignee()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Project compiler = storage.Projects.Items.First(p => p.Name == "Compiler");
			User alice = storage.Users.Items.First(u => u.Name == "alice");
			var comment = new Comment { Id = Guid.NewGuid(), Text = "Split this file.", ProjectId = compiler.Id, AuthorId = storage.CurrentUser.Id, AssigneeId = alice.Id };

			// The comment has no ReviewId, only a project, author and assignee.
			ChangeContexts.Comments.AddItem(comment);
			Assert.True(ChangeContexts.Comments.CommitItem(comment).IsOk);

			// A new login reloads the data, so the checks below read what the server stored.
			standIn.LogIn("bob", "bob2");
			Comment loaded = storage.Comments.GetItemById(comment.Id);
			// The test expects this comment to be numbered 1.
			Assert.Equal(1, loaded.NumericId);
			Assert.Equal("alice", loaded.Assignee.Name);
			// Its link has review 0, as CommentViewModel.CopyLinkCommand writes it.
			var uri = new Uri(ReviewUriHandler.GetReviewUri(0, compiler.Name, loaded.NumericId));
			Assert.Equal(comment.Id, storage.GetReviewStatus(uri.Project(), uri.ReviewId(), uri.CommentId()).CommentId);
		}
	}
}
