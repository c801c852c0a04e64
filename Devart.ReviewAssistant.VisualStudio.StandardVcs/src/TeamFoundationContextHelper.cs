/*
 * Gets the Team Foundation context manager from the given service provider and returns the project
 * collection of its current context. If the service, the context or its collection is missing, the
 * method returns null, or throws InvalidOperationException when throwError is set.
 */
using System;
using Microsoft.TeamFoundation.Client;

namespace Devart.ReviewAssistant.TeamFoundation
{
    public static class TeamFoundationContextHelper
    {
        public static TfsTeamProjectCollection GetCurrentTeamProjectCollection(IServiceProvider serviceProvider, bool throwError)
        {
            TfsTeamProjectCollection tfsTeamProjectCollection = null;
            // A null provider always throws, whatever throwError is.
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            ITeamFoundationContextManager teamFoundationContextManager = (ITeamFoundationContextManager)serviceProvider.GetService(typeof(ITeamFoundationContextManager));
            if (teamFoundationContextManager != null)
            {
                ITeamFoundationContext currentContext = teamFoundationContextManager.CurrentContext;
                // HasCollection is checked before reading TeamProjectCollection, so a context with
                // no collection leaves the result null.
                if (currentContext != null && currentContext.HasCollection)
                {
                    tfsTeamProjectCollection = currentContext.TeamProjectCollection;
                }
            }
            if (throwError && tfsTeamProjectCollection == null)
            {
                throw new InvalidOperationException("Team Project Collection is not available");
            }
            return tfsTeamProjectCollection;
        }
    }
}
