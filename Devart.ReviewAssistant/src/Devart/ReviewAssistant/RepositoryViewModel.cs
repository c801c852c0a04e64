using System.Windows.Input;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A repository of the current project as the options show it, with its working folder on
    /// this computer.
    /// </summary>
    public class RepositoryViewModel : ViewModelBase
    {
        private readonly Repository repository;
        private ICommand applyCommand;

        public RepositoryViewModel(Repository repository)
            : this(repository, false)
        {
        }

        public RepositoryViewModel(Repository repository, bool isNew)
        {
            this.repository = repository;
            IsNew = isNew;
        }

        /// <summary>
        /// True for a repository added on the page and not sent yet: its description, type and
        /// address are edited until Apply.
        /// </summary>
        public bool IsNew { get; private set; }

        /// <summary>
        /// Sends the pending project that holds the new repository.
        /// </summary>
        public ICommand ApplyCommand
        {
            get { return applyCommand ?? (applyCommand = new DelegateCommand(() => IsNew, Apply)); }
        }

        public Repository Repository
        {
            get { return repository; }
        }

        public string WorkingDirectory
        {
            get { return repository.WorkingDirectory; }
            set
            {
                // Kept in the options, so the store gives it to the repository again at each load.
                ReviewAssistantOptions.Instance.RepositoryOptions.SetWorkingDirectory(repository.Id, value);
                repository.WorkingDirectory = value;
                OnPropertyChanged("WorkingDirectory");
            }
        }

        private void Apply()
        {
            OperationResult result = ChangeContexts.Projects.CommitItem(repository.Project);
            if (result.IsError)
                ErrorHelper.ShowConnectionError(result);
        }
    }
}
