/*
 * Imports TFS projects picked in a dialog into local storage. For each selected project it reuses
 * a stored project with the same project URI, or creates one. It then adds a TFS repository to
 * that project unless one with the same host and path exists, and runs a lock check once at the
 * end. The storage work runs under a wait cursor. A TeamFoundationServerException is shown as an
 * error message and reported as false. BindUsers and UsersFromEnumerable are static helpers that
 * map TFS identities onto stored users and link them to a project.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.View;
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Framework.Client;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Store;
using Devart.Common;

namespace Devart.ReviewAssistant.TeamFoundation {
    public class TfsProjectImporter : ProjectImporter {

        public TfsProjectImporter() {
        }

        public override bool ImportProjects() {
            try {
                // The picker runs before the wait cursor is shown. A cancelled picker gives null,
                // and the lambda then returns false.
                TfsProjectSettings tfsProjectInfo = TfsIntegrationHelper.SelectProjects(Resources.Tfs_SelectProjects, Resources.Tfs_Select);
                return DialogHelper.PerformWithWaitCursor(() => {
                    if(tfsProjectInfo != null) {
                        TfsTeamProjectCollection tfsConnection = tfsProjectInfo.TeamProjectCollection;

                        TfsTeamProjectCollection collectionConnection = tfsConnection as TfsTeamProjectCollection;

                        BindCollections(tfsProjectInfo.SelectedProjects, Storage.Instance.Users.Items.ToArray(), collectionConnection);

                        foreach(ProjectInfo tpInfo in tfsProjectInfo.SelectedProjects) {
                            // An existing project matches on its TFS server plus the project URI in
                            // ExternalProjectId, so importing again reuses it instead of
                            // duplicating it.
                            Project currentProject = Storage.Instance.Projects.Items.FirstOrDefault(p => p.ExternalServerUrl != null && p.ExternalProjectId == tpInfo.Uri);
                            // A new project is added to ChangeContexts.Projects first and then
                            // given its name, project URI and collection URI. The URI is what the
                            // lookup above matches on in later imports.
                            if(currentProject == null) {
                                currentProject = new Project() {
                                    Id = GuidHelper.NewGuid()
                                };

                                ChangeContexts.Projects.AddItem(currentProject);
                                currentProject.Name = tpInfo.Name;
                                currentProject.ExternalProjectId = tpInfo.Uri;
                                currentProject.ExternalServerUrl = collectionConnection.Uri.ToString();
                            }

                            // Adds a repository only when the project has none with the same
                            // host and path.
                            if(!currentProject.Repositories.Any(r => r.Info.Host == collectionConnection.Uri.AbsoluteUri && r.Info.RemoteDirectory == tpInfo.Name))
                                CreateTfsRepository(collectionConnection.Uri.AbsoluteUri, currentProject, tpInfo.Name);
                        }

                        // Runs once, after every selected project has been created or reused.
                        CheckLocksForTfsProjects();

                        return true;
                    }

                    return false;
                });
            }
            catch(TeamFoundationServerException tfsEx) {
                MessageWindow.Show(Resources.Tfs_Error, MessageIconType.Error, tfsEx.Message);
                return false;
            }
        }

        /// <summary>
        /// Purges deleted links first, then adds only users not yet linked. The current user
        /// becomes Owner; everyone else is a Member.
        /// </summary>
        internal static void BindUsers(Project project, List<User> usersList) {
            // EndUpdate in the finally block closes the update bracket even if adding a user
            // throws.
            project.Users.BeginUpdate();
            try {
                project.Users.RemoveAll(u => u.IsDeleted);
                foreach(User user in usersList) {
                    // Matches on the stored user's Id, so a user who is already linked is left as
                    // is and keeps their existing role.
                    ProjectUser pUser = project.Users.FirstOrDefault(u => u.User.Id == user.Id);

                    if(pUser == null || pUser.IsDeleted) {
                        project.Users.Add(new ProjectUser() {
                            Id = GuidHelper.NewGuid(),
                            Project = project,
                            Role = user.Id == Storage.Instance.CurrentUser.Id ? ProjectRole.Owner : ProjectRole.Member,
                            User = user
                        });
                    }
                }
            }
            finally {
                project.Users.EndUpdate();
            }
        }

        /// <summary>
        /// Lookup order is users created earlier in this run, then the integration map, then an
        /// exact login match. Missing or deleted users are rebuilt and recorded in orphanedUsers
        /// so later projects reuse the same object.
        /// </summary>
        internal static List<User> UsersFromEnumerable(IEnumerable<TeamFoundationIdentity> users, Project project, List<User> orphanedUsers) {
            List<User> result = new List<User>();
            User[] allUsers = Storage.Instance.Users.Items.ToArray();
            // Converting through GetIntegrationUsers drops groups, applies the domain lookup for
            // Windows accounts and removes duplicate logins before mapping.
            IntegrationUser[] integrationUsers = TfsIntegrationHelper.GetIntegrationUsers(users.ToArray(), project.ExternalServerUrl);
            Func<IntegrationUser, User> usersMap = Integration.GetUserMap(allUsers);
            foreach(IntegrationUser iUser in integrationUsers) {
                // Users created earlier in the same import are matched by login name first. For
                // example, iUser.ShortLogOn "jdoe" reuses an orphan whose Name is "jdoe".
                User user = orphanedUsers.FirstOrDefault(u => u.Name == iUser.ShortLogOn);
                if(user == null) {
                    user = usersMap(iUser);
                }
                if(user == null) {
                    user = allUsers.FirstOrDefault(u => u.Name == iUser.ShortLogOn);
                }
                // A deleted match is passed to Integration.GetUser together with the integration
                // user. The result is recorded as an orphan so later calls in the same import find
                // it.
                if(user == null || user.IsDeleted) {
                    user = Integration.GetUser(iUser, user);
                    orphanedUsers.Add(user);
                }
                result.Add(user);
            }
            return result;
        }

        private static void CreateTfsRepository(string uri, Project project, string tfsRepository) {
            // Repository edits are bracketed by BeginUpdate and EndUpdate, and the finally block
            // ensures EndUpdate runs.
            project.Repositories.BeginUpdate();
            try {
                Repository repository = new Repository() {
                    Id = GuidHelper.NewGuid(),
                    Project = project
                };
                project.Repositories.Add(repository);
                repository.Info.Host = uri;
                repository.Info.RemoteDirectory = tfsRepository;
                repository.Info.Type = RepositoryType.TFS;
                // Forward slashes are turned into backslashes before PathHelper.GetLastPart
                // derives the description from the project name.
                repository.Description = PathHelper.GetLastPart(tfsRepository.Replace('/', '\\'));
                repository.RowInfo.Created = DateTimeHelper.Now;
                repository.RowInfo.Modified = DateTimeHelper.Now;
            }
            finally {
                project.Repositories.EndUpdate();
            }
        }
    }
}
