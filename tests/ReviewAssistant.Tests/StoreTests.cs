/*
 * Drives the client Storage and ChangeContexts against the server behind the shared
 * ApiTests.StandInServer fixture. The tests cover sign-in and its error, committing comments and
 * reviews, project roles, the code-coverage report, the project filter, working folders, and
 * saving options to a file. Each test signs in through the fixture's LogIn, which reloads the
 * server's data into the same Storage object, so a second LogIn is how a test sees what the server
 * kept after a commit. Storage and the options Instance are process-wide, so tests that change a
 * filter or a folder put it back before they end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// The client store against the stand-in server, hosted here over stubs/Server/data.xml.
	/// </summary>
	[Collection("Storage")]
	public class StoreTests : IClassFixture<ApiTests.StandInServer>
	{
		private readonly ApiTests.StandInServer standIn;
		/// <summary>
		/// Counts Updated events while OnUpdated is subscribed; only the sign-in test subscribes
		/// and reads it.
		/// </summary>
		private int updates;

		public StoreTests(ApiTests.StandInServer standIn)
		{
			this.standIn = standIn;
		}

		private void OnUpdated(object sender, StorageChangeEventArgs e)
		{
			updates++;
		}

		[Fact]
		public void LogInLoadsTheServersDataAndAWrongPasswordIsAnError()
		{
			// The handler is added before LogIn so that the events raised by the load are counted.
			Storage.Instance.Updated.AddHandler(this, OnUpdated);
			Storage storage = standIn.LogIn("bob", "bob2");

			Assert.Equal("bob", storage.CurrentUser.Name);
			Assert.Equal(new[] { "Compiler", "Website" }, storage.Projects.Items.Select(p => p.Name).OrderBy(n => n));
			Assert.Equal(3, storage.Users.Items.Count());
			// Subset is used rather than Equal because other tests here commit further reviews to
			// the same server.
			Assert.Subset(new HashSet<string>(storage.Reviews.Items.Select(r => r.Title)), new HashSet<string> { "Parser fixes", "Parser tests" });
			Assert.Equal("A null check is missing here.", storage.Comments.Items.First(c => c.NumericId == 1 && c.Review.Title == "Parser fixes").Text);
			Assert.Equal("compiler", storage.Reviews.Items.First(r => r.Title == "Parser fixes").Repositories.Single().Repository.Description);
			Assert.True(updates > 0);

			var errors = new List<StorageError>();
			// A wrong password does not throw here: it reaches the Error event, whose StorageError
			// wraps the cause as an OperationResultException.
			ParamEventHandler<StorageError> onError = (sender, e) => errors.Add(e.Param);
			storage.Error += onError;
			standIn.LogIn("bob", "wrong");
			storage.Error -= onError;

			Assert.Equal(OperationResultStatus.InvalidLogin, ((OperationResultException)errors.Single().Exception).OperationResult.Status);
			Storage.Instance.Updated.RemoveHandler(this, OnUpdated);
		}

		[Fact]
		public void CommittedCommentGetsItsNumberAndARevertedOneIsNotSent()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Review review = storage.Reviews.Items.First(r => r.Title == "Parser fixes");
			var comment = new Comment { Id = Guid.NewGuid(), Text = "Check the bounds.", ReviewId = review.Id, ProjectId = review.ProjectId, AuthorId = storage.CurrentUser.Id };
			var reverted = new Comment { Id = Guid.NewGuid(), Text = "Never sent.", ReviewId = review.Id, ProjectId = review.ProjectId, AuthorId = storage.CurrentUser.Id };

			// Both comments join the pending changes, but only the first is committed;
			// RevertAllItems then drops the other before it is ever sent.
			ChangeContexts.Comments.AddItem(comment);
			ChangeContexts.Comments.AddItem(reverted);
			Assert.True(ChangeContexts.Comments.CommitItem(comment).IsOk);
			ChangeContexts.Comments.RevertAllItems();
			Assert.DoesNotContain(reverted, ChangeContexts.Comments.Items);

			// Signing in again reloads the server's comments: the committed one comes back
			// numbered 3 by the server, and the reverted one is absent.
			standIn.LogIn("bob", "bob2");
			Assert.Equal(3, storage.Comments.GetItemById(comment.Id).NumericId);
			Assert.Null(storage.Comments.GetItemById(reverted.Id));
		}

		[Fact]
		public void AddedReviewComesBackWithItsRepositoryAndReviewer()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Project project = storage.Projects.Items.First(p => p.Name == "Compiler");
			User alice = storage.Users.Items.First(u => u.Name == "alice");
			var review = new Review { Id = Guid.NewGuid(), Title = "Lexer", ProjectId = project.Id, AuthorId = storage.CurrentUser.Id };
			review.Repositories.Add(new ReviewRepository { Id = Guid.NewGuid(), Review = review, RepositoryId = project.Repositories.First().Id });
			review.Reviewers.Add(new Reviewer { Id = Guid.NewGuid(), Review = review, UserId = alice.Id });
			// Each child row points back through Review and names its target by id; all three go
			// to the server in the review's single commit.
			review.Assignees.Add(new ReviewAssignee { Id = Guid.NewGuid(), Review = review, UserId = storage.CurrentUser.Id });

			ChangeContexts.Reviews.AddItem(review);
			Assert.True(ChangeContexts.Reviews.CommitItem(review).IsOk);

			// After the reload the ids are resolved: the repository row's Repository and the
			// reviewer's User are filled in, and the server has numbered the review 3.
			standIn.LogIn("bob", "bob2");
			Review loaded = storage.Reviews.GetItemById(review.Id);
			Assert.Equal(3, loaded.NumericId);
			Assert.Equal("compiler", loaded.Repositories.Single().Repository.Description);
			Assert.Equal("alice", loaded.Reviewers.Single().User.Name);
		}

		[Fact]
		public void ReviewerAndRepositoryRemovedFromASavedReviewAreSentWithoutThem()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Project compiler = storage.Projects.Items.First(p => p.Name == "Compiler");
			var saved = new Review { Id = Guid.NewGuid(), Title = "Scanner", ProjectId = compiler.Id, AuthorId = storage.CurrentUser.Id };
			saved.Repositories.Add(new ReviewRepository { Id = Guid.NewGuid(), Review = saved, RepositoryId = compiler.Repositories.First().Id });
			saved.Reviewers.Add(new Reviewer { Id = Guid.NewGuid(), Review = saved, UserId = storage.CurrentUser.Id });
			saved.Assignees.Add(new ReviewAssignee { Id = Guid.NewGuid(), Review = saved, UserId = storage.CurrentUser.Id });
			// Committing straight through storage.Reviews makes this a saved review before it is
			// edited.
			Assert.True(storage.Reviews.CommitItem(saved).IsOk);

			// As a reviewer row's Remove and a repository's Remove take them out of the review's
			// edited copy, which its Apply commits.
			Review editable = ChangeContexts.Reviews.EditItem(saved);
			editable.Reviewers.Remove(editable.Reviewers.Single());
			editable.Repositories.Remove(editable.Repositories.Single());
			// The commit sends the edited review without the two removed rows; the reload that
			// follows checks that the server dropped them too.
			Assert.True(ChangeContexts.Reviews.CommitItem(editable).IsOk);

			standIn.LogIn("bob", "bob2");
			Review loaded = storage.Reviews.GetItemById(saved.Id);
			Assert.Empty(loaded.Reviewers);
			Assert.Empty(loaded.Repositories);
		}

		[Fact]
		public void ProjectRolesDecideWhatTheUserMayChange()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Guid compiler = storage.Projects.Items.First(p => p.Name == "Compiler").Id;
			Guid website = storage.Projects.Items.First(p => p.Name == "Website").Id;

			// AccessHelper answers for whoever signed in last, so the same project ids give
			// different answers after the second LogIn.
			Assert.True(AccessHelper.CanModifyReview(compiler));
			Assert.False(AccessHelper.CanModifyProject(storage.Projects.GetItemById(compiler)));
			Assert.True(AccessHelper.HasAccess(website));
			Assert.False(AccessHelper.CanModifyReview(website));
			Assert.False(AccessHelper.CanAddComment(website));

			standIn.LogIn("carol", "carol3");
			Assert.True(AccessHelper.CanModifyProject(storage.Projects.GetItemById(website)));
			Assert.False(AccessHelper.HasAccess(compiler));
		}

		[Fact]
		public void CodeCoverageReportGivesEachRevisionTheStatusOfItsReviews()
		{
			Storage storage = standIn.LogIn("alice", "alice1");
			Project compiler = storage.Projects.Items.First(p => p.Name == "Compiler");
			var revisions = new[] { "a1b2c3", "0f1e2d", "ffffff" }.Select(id => new RevisionData { Id = id, DisplayId = id, Author = "bob", Date = new DateTime(2024, 2, 1) }).ToList();
			var parameters = new CodeCoverageReportParameters
			{
				ReportType = ReportType.CodeCoverage,
				ProjectId = compiler.Id,
				StartDate = new DateTime(2024, 1, 1),
				EndDate = new DateTime(2024, 12, 31),
				RepositoriesAndRevisions = new Dictionary<Guid, List<RevisionData>> { { compiler.Repositories.First(r => r.Description == "compiler").Id, revisions } }
			};

			// The revisions go in as plain data under the compiler repository's id, and the report
			// matches each id to the reviews of that repository.
			ReportData report = storage.GetReport(parameters);

			Assert.Equal(ReportColumnType.RevisionStatus, report.Columns[4].ColumnType);
			// Rows are keyed by column 0, the revision id, with columns 4 and 5, the status and
			// the reviews, joined; the id that no review holds reads NeedsReview with no reviews.
			var rows = report.Rows.ToDictionary(r => r.Values[0].DisplayString, r => r.Values[4].DisplayString + ": " + r.Values[5].DisplayString);
			Assert.Equal("Open: Parser fixes", rows["a1b2c3"]);
			Assert.Equal("Accepted: Parser tests", rows["0f1e2d"]);
			Assert.Equal("NeedsReview: no reviews", rows["ffffff"]);
		}

		[Fact]
		public void ChangingTheProjectFilterLoadsThatProjectOnly()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Guid website = storage.Projects.Items.First(p => p.Name == "Website").Id;

			// The filter takes effect on storage without a new LogIn; the finally puts back a
			// filter built with true so that later tests see storage loaded under it again.
			ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter = new ProjectFilter(website);
			try
			{
				Assert.Equal(new[] { "Website" }, storage.Projects.Items.Select(p => p.Name));
				Assert.Equal(website, storage.CurrentProject.Id);
			}
			finally
			{
				ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter = new ProjectFilter(true);
			}
		}

		[Fact]
		public void ChosenWorkingFolderIsStillSetAfterTheProjectsLoadAgain()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Repository repository = storage.Projects.Items.First(p => p.Name == "Compiler").Repositories.First(r => r.Description == "compiler");
			string folder = Path.Combine(Path.GetTempPath(), "compiler-work");

			// The view model stores the folder in the options by repository id, which is why a
			// Repository object from the next load, a different instance, still has it.
			new RepositoryViewModel(repository).WorkingDirectory = folder;
			standIn.LogIn("bob", "bob2");
			Repository loaded = storage.Projects.Items.First(p => p.Name == "Compiler").Repositories.First(r => r.Description == "compiler");
			// The folder is cleared from the global options before the asserts, so a failing
			// assert cannot leave it set for later tests.
			ReviewAssistantOptions.Instance.RepositoryOptions.SetWorkingDirectory(repository.Id, null);

			Assert.NotSame(repository, loaded);
			Assert.Equal(folder, loaded.WorkingDirectory);
		}

		[Fact]
		public void OptionsSavedToAFileAreLoadedBack()
		{
			// A new options object, not the shared Instance, is filled and saved, so this test
			// changes no global state.
			var options = new ReviewAssistantOptions();
			Guid project = Guid.NewGuid();
			Guid review = Guid.NewGuid();
			Guid repository = Guid.NewGuid();
			options.ConnectionOptions.ServerUrl = "http://127.0.0.1:85/review_assistant/";
			options.FilterOptions.ProjectFilter = new ProjectFilter(project);
			options.UnreadOptions.BeginSynchronization();
			options.UnreadOptions.Reviews.SetValue(review, new ItemReadState<DateTime> { Stamp = new DateTime(2024, 5, 1), ReadState = ReadState.IsRead });
			options.UnreadOptions.EndSynchronization();
			options.RevisionFilterOptions.GetAuthors(RepositoryType.Git).Add("bob");
			options.RepositoryOptions.SetWorkingDirectory(repository, "/src/compiler");
			// GetTempFileName creates the file that Save writes and Load reads; it is deleted
			// right after loading.
			string file = Path.GetTempFileName();

			options.Save(file);
			var loaded = new ReviewAssistantOptions();
			loaded.Load(file);
			File.Delete(file);

			Assert.Equal("http://127.0.0.1:85/review_assistant/", loaded.ConnectionOptions.ServerUrl);
			Assert.Equal(project, loaded.FilterOptions.ProjectFilter.ProjectId);
			ItemReadState<DateTime> state;
			Assert.True(loaded.UnreadOptions.Reviews.TryGetValue(review, out state));
			Assert.Equal(ReadState.IsRead, state.ReadState);
			Assert.Equal(new[] { "bob" }, loaded.RevisionFilterOptions.GetAuthors(RepositoryType.Git));
			Assert.Equal("/src/compiler", loaded.RepositoryOptions.GetWorkingDirectory(repository));
		}
	}
}
