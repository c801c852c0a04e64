/*
 * Gives the review tool user and location lookups against a Team Foundation Server project
 * collection that the user picks when the object is built. The constructor stores the chosen
 * collection and projects, and both lookups reuse them. Locations are a root entry, whose
 * Guid.Empty id stands for every selected project, plus one entry per team; a team entry carries
 * the team's TeamFoundationId. GetUsersInternal dispatches on that id, and TfsIntegrationHelper
 * turns the identities into filtered IntegrationUser arrays. Each server call authenticates first,
 * and a TeamFoundationServerException is rethrown as IntegrationException with the same message.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Microsoft.TeamFoundation.Server;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant.TeamFoundation {
    public class TfsIntegration : Integration {
        private TfsTeamProjectCollection tfsConnection;
        private TfsIntegrationLocation rootLocation;
        private ProjectInfo[] selectedProjects;

        /// <summary>
        /// The picker dialog runs here. If it is cancelled, all three fields stay null, so
        /// GetLocationsInternal returns null and GetDefaultLocationInternal returns null.
        /// </summary>
        public TfsIntegration() {
            TfsProjectSettings tfsInfo = TfsIntegrationHelper.SelectProjects();
            if(tfsInfo != null) {
                tfsConnection = tfsInfo.TeamProjectCollection;
                selectedProjects = tfsInfo.SelectedProjects;
                rootLocation = new TfsIntegrationLocation(null, Guid.Empty, "Microsoft Team Foundation Server");
            }
        }

        protected override IntegrationUser[] GetUsersInternal(IntegrationLocation location, string filter) {
            try {
                TfsIntegrationLocation tfsLocation = location as TfsIntegrationLocation;
                if(tfsLocation == null)
                    return null;
                tfsConnection.Authenticate();
                // Guid.Empty marks the root location, and also the lone location returned when the
                // team service is unavailable. It means users across all selected projects.
                if(tfsLocation.Id == Guid.Empty) {
                    return TfsIntegrationHelper.ApplyFilter(TfsIntegrationHelper.GetAllUsers(tfsConnection, selectedProjects), filter);
                }
                else {
                    TfsTeamService tfsTeamService = tfsConnection.GetService<TfsTeamService>();
                    // The id was stored from team.Identity.TeamFoundationId in
                    // GetLocationsInternal. If the team no longer resolves, the result is an empty
                    // array rather than null.
                    TeamFoundationTeam team = tfsTeamService.ReadTeam(tfsLocation.Id, null);
                    if(team == null) {
                        return new IntegrationUser[] { };
                    }
                    return TfsIntegrationHelper.ApplyFilter(GetUsersInTeam(team), filter);
                }
            }
            catch(TeamFoundationServerException ex) {
                throw new IntegrationException(ex.Message);
            }
        }

        protected override IntegrationLocation GetDefaultLocationInternal() {
            return rootLocation;
        }

        protected override IntegrationLocation[] GetLocationsInternal() {
            try {
                if(tfsConnection == null)
                    return null;
                tfsConnection.Authenticate();
                // Without a team service, a fresh root-style location is returned instead of
                // rootLocation, and no teams are listed.
                if(IsTfsSingleUser())
                    return new IntegrationLocation[] { new TfsIntegrationLocation(null, Guid.Empty, "Microsoft Team Foundation Server") };
                else {
                    List<IntegrationLocation> collection = new List<IntegrationLocation>();
                    TfsTeamService teamService = tfsConnection.GetService<TfsTeamService>();
                    // The root comes first, followed by the teams of each selected project in
                    // picker order.
                    collection.Add(rootLocation);
                    foreach(ProjectInfo info in selectedProjects) {
                        IEnumerable<TeamFoundationTeam> teams =
                            teamService.QueryTeams(info.Uri);
                        foreach(TeamFoundationTeam team in teams) {
                            collection.Add(new TfsIntegrationLocation(null, team.Identity.TeamFoundationId, team.Name));
                        }
                    }
                    return collection.ToArray();
                }
            }
            catch(TeamFoundationServerException ex) {
                throw new IntegrationException(ex.Message);
            }
        }

        protected override bool CheckConnectionInternal() {
            return TfsIntegrationHelper.CheckConnection(tfsConnection);
        }

        private IntegrationUser[] GetUsersInTeam(TeamFoundationTeam team) {
            // Expanded membership pulls in members of nested groups. GetIntegrationUsers later
            // drops group identities themselves.
            TeamFoundationIdentity[] users = team.GetMembers(tfsConnection, MembershipQuery.Expanded);
            if(users == null || users.Count() == 0) {
                return new IntegrationUser[] { };
            }
            return TfsIntegrationHelper.GetIntegrationUsers(users.ToArray(), tfsConnection.Uri.ToString());
        }

        /// <summary>
        /// Probes for the team service by querying teams for an empty project URI. Only
        /// TeamFoundationServiceUnavailableException means true; any other exception propagates to
        /// the caller's catch.
        /// </summary>
        private bool IsTfsSingleUser() {
            try {
                TfsTeamService tfsTeamService = tfsConnection.GetService<TfsTeamService>();
                tfsTeamService.QueryTeams(string.Empty);
                return false;
            }
            catch(TeamFoundationServiceUnavailableException) {
                return true;
            }
        }
    }
}
