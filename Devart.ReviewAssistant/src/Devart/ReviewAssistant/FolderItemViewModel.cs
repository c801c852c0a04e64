using System.Collections.Generic;
using System.Linq;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The folder row above the files of one folder; it is shown while one of its files is.
    /// </summary>
    public class FolderItemViewModel : FileItemViewModelBase
    {
        public FolderItemViewModel(ReviewRepositoryViewModel reviewRepositoryViewModel, string fullDirectory, string relativeDirectory)
            : base(reviewRepositoryViewModel, fullDirectory, relativeDirectory)
        {
        }

        public override bool IsVisible
        {
            get { return GetFiles().Any(file => file.IsVisible); }
            set
            {
                foreach (FileItemViewModel file in GetFiles())
                    file.IsVisible = value;
            }
        }

        private IEnumerable<FileItemViewModel> GetFiles()
        {
            return ReviewRepositoryViewModel.FileItemViewModels.OfType<FileItemViewModel>().Where(file => file.FullDirectory == FullDirectory);
        }
    }
}
