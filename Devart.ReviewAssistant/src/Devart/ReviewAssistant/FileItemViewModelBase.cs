/*
 * Holds what folder and file rows of a review repository's file list share: the owning repository
 * view model and the row's directory in absolute and relative form, all fixed at construction.
 * Each subclass decides visibility.
 */
namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A row of the file list of a review repository: a folder or a file in it.
    /// </summary>
    public abstract class FileItemViewModelBase : ViewModelBase
    {
        private readonly ReviewRepositoryViewModel reviewRepositoryViewModel;
        /// <summary>
        /// Folder rows find their files by comparing this value, so rows of one folder must build
        /// it the same way.
        /// </summary>
        private readonly string fullDirectory;
        private readonly string relativeDirectory;

        protected FileItemViewModelBase(ReviewRepositoryViewModel reviewRepositoryViewModel, string fullDirectory, string relativeDirectory)
        {
            this.reviewRepositoryViewModel = reviewRepositoryViewModel;
            this.fullDirectory = fullDirectory;
            this.relativeDirectory = relativeDirectory;
        }

        public ReviewRepositoryViewModel ReviewRepositoryViewModel
        {
            get { return reviewRepositoryViewModel; }
        }

        public string FullDirectory
        {
            get { return fullDirectory; }
        }

        public string RelativeDirectory
        {
            get { return relativeDirectory; }
        }

        /// <summary>
        /// Abstract because a file row looks up its own state while a folder row combines its
        /// files' states.
        /// </summary>
        public abstract bool IsVisible { get; set; }
    }
}
