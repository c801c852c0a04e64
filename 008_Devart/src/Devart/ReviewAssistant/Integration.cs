using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The outside directories users are imported from.
    /// </summary>
    public enum IntegrationSystem
    {
        VisualStudio,
        ActiveDirectory
    }

    /// <summary>
    /// An outside directory of users: its locations (domains, teams) and the users in them.
    /// </summary>
    public abstract class Integration
    {
        protected abstract IntegrationUser[] GetUsersInternal(IntegrationLocation location, string filter);

        protected abstract IntegrationLocation GetDefaultLocationInternal();

        protected abstract IntegrationLocation[] GetLocationsInternal();

        protected abstract bool CheckConnectionInternal();
    }
}
