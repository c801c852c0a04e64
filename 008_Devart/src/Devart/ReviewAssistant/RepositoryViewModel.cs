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

        public RepositoryViewModel(Repository repository)
        {
            this.repository = repository;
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
                ReviewAssistantOptions.Instance.VersionControlOptions.SetWorkingDirectory(repository.Id, value);
                repository.WorkingDirectory = value;
                OnPropertyChanged("WorkingDirectory");
            }
        }
    }
}
