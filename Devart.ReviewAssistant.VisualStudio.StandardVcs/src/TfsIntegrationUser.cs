/*
 * Extends IntegrationUser with a settable list of project names and reports them, joined into one
 * string, as the user's groups and projects.
 */
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.TeamFoundation
{
    public class TfsIntegrationUser : IntegrationUser
    {
        private string[] projectNames;

        public TfsIntegrationUser(string shortLogOn, string fullName, string mail, string externalServerUrl, string externalUserId) : base(shortLogOn, fullName, mail, externalServerUrl, externalUserId)
        {

        }

        public string[] ProjectNames
        {
            get => projectNames;
            set => projectNames = value;
        }


        /// <summary>
        /// ProjectNames must be set before this is read, because string.Join throws on a null
        /// array.
        /// </summary>
        public override string UserGroupsAndProjects => string.Join(global::f.cc(-1113799471), ProjectNames);
    }
}
