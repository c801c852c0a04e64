using System;

namespace Devart.ReviewAssistant.Store {
	/// <summary>
	/// Provides data for the event that is raised when changes in storage contexts occur.
	/// </summary>
	/// <seealso cref="StorageChangeContext"/>
	public class StorageChangeEventArgs : EventArgs {

		#region Fields

		private readonly Object[] categories;
		
		#endregion

		/// <summary>
		/// Creates a new instance of the <see cref="StorageChangeEventArgs"/> class.
		/// </summary>
		/// <param name="categories">The categories .</param>
		public StorageChangeEventArgs(params Object[] categories) {
			// A call with no arguments stores an empty array; an explicit null array is kept as
			// null.
			this.categories = categories;
		}

		/// <summary>
		/// Gets whether the specified category is changed.
		/// </summary>
		/// <param name="category">The category to check.</param>
		/// <returns><c>True</c> if the specified category is changed; otherwise <c>false</c>.</returns>
		public Boolean IsCategoryChanged(Object category) {
			// A null array means no category is reported as changed; matching uses Equals through
			// Array.IndexOf.
			return categories != null && Array.IndexOf(categories, category) >= 0;
		}
	}
}
