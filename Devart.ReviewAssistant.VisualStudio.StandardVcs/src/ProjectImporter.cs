using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Server;

namespace Devart.ReviewAssistant.TeamFoundation {
    /// <summary>
    /// Imports the projects of an outside system as Review Assistant projects (TfsProjectImporter).
    /// </summary>
    public abstract class ProjectImporter {
        public abstract bool ImportProjects();

        /// <summary>
        /// Makes the members of each selected team project that was imported before members of its
        /// project. Users are looked up as TfsProjectImporter does: the ones made earlier in this
        /// call, then the users' map, then the login; missing ones are made from the identities.
        /// </summary>
        protected static void BindCollections(ProjectInfo[] projects, User[] users, TfsTeamProjectCollection collection) {
            IIdentityManagementService managementService = (IIdentityManagementService)collection.GetService(typeof(IIdentityManagementService));
            List<User> orphanedUsers = new List<User>();
            foreach(ProjectInfo info in projects) {
                Project project = Storage.Instance.Projects.Items.FirstOrDefault(p => p.ExternalServerUrl != null && p.ExternalProjectId == info.Uri);
                if(project == null)
                    continue;
                IEnumerable<TeamFoundationIdentity> identities = TfsIntegrationHelper.GetProjectUsers(managementService, info, new List<string>());
                TfsProjectImporter.BindUsers(project, TfsProjectImporter.UsersFromEnumerable(identities, project, orphanedUsers));
            }
        }

        /// <summary>
        /// Warns of the imported projects that are read-only: the licence locks them, so what the
        /// import changed in them is not saved.
        /// </summary>
        protected static void CheckLocksForTfsProjects() {
            string[] lockedProjects = ChangeContexts.Projects.Items.Where(p => p.IsReadOnly && p.ExternalServerUrl != null).Select(p => p.Name).ToArray();
            if(lockedProjects.Length > 0)
                MessageWindow.Show(string.Format(CultureInfo.CurrentCulture, Resources.Tfs_ProjectsLocked, string.Join(", ", lockedProjects)), MessageIconType.Info, MessageBoxButton.OK);
        }
    }
}
