/*
 * Exercises the board's actions, the review list's ordering, review change batches, the toolbar's
 * filters and reply applying, against the client Storage reached through the shared StandInServer
 * fixture. The Storage collection keeps these classes from running in parallel, since they share
 * static state: ChangeContexts, ReviewAssistantOptions.Instance and the registered services. The
 * tests that change that state put it back in a finally block. The reviewBatches list and the
 * applied flag are filled by handlers that the tests attach to ChangeContexts.Reviews.Changed and
 * ReplyViewModel.Applied.
 */
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// The board's view models and actions (Devart.ReviewAssistant) over the client store and the stand-in server.
	/// Under Mono there is no PresentationCore, so no path here makes a DelegateCommand: the review
	/// and comment view models make theirs when they are built.
	/// </summary>
	[Collection("Storage")]
	public class BoardTests : IClassFixture<ApiTests.StandInServer>
	{
		private readonly ApiTests.StandInServer standIn;
		/// <summary>
		/// Set by OnApplied; it starts false in each test because xUnit builds a new instance of
		/// the class for every test.
		/// </summary>
		private bool applied;
		/// <summary>
		/// Each Changed event adds its whole change list as one entry, so the number of entries is
		/// the number of events raised.
		/// </summary>
		private readonly List<IList<ItemChange<Review>>> reviewBatches = new List<IList<ItemChange<Review>>>();

		public BoardTests(ApiTests.StandInServer standIn)
		{
			this.standIn = standIn;
		}

		/// <summary>
		/// Exposes the protected _serviceProvider, so the test can compare it with the container it
		/// registered.
		/// </summary>
		public class ProbeAction : AddReviewAction
		{
			public ProbeAction(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
			}

			public IServiceProvider ServiceProvider
			{
				get { return _serviceProvider; }
			}
		}

		/// <summary>
		/// Its only constructor takes a BoardViewModel, and ActionsManager.Get is expected to fail
		/// on it with UnableToCreateAction.
		/// </summary>
		public class UnresolvableAction : ShowBoardAction
		{
			public UnresolvableAction(BoardViewModel board)
			{
			}
		}

		[Fact]
		public void ActionsManagerBuildsAnActionFromTheRegisteredServicesOnce()
		{
			var services = new ServiceContainer();
			// Registered as IServiceProvider, so ActionsManager can hand it to ProbeAction's
			// constructor; the same container is expected back.
			GlobalServiceProvider.AddService<IServiceProvider>(services);

			ProbeAction action = ActionsManager.Get<ProbeAction>();

			Assert.Same(services, action.ServiceProvider);
			// A second Get must return the first instance, not build a new one.
			Assert.Same(action, ActionsManager.Get<ProbeAction>());
			var error = Assert.Throws<InvalidOperationException>(() => ActionsManager.Get<UnresolvableAction>());
			Assert.Equal(Devart.ReviewAssistant.Resources.Strings.UnableToCreateAction, error.Message);
		}

		[Fact]
		public void ReviewListPutsUnsavedReviewsFirstThenTheLatestAndTellsTheUsersPart()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			// The filter is widened for this test and set back to MyReviews in the finally block,
			// because the options object is shared.
			ReviewAssistantOptions.Instance.FilterOptions.FilterType = DataFilterType.AllReviews;
			Project compiler = storage.Projects.Items.First(p => p.Name == "Compiler");
			var draft = new Review { Id = Guid.NewGuid(), Title = "Draft", ProjectId = compiler.Id, AuthorId = storage.CurrentUser.Id };
			// Only added to the change context, never committed, so the review stays unsaved.
			ChangeContexts.Reviews.AddItem(draft);
			try
			{
				List<Review> reviews = ChangeContexts.Reviews.Items.ToList();
				// With the expected titles, the comparer puts the unsaved draft first and then the
				// saved reviews.
				reviews.Sort(new ReviewComparer());

				Assert.Equal(new[] { "Draft", "New start page", "Parser tests", "Parser fixes" }, reviews.Select(r => r.Title));
				// For the logged-in user, the three saved reviews map to three different filters:
				// authored, completed and to review.
				Assert.Equal(DataFilterType.AuthoredByMe, FilterTypeOf(reviews[3]));
				Assert.Equal(DataFilterType.MyCompleted, FilterTypeOf(reviews[2]));
				Assert.Equal(DataFilterType.MyReviews, FilterTypeOf(reviews[1]));
			}
			finally
			{
				// Drops the uncommitted draft from the change context.
				ChangeContexts.Reviews.RevertAllItems();
				ReviewAssistantOptions.Instance.FilterOptions.FilterType = DataFilterType.MyReviews;
			}
		}

		/// <summary>
		/// Works out which filter a review falls under for the current user, from that user's roles
		/// on it and reviewer status, with MyReviews passed as the last argument.
		/// </summary>
		private static DataFilterType FilterTypeOf(Review review)
		{
			IList<ReviewRole> roles;
			ReviewerStatus? reviewerStatus;
			AccessHelper.GetReviewRoles(review, out roles, out reviewerStatus);
			return ReviewFilters.GetReviewFilterType(review.Status, roles, reviewerStatus, false, DataFilterType.MyReviews);
		}

		private void OnReviewsChanged(object sender, ItemChangesEventArgs<Review> e)
		{
			reviewBatches.Add(e.Changes);
		}

		[Fact]
		public void CommittedReviewReplacesItsDraftWithOneAdditionAndALoadRaisesNone()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Project compiler = storage.Projects.Items.First(p => p.Name == "Compiler");
			var review = new Review { Id = Guid.NewGuid(), Title = "Tokens", ProjectId = compiler.Id, AuthorId = storage.CurrentUser.Id };
			ChangeContexts.Reviews.AddItem(review);
			// Attached after AddItem, so the recorded batches cover the commit only.
			ChangeContexts.Reviews.Changed.AddHandler(this, OnReviewsChanged);
			try
			{
				// One Changed event is expected, in which this review has an Added and then a
				// Removed entry. The same object is left in Items, no longer marked as new.
				Assert.True(ChangeContexts.Reviews.CommitItem(review).IsOk);

				IList<ItemChange<Review>> batch = Assert.Single(reviewBatches);
				Assert.Equal(new[] { ItemChangeType.Added, ItemChangeType.Removed }, batch.Where(c => c.Item == review).Select(c => c.ChangeType).ToArray());
				Assert.Same(review, Assert.Single(ChangeContexts.Reviews.Items, r => r.Id == review.Id));
				Assert.False(ChangeContexts.Reviews.IsItemNew(review));

				// A load reaches the lists through Storage.Updated; the other listeners see its
				// reviews changed.
				reviewBatches.Clear();
				standIn.LogIn("bob", "bob2");
				List<ItemChange<Review>> loaded = reviewBatches.SelectMany(b => b).ToList();
				Assert.Contains(loaded, c => c.Item.Id == review.Id);
				// A login is expected to report only Changed entries, never an Added or a Removed.
				Assert.All(loaded, c => Assert.Equal(ItemChangeType.Changed, c.ChangeType));
			}
			finally
			{
				// Detached before cleanup, so that the RemoveItem below and later tests are not
				// recorded into this instance's list.
				ChangeContexts.Reviews.Changed.RemoveHandler(this, OnReviewsChanged);
				// Deleted, so that the other tests list the server's reviews only.
				ChangeContexts.Reviews.RemoveItem(review);
			}
		}

		[Fact]
		public void FilterChosenOnTheToolbarReachesTheFilterOptions()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Guid website = storage.Projects.Items.First(p => p.Name == "Website").Id;
			FilterOptions options = ReviewAssistantOptions.Instance.FilterOptions;
			// Under Mono the clipboard watcher's message-only window can't be made, so the toolbar's
			// view model is taken without its constructor, which subscribes it to the clipboard, the
			// options and the store only.
			var toolbar = (ToolbarViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ToolbarViewModel));
			try
			{
				// The project filters begin with the all-projects entry, followed by the name of
				// each project.
				Assert.Equal(new[] { Devart.ReviewAssistant.Resources.Strings.AllProjects, "Compiler", "Website" }, toolbar.ProjectFilters.Select(f => f.Key));
				// Setting the toolbar's properties is expected to write through to the shared
				// FilterOptions and to narrow the store's project list to the chosen project.
				toolbar.ProjectId = website;
				toolbar.FilterType = DataFilterType.AllReviews;

				Assert.Equal(website, options.ProjectFilter.ProjectId);
				Assert.Equal(DataFilterType.AllReviews, options.FilterType);
				Assert.Equal(new[] { "Website" }, storage.Projects.Items.Select(p => p.Name));
				Assert.DoesNotContain(DataFilterType.AuthoredByMe, toolbar.FilterTypes);
			}
			finally
			{
				// Reset through the toolbar, so the shared options return to the values the other
				// tests assume.
				toolbar.ProjectId = Guid.Empty;
				toolbar.FilterType = DataFilterType.MyReviews;
			}
		}

		private void OnApplied(object sender, Devart.Common.ParamEventArgs<Reply> e)
		{
			applied = true;
		}

		[Fact]
		public void AppliedReplyLeavesTheChangeContextForTheServer()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Comment comment = storage.Comments.Items.First(c => c.Text == "A null check is missing here.");
			// As CommentViewModel.CreateReply makes it, and as its CommitReplies applies it.
			var reply = new Reply { Id = Guid.NewGuid(), Comment = comment, Author = storage.CurrentUser, Context = comment.Context, Text = "Added the check." };
			ChangeContexts.Replies.AddItem(reply);
			// The reply is still only in the change context, which is why the view model reports
			// IsNew.
			var viewModel = new ReplyViewModel(reply);
			viewModel.Applied.AddHandler(this, OnApplied);

			Assert.True(viewModel.IsNew);
			// Apply is expected to succeed and to raise Applied.
			Assert.True(viewModel.Apply(false));

			Assert.True(applied);
			// Once applied, the reply must have left the context's added items. A new login then
			// has to find it on the server under its comment.
			Assert.DoesNotContain(reply, ChangeContexts.Replies.AddedItems);
			standIn.LogIn("bob", "bob2");
			Assert.Contains("Added the check.", storage.Replies.GetReplies(comment.Id).Select(r => r.Text));
		}
	}
}
