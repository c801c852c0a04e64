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
                    users.Update();
                }
                return users;
            }
        }
    }
}
