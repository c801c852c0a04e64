/*
 * Creates a new pending review after the user picks a writable project. Execution checks the board
 * for unsaved review changes, then either asks for a project or explains the licence limit. It
 * then builds the review, adds it to the review change context and navigates to it. Operation and
 * version-control exceptions are shown as messages and yield false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
	public class AddReviewAction : ActionBase
	{
		protected readonly IServiceProvider _serviceProvider;

		public AddReviewAction(IServiceProvider serviceProvider)
		{
			this._serviceProvider = serviceProvider;
		}

		protected virtual Review CreateReviewInstance()
		{
			User user = Storage.Instance.CurrentUser;
			Project project = Storage.Instance.CurrentProject;

			if (project == null)
				return null;

			Review review = new Review();
			review.Id = GuidHelper.NewGuid();
			review.Project = project;
			review.Author = user;
			review.Status = ReviewStatus.Pending;
			// With the simple workflow no moderator is set; otherwise the author moderates.
			if (!project.SimpleWorkflow)
				review.Moderator = user;

			// The author is also added as an assignee of the new review.
			ReviewAssignee reviewAssignee = new ReviewAssignee();
			reviewAssignee.Id = GuidHelper.NewGuid();
			reviewAssignee.Review = review;
			reviewAssignee.User = user;
			review.Assignees.Add(reviewAssignee);
			return review;
		}

		protected override bool GetEnabledInternal()
		{
			// Disabled during a store update or while an unsaved new review exists, so at most one
			// new review is pending at a time.
			if (Storage.Instance.IsInUpdate || ChangeContexts.Reviews.AddedItemsCount != 0)
				return false;

			return AccessHelper.AnyActiveProject(item => AccessHelper.CanAddReview(item.Id));
		}

		protected virtual IList<Project> GetWritableProjects()
		{
			return AccessHelper.AllActiveProjects(item => !item.IsReadOnly && AccessHelper.CanAddReview(item.Id));
		}

		/// <summary>
		/// Sealed; subclasses change behaviour only through CreateReviewInstance and
		/// GetWritableProjects.
		/// </summary>
		protected sealed override bool PerformActionInternal(params object[] args)
		{
			try
			{
				BoardViewModel viewModel = GlobalServiceProvider.GetService<BoardViewModel>();
				// A false result from CheckChanges aborts before any project is chosen.
				if (viewModel != null && viewModel.ReviewsViewModel != null && !viewModel.ReviewsViewModel.CheckChanges())
					return false;

				Project project = null;
				IList<Project> writableProjects = this.GetWritableProjects();
				if (writableProjects.Count > 0)
				{
					project = ProjectSelector.SelectCurrentProject(writableProjects, Strings.SelectProject);
				}
				else
				{
					// Reached when no active project is both writable and open to new reviews. If
					// one still allows adding reviews, the licence message names the first
					// non-read-only project; when there is none, the name is empty.
					if (!AccessHelper.AnyActiveProject(item => AccessHelper.CanAddReview(item.Id)))
						return false;

					string projectName = string.Empty;
					foreach (Project p in Storage.Instance.Projects.Items)
					{
						if (!p.IsReadOnly)
						{
							projectName = p.Name;
							break;
						}
					}

					MessageWindow.Show(
						string.Format(CultureInfo.CurrentCulture, Strings.CurrentLicenseAllowsOneProject, projectName),
						MessageIconType.Info, MessageBoxButton.OK);

					return false;
				}

				if (project == null)
					return false;

				// CreateReviewInstance reads the store's current project, not the local selection,
				// and returns null when that is unset.
				Review review = this.CreateReviewInstance();
				if (review == null)
					return false;

				ChangeContexts.Reviews.AddItem(review);
				EventAggregator.Instance.ToReview(review);
				return true;
			}
			catch (InvalidOperationException ex)
			{
				MessageWindow.Show(ex.Message, MessageIconType.Error, MessageBoxButton.OK);
			}
			catch (VCException ex)
			{
				MessageWindow.Show(ex.Message, MessageIconType.ConnectionError, MessageBoxButton.OK);
			}
			return false;
		}
	}
}
