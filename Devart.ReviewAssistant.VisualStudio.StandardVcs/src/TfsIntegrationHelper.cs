/*
 * Reads TFS identities for the picked projects and converts them into IntegrationUser records, and
 * it also hosts the project picker dialog. GetAllUsers calls GetProjectUsers for each project, and
 * that calls EnumerateMembers. One ignoreIds list is threaded through all of them, so an identity
 * reached from several groups or projects is read and returned once. GetIntegrationUsers then
 * drops groups, resolves Windows accounts through the domain, and deduplicates by login in
 * OrderUsers. ApplyFilter and CheckConnection are small helpers used by TfsIntegration.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.TeamFoundation;
using Devart.ReviewAssistant.View;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Common;
using System.Linq;

namespace Devart.ReviewAssistant.TeamFoundation {
    public static class TfsIntegrationHelper {
        public static readonly string VersionControlServiceNotFound = "Failed to connect to the Team Foundation Server Version Control service.";

        public static IntegrationUser[] GetAllUsers(TfsTeamProjectCollection tfsConnection, ProjectInfo[] projectsInformation) {
            List<TeamFoundationIdentity> identities = new List<TeamFoundationIdentity>();
            // Shared by every project in the loop below. Identifiers recorded while enumerating
            // one project are skipped for later ones.
            List<string> ignoreIds = new List<string>();
            IIdentityManagementService managementService = (IIdentityManagementService)tfsConnection.GetService(typeof(IIdentityManagementService));
            foreach(ProjectInfo pr in projectsInformation) {
                identities.AddRange(GetProjectUsers(managementService, pr, ignoreIds));
            }
            return GetIntegrationUsers(identities.ToArray(), tfsConnection.Uri.ToString());
        }

        public static IntegrationUser[] ApplyFilter(IntegrationUser[] integrationUsers, string filter) {
            if(string.IsNullOrEmpty(filter)) {
                return integrationUsers;
            }
            // Upper-casing both sides makes the substring match case-insensitive. For example,
            // filter "jo" matches the login "JOHN" or the mail "bjo@host". && binds tighter than
            // ||, so each null check guards only its own clause.
            filter = filter.ToUpperInvariant();
            return integrationUsers.Where(iu => iu.ShortLogOn != null && iu.ShortLogOn.ToUpperInvariant().Contains(filter) ||
                                                iu.DisplayName.ToUpperInvariant().Contains(filter) ||
                                                iu.Mail != null && iu.Mail.ToUpperInvariant().Contains(filter))
                                                .ToArray();
        }

        /// <summary>
        /// Identities that are containers are skipped. So is any identity whose RID attribute
        /// starts with its own TeamFoundationId string, compared case-insensitively. Windows
        /// accounts whose account name lacks the vstfs:\\ prefix are held back by SID. They appear
        /// in the result only if the computer is in a domain and the SID lookup finds them. Every
        /// other identity is added directly.
        /// </summary>
        public static IntegrationUser[] GetIntegrationUsers(TeamFoundationIdentity[] userIdentities, string serverUrl) {
            List<IntegrationUser> result = new List<IntegrationUser>();
            Dictionary<string, IntegrationUser> sidsMap = new Dictionary<string, IntegrationUser>();
            string id;
            string sTfid;
            IntegrationUser user;
            foreach(TeamFoundationIdentity identity in userIdentities) {
                id = identity.GetAttribute("RID", string.Empty);
                sTfid = identity.TeamFoundationId.ToString();
                if(identity.IsContainer || id.StartsWith(sTfid, StringComparison.InvariantCultureIgnoreCase)) {
                    continue;
                }
                string accountName = identity.GetAttribute(IdentityAttributeTags.AccountName, string.Empty) ?? string.Empty;
                user = new IntegrationUser(id, identity.DisplayName, identity.GetAttribute(IdentityAttributeTags.MailAddress, string.Empty), serverUrl, sTfid);
                if(identity.Descriptor.IdentityType == IdentityConstants.WindowsType && !accountName.StartsWith(@"vstfs:\\", StringComparison.OrdinalIgnoreCase)) {
                    // Indexed assignment means a repeated SID keeps the last identity seen.
                    sidsMap[identity.Descriptor.Identifier] = user;
                }
                else {
                    result.Add(user);
                }
            }
            if(DomainUtils.HasComputerDomain && sidsMap.Count > 0) {
                Dictionary<string, DomainUser> foundUsers = DomainUtils.FindUsersBySid(sidsMap.Keys.ToList(), Storage.Instance.GetAvailableDomains().ToArray());
                foreach(KeyValuePair<string, IntegrationUser> kvp in sidsMap) {
                    IntegrationUser integrationUser = kvp.Value;
                    DomainUser du = null;
                    if(foundUsers.TryGetValue(kvp.Key, out du)) {
                        // The directory Guid set here is what OrderUsers sorts on, so
                        // domain-matched entries win the login dedup.
                        integrationUser.Guid = du.Guid;
                        integrationUser.Mail = du.Mail;
                        result.Add(integrationUser);
                    }
                }
            }
            return OrderUsers(result.ToArray());
        }

        /// <summary>
        /// A null picker or null selection returns false silently. An empty selection shows a
        /// warning first.
        /// </summary>
        public static bool CheckSelectedProjects(TeamProjectPicker projectPicker) {
            if(projectPicker == null || projectPicker.SelectedProjects == null)
                return false;
            if(projectPicker.SelectedProjects.Length == 0) {
                MessageWindow.Show("At least one project should be selected.", MessageIconType.Warning);
                return false;
            }
            return true;
        }

        public static TfsProjectSettings SelectProjects() {
            return SelectProjects(null, null);
        }

        /// <summary>
        /// Returns settings only when the dialog closes with OK, and null otherwise. An empty title
        /// or button text leaves the picker's own text in place.
        /// </summary>
        public static TfsProjectSettings SelectProjects(string windowTitle, string acceptButtonText) {
            using(TeamProjectPicker projectPicker = new TeamProjectPicker(TeamProjectPickerMode.MultiProject, false)) {
                if(projectPicker == null)
                    return null;
                if(!string.IsNullOrEmpty(windowTitle)) {
                    projectPicker.Text = windowTitle;
                }
                if(!string.IsNullOrEmpty(acceptButtonText)) {
                    projectPicker.AcceptButtonText = acceptButtonText;
                }
                // The handler cancels the accept click when nothing is selected, so the dialog
                // stays open until at least one project is picked.
                projectPicker.AcceptButtonClick += projectPicker_PrimaryButtonClick;
                if(projectPicker.ShowDialog() == DialogResult.OK)
                    return new TfsProjectSettings(projectPicker.SelectedProjects, projectPicker.SelectedTeamProjectCollection);
                projectPicker.AcceptButtonClick -= projectPicker_PrimaryButtonClick;
            }
            return null;
        }

        /// <summary>
        /// A null connection yields false. An authentication failure is rethrown as
        /// IntegrationException instead of returning false.
        /// </summary>
        public static bool CheckConnection(TfsTeamProjectCollection tfsConnection) {
            try {
                if(tfsConnection != null) {
                    tfsConnection.Authenticate();
                    return true;
                }
            }
            catch(TeamFoundationServerException ex) {
                throw new IntegrationException(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Prefers the project's valid-users group, read with expanded membership. For project
        /// "Alpha" the lookup name is "[Alpha]\Team Foundation Valid Users". If that group is not
        /// found, it reads each of the project's application groups with expanded membership and
        /// gathers their members.
        /// </summary>
        public static IEnumerable<TeamFoundationIdentity> GetProjectUsers(IIdentityManagementService managementService, ProjectInfo project, List<string> ignoreIds) {
            List<TeamFoundationIdentity> orphanMembers = new List<TeamFoundationIdentity>();
            TeamFoundationIdentity tpIdentity = managementService.ReadIdentity(IdentitySearchFactor.AccountName, string.Format(CultureInfo.InvariantCulture, @"[{0}]\Team Foundation Valid Users", project.Name), MembershipQuery.Expanded, ReadIdentityOptions.None);
            if(tpIdentity != null) {
                return EnumerateMembers(managementService, tpIdentity, ignoreIds);
            }
            TeamFoundationIdentity[] gInfos = managementService.ListApplicationGroups(project.Uri, ReadIdentityOptions.None);
            if(gInfos != null && gInfos.Length > 0) {
                TeamFoundationIdentity[] groupIdentities = managementService.ReadIdentities(Array.ConvertAll<TeamFoundationIdentity, Guid>(gInfos, x => x.TeamFoundationId), MembershipQuery.Expanded);
                if(groupIdentities != null && groupIdentities.Length > 0) {
                    foreach(TeamFoundationIdentity groupIdentity in groupIdentities) {
                        orphanMembers.AddRange(EnumerateMembers(managementService, groupIdentity, ignoreIds));
                    }
                }
            }
            return orphanMembers;
        }

        private static void projectPicker_PrimaryButtonClick(object pickerForm, CancelEventArgs cancelArgs) {
            // Setting Cancel to true keeps the picker open after the accept button is pressed.
            cancelArgs.Cancel = !CheckSelectedProjects(pickerForm as TeamProjectPicker);
        }

        private static List<TeamFoundationIdentity> EnumerateMembers(IIdentityManagementService managementService, TeamFoundationIdentity identity, List<string> ignoreIds) {
            List<TeamFoundationIdentity> result = new List<TeamFoundationIdentity>();
            if(identity.Members == null || identity.Members.Length == 0) {
                return result;
            }
            List<IdentityDescriptor> memberIdentity = new List<IdentityDescriptor>();
            foreach(IdentityDescriptor iDescriptor in identity.Members) {
                // Descriptors already in ignoreIds are skipped, so each identity is read from the
                // server at most once per GetAllUsers call.
                if(!ignoreIds.Contains(iDescriptor.Identifier))
                    memberIdentity.Add(iDescriptor);
            }
            if(memberIdentity.Count() == 0) {//if all identyties are known
                return result;
            }
            // Entries in the returned array can be null and are skipped. Groups are recorded in
            // ignoreIds but not returned, since their members already came from the expanded read
            // of the parent.
            TeamFoundationIdentity[] insideTeamIdentities = managementService.ReadIdentities(memberIdentity.ToArray(), MembershipQuery.Direct, ReadIdentityOptions.IncludeReadFromSource);
            foreach(TeamFoundationIdentity ident in insideTeamIdentities) {
                if(ident != null) {
                    if(!ident.IsContainer) {
                        result.Add(ident);
                    }
                    ignoreIds.Add(ident.Descriptor.Identifier);
                }
            }
            return result;
        }

        private static IntegrationUser[] OrderUsers(IntegrationUser[] integrationUsers) {
            // Descending Guid puts users with a directory Guid ahead of others, so the first-wins
            // dedup by ShortLogOn keeps the directory-matched entry.
            IOrderedEnumerable<IntegrationUser> orderedEnumerable = integrationUsers.OrderByDescending(u => u.Guid);
            List<IntegrationUser> result = new List<IntegrationUser>();
            foreach(IntegrationUser user in orderedEnumerable) {
                // Plain string equality: two users with a null ShortLogOn count as duplicates, so
                // only the first is kept.
                if(!result.Any(u => u.ShortLogOn == user.ShortLogOn))
                    result.Add(user);
            }
            return result.ToArray();
        }
    }
}
