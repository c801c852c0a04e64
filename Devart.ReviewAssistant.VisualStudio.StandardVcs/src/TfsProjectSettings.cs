/*
 * Holds the result of an accepted project picker: the chosen projects and the collection
 * connection they belong to. TfsIntegrationHelper.SelectProjects creates it only when the dialog
 * returns OK. Both values are fixed at construction because the setters are private.
 */
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.Client;

namespace Devart.ReviewAssistant.TeamFoundation {
    public class TfsProjectSettings {
        private ProjectInfo[] selectedProjects;
        private TfsTeamProjectCollection teamProjectCollection;

        public TfsProjectSettings(ProjectInfo[] selectedProjects, TfsTeamProjectCollection teamProjectCollection) {
            SelectedProjects = selectedProjects;
            TeamProjectCollection = teamProjectCollection;
        }

        public ProjectInfo[] SelectedProjects {
            get { return selectedProjects; }
            private set { selectedProjects = value; }
        }

        public TfsTeamProjectCollection TeamProjectCollection {
            get { return teamProjectCollection; }
            private set { teamProjectCollection = value; }
        }
    }
}
