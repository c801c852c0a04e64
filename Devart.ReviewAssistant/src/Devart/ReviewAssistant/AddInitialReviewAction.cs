/*
 * Review-creation action that records the id of each review it builds in a static property shared
 * by all instances, leaving creation itself to the base.
 */
using System.Windows;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.View;
using System;

namespace Devart.ReviewAssistant
{
	public class AddInitialReviewAction : AddReviewAction
	{
		/// <summary>
		/// Static, so the last id written by any instance is seen by every reader until it is
		/// overwritten. It stays null until a review is created.
		/// </summary>
		private static Guid? _newInitialReviewId;

		public AddInitialReviewAction(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		public static Guid? NewInitialReviewId
		{
			get { return AddInitialReviewAction._newInitialReviewId; }
			set { AddInitialReviewAction._newInitialReviewId = value; }
		}

		protected override Review CreateReviewInstance()
		{
			Review review = base.CreateReviewInstance();
			// A null review leaves the earlier id in place.
			if (review != null)
				NewInitialReviewId = review.Id;
			return review;
		}
	}
}
