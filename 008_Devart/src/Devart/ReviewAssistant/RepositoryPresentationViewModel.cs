using System.Windows.Input;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A repository offered to a review: choosing it adds files of the repository to the review, or
    /// its revisions.
    /// </summary>
    public class RepositoryPresentationViewModel : ViewModelBase
    {
        private readonly Repository repository;
        private readonly ReviewViewModel review;
        private readonly bool isFileAddAllowed;
        private ICommand command;

        public RepositoryPresentationViewModel(Repository repository, ReviewViewModel review, bool isFileAddAllowed)
        {
            this.repository = repository;
            this.review = review;
            this.isFileAddAllowed = isFileAddAllowed;
        }

        public string Description
        {
            get { return repository.Description; }
        }

        public ICommand Command
        {
            get { return command ?? (command = new DelegateCommand(() => review.UpdateRepositoryAccess(repository.Id, isFileAddAllowed))); }
        }
    }
}
