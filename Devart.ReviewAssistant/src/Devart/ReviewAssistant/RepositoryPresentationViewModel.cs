using System.Windows.Input;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A repository of the project offered for the review: choosing it adds files or revisions of
    /// the repository to the review.
    /// </summary>
    public class RepositoryPresentationViewModel : ModelPresentationViewModel<Repository>
    {
        private readonly ReviewViewModel review;
        private readonly bool isFileAddAllowed;
        private ICommand command;

        public RepositoryPresentationViewModel(Repository repository, ReviewViewModel review, bool isFileAddAllowed)
            : base(repository)
        {
            this.review = review;
            this.isFileAddAllowed = isFileAddAllowed;
        }

        public override string Description
        {
            get { return Item.Description; }
        }

        public ICommand Command
        {
            get { return command ?? (command = new DelegateCommand(() => review.UpdateRepositoryAccess(Item.Id, isFileAddAllowed))); }
        }
    }
}
