using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Devart.ReviewAssistant.TeamFoundation
{
	/// <summary>
	/// Requests a review of shelved pending changes: a new review in the repositories' project with,
	/// per repository, one edition made of the shelveset and its changed files. The board shows the
	/// review for its author to finish and save.
	/// </summary>
	internal class TeamFoundationReviewEditionWizard
	{
		private readonly Dictionary<Repository, VCRevisionChangeSet> changeSets;
		private readonly Shelveset shelveset;

		public TeamFoundationReviewEditionWizard(Dictionary<Repository, VCRevisionChangeSet> changeSets, Shelveset shelveset)
		{
			this.changeSets = changeSets;
			this.shelveset = shelveset;
		}

		/// <summary>
		/// As for adding a review on the board: no update runs, no new review is pending and the
		/// user may add reviews to the project, which is not read-only.
		/// </summary>
		public bool Enabled
		{
			get
			{
				Project project = Project;
				return project != null && !project.IsReadOnly && !Storage.Instance.IsInUpdate &&
					ChangeContexts.Reviews.AddedItemsCount == 0 && AccessHelper.CanAddReview(project.Id);
			}
		}

		private Project Project
		{
			get { return changeSets.Keys.Select(repository => repository.Project).FirstOrDefault(); }
		}

		public void Execute()
		{
			Project project = Project;
			User user = Storage.Instance.CurrentUser;
			var review = new Review { Id = GuidHelper.NewGuid(), Title = shelveset.Name, Status = ReviewStatus.Pending };
			review.Project = project;
			review.Author = user;
			// As on the board, only non-simple workflows get a moderator, the author.
			if (!project.SimpleWorkflow)
				review.Moderator = user;
			review.Assignees.Add(new ReviewAssignee { Id = GuidHelper.NewGuid(), Review = review, User = user });

			// The edition's base is the shelveset's base version.
			string revisionId = VCShelveset.ToRevisionId(shelveset.Name, shelveset.OwnerName);
			foreach (KeyValuePair<Repository, VCRevisionChangeSet> pair in changeSets)
			{
				var reviewRepository = new ReviewRepository { Id = GuidHelper.NewGuid(), Review = review, RowInfo = RowInfo.Now };
				reviewRepository.RepositoryId = pair.Key.Id;
				var edition = new ReviewEdition
				{
					EditionNo = 1,
					Id = GuidHelper.NewGuid(),
					ReviewRepository = reviewRepository,
					Revisions = new RevisionSet(new[] { revisionId }),
					BaseRevision = RevisionHelper.GetParentRevisionId(revisionId),
					RowInfo = RowInfo.Now
				};
				foreach (VCRevisionChange change in pair.Value.Changes)
				{
					edition.FileItems.Add(new FileItem
					{
						Id = GuidHelper.NewGuid(),
						RelativePath = change.RelativeFilePath,
						ReviewEdition = edition,
						Operation = change.ChangeType,
						RowInfo = RowInfo.Now
					});
				}
				reviewRepository.Editions.Add(edition);
				review.Repositories.Add(reviewRepository);
			}

			ChangeContexts.Reviews.AddItem(review);
			EventAggregator.Instance.ToReview(review);
		}
	}
}
