/*
 * Backs the options window. Each page view model is created on first access and kept, and the
 * users page also loads its data then. The repository list is built from the store's current
 * project. It is dropped whenever the store, its projects or the current project change, so the
 * next read rebuilds it and bindings reread Project and Repositories. Adding a repository edits
 * the project obtained from the project change context and appends a view model built with the
 * true flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The options tool window: its pages are made when first shown.
    /// </summary>
    public class OptionsViewModel : ViewModelBase
    {
        private AccountViewModel account;
        private ConnectionViewModel connection;
        private DiffToolViewModel diffTool;
        private VersionControlViewModel versionControl;
        private UsersViewModel users;
        private ObservableCollection<RepositoryViewModel> repositories;
        private ICommand addNewEntityCommand;

        public OptionsViewModel()
        {
            // The project pages follow the store: a load, a sign-out, a project sent or another
            // current project.
            Storage.Instance.Updated.AddHandler(this, OnProjectChanged);
            Storage.Instance.Projects.DataChanged += OnProjectChanged;
            Storage.Instance.CurrentProjectChanged += OnProjectChanged;
        }

        public AccountViewModel Account
        {
            get { return account ?? (account = new AccountViewModel(this)); }
        }

        public ConnectionViewModel Connection
        {
            get { return connection ?? (connection = new ConnectionViewModel(this)); }
        }

        public DiffToolViewModel DiffTool
        {
            get { return diffTool ?? (diffTool = new DiffToolViewModel(this)); }
        }

        public VersionControlViewModel VersionControl
        {
            get { return versionControl ?? (versionControl = new VersionControlViewModel(this)); }
        }

        public UsersViewModel Users
        {
            get
            {
                if (users == null)
                {
                    users = new UsersViewModel();
                    // Update runs once, when the page is made; later reads return the same
                    // instance without refreshing it.
                    users.Update();
                }
                return users;
            }
        }

        /// <summary>
        /// The current project, whose users and repositories the options show.
        /// </summary>
        public Project Project
        {
            get { return Storage.Instance.CurrentProject; }
        }

        public IList<RepositoryViewModel> Repositories
        {
            get
            {
                if (repositories == null)
                {
                    // With no current project the list is empty but is still cached until the next
                    // project change.
                    repositories = new ObservableCollection<RepositoryViewModel>(Project == null
                        ? Enumerable.Empty<RepositoryViewModel>()
                        : Project.Repositories.Select(r => new RepositoryViewModel(r)));
                }
                return repositories;
            }
        }

        /// <summary>
        /// Adds a repository to the pending copy of the current project; the repository's Apply
        /// sends the project.
        /// </summary>
        public ICommand AddNewEntityCommand
        {
            // The command is enabled only when there is a current project that the user may
            // modify.
            get { return addNewEntityCommand ?? (addNewEntityCommand = new DelegateCommand(() => Project != null && AccessHelper.CanModifyProject(Project), AddNewEntity)); }
        }

        private void AddNewEntity()
        {
            // The repository goes into the project returned here rather than into the stored one.
            Project project = ChangeContexts.Projects.EditItem(Project);
            var repository = new Repository { Id = GuidHelper.NewGuid(), Project = project };
            project.Repositories.Add(repository);
            // Reading Repositories rebuilds the list first if a project change dropped it.
            Repositories.Add(new RepositoryViewModel(repository, true));
        }

        private void OnProjectChanged(object sender, EventArgs e)
        {
            // Clearing the field defers the rebuild to the next read of Repositories instead of
            // doing it on every store event.
            repositories = null;
            OnPropertyChanged("Project", "Repositories");
        }
    }
}
