using System;

using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store {

	/// <summary>
	/// Provides properties and methods to work with changes in storage.
	/// </summary>
	public class StorageChangeContext : IStorageContext {

		#region Fields

		/// <summary>
		/// Each field wraps the matching collection of the context passed to the constructor and
		/// holds its pending changes until commit or revert.
		/// </summary>
		private ItemsChangeContext<Comment> comments;
		private ItemsChangeContext<User>    users;
		private ProjectsChangeContext       projects;
		private RepliesChangeContext        replies;
		private ItemsChangeContext<Review>  reviews;

		#endregion

		/// <summary>
		/// Creates a new instance of the <see cref="StorageChangeContext"/> class.
		/// </summary>
		public StorageChangeContext(IStorageContext context) {
			if (context == null) {
				throw new ArgumentNullException("context");
			}
			// Every change context gets this instance as its owner, so all five share one unit of
			// work.
			this.Comments = new ItemsChangeContext<Comment>(this, context.Comments);
			this.Users    = new ItemsChangeContext<User>   (this, context.Users);
			this.Projects = new ProjectsChangeContext      (this, context.Projects);
			this.Replies  = new RepliesChangeContext       (this, context.Replies);
			this.Reviews  = new ItemsChangeContext<Review> (this, context.Reviews);
		}

		#region Public Properties

		/// <summary>
		/// Gets items change context for <see cref="Comment"/>s.
		/// </summary>
		public ItemsChangeContext<Comment> Comments { get { return comments; } private set { comments = value; } }

		/// <summary>
		/// Gets items change context for <see cref="User"/>s.
		/// </summary>
		public ItemsChangeContext<User> Users { get { return users; } private set { users = value; } }

		/// <summary>
		/// Gets items change context for <see cref="Project"/>s.
		/// </summary>
		public ProjectsChangeContext Projects { get { return projects; } private set { projects = value; } }

		/// <summary>
		/// Gets items change context for <see cref="Reply"/>s.
		/// </summary>
		public RepliesChangeContext Replies { get { return replies; } private set { replies = value; } }

		/// <summary>
		/// Gets items change context for <see cref="Review"/>s.
		/// </summary>
		public ItemsChangeContext<Review> Reviews { get { return reviews; } private set { reviews = value; } }

		#endregion

		/// <summary>
		/// Commits all items.
		/// </summary>
		/// <returns>An instance of the <see cref="OperationResult"/> that represents the error state occured during commit operation.</returns>
		public OperationResult CommitAllItems() {
			// Commit order is users, projects, reviews, comments, replies; the first error stops
			// the sequence and is returned, leaving later collections uncommitted.
			OperationResult result = Users.CommitAllItems();
			if (result.IsError) {
				return result;
			}
			result = Projects.CommitAllItems();
			if (result.IsError) {
				return result;
			}
			result = Reviews.CommitAllItems();
			if (result.IsError) {
				return result;
			}
			result = Comments.CommitAllItems();
			if (result.IsError) {
				return result;
			}
			result = Replies.CommitAllItems();
			return result;
		}
		
		/// <summary>
		/// Cancels changes for all items.
		/// </summary>
		public void RevertAllItems() {
			// Revert ignores commit order and returns nothing, so every collection is reverted
			// even if an earlier one had nothing pending.
			Comments.RevertAllItems();
			Users.RevertAllItems();
			Projects.RevertAllItems();
			Replies.RevertAllItems();
			Reviews.RevertAllItems();
		}

		#region IStorageContext Members

		IItemsContext<Comment> IStorageContext.Comments {
			get {
				return this.Comments;
			}
		}

		IItemsContext<User> IStorageContext.Users {
			get {
				return this.Users;
			}
		}

		IItemsContext<Project> IStorageContext.Projects {
			get {
				return this.Projects;
			}
		}

		IItemsContext<Reply> IStorageContext.Replies {
			get {
				return this.Replies;
			}
		}

		IItemsContext<Review> IStorageContext.Reviews {
			get {
				return this.Reviews;
			}
		}

		/// <summary>
		/// Repositories are served by the same projects change context, so repository changes are
		/// committed and reverted along with projects.
		/// </summary>
		IItemsContext<Repository> IStorageContext.Repositories {
			get {
				return this.Projects;
			}
		}

		#endregion
	}
}
