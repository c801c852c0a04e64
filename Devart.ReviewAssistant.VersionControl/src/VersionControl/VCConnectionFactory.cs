/*
 * Builds a version control connection for a repository type and raises VCConnectionCreated with
 * the new connection. It looks up a delegate that returns the connection class, then creates that
 * class through reflection, passing the repository info and the working directory. The lookup
 * table is filled on the first call to CreateConnection or the first event subscription, and that
 * fill also registers an ITfsRevisionProvider creator with GlobalServiceProvider. TFS classes are
 * found by name in an assembly loaded on demand, and the loaded assembly is shared by the
 * connection path and the provider path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;

using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Static factory that can provide versioning control connection for a specific repository.
    /// </summary>
    public static class VCConnectionFactory
    {
        /// <summary>
        /// Stays empty until RegisterTypes runs, and a Count of zero is the only sign that
        /// registration has not happened yet.
        /// </summary>
        private static readonly Dictionary<RepositoryType, Func<Type>> connectionTypes =
            new Dictionary<RepositoryType, Func<Type>>();

        private static EventHandler<VCConnectionEventArgs> connectionCreatedHandler;
        /// <summary>
        /// Whichever of GetTfsInstance or CreateTfsRevisionProvider runs first sets this field, so
        /// the assembly is loaded once and reused.
        /// </summary>
        private static Assembly tfsAssembly;
        private static Func<Type> getSubversionInstanceFunc;
        private static Func<Type> getGitInstanceFunc;
        private static Func<Type> getHgInstanceFunc;
        private static Func<Type> getPerforceInstanceFunc;
        private static Func<Type> tfsAction;
        private static ServiceCreatorCallback tfsCreatorCallback;

        public static event EventHandler<VCConnectionEventArgs> VCConnectionCreated
        {
            add
            {
                // Subscribing also runs registration, so the TFS revision provider service is
                // registered once a handler is attached, even if no connection has been made.
                RegisterTypes();
                connectionCreatedHandler += value;
            }
            remove
            {
                connectionCreatedHandler -= value;
            }
        }

        /// <summary>
        /// Creates a new <see cref="VCConnection"/> instance of the related repository type.
        /// </summary>
        /// <param name="repository">The repository.</param>
        public static VCConnection CreateConnection(Repository repository)
        {
            return CreateConnection(repository.Info, repository.WorkingDirectory);
        }

        /// <summary>
        /// Creates a new <see cref="VCConnection"/> instance of the related repository type.
        /// </summary>
        /// <param name="repositoryInfo">The repository info.</param>
        /// <param name="workingDirectory">The working dicrectory associated with the repository.</param>
        public static VCConnection CreateConnection(RepositoryInfo repositoryInfo, string workingDirectory)
        {
            if (repositoryInfo == null)
            {
                throw new ArgumentNullException("repositoryInfo");
            }

            RegisterTypes();

            Func<Type> connectionTypeFunc;
            connectionTypes.TryGetValue(repositoryInfo.Type, out connectionTypeFunc);
            // Any type without an entry, such as None, gives null here and not an exception.
            if (connectionTypeFunc == null)
            {
                return null;
            }

            Type connectionType = connectionTypeFunc();

            // Activator picks a constructor that takes a RepositoryInfo and a string, and a
            // connection class without one makes this call throw rather than return null.
            VCConnection result =
                (VCConnection)Activator.CreateInstance(connectionType, repositoryInfo, workingDirectory);

            if (connectionCreatedHandler != null)
            {
                var eventArgs = new VCConnectionEventArgs(result);
                connectionCreatedHandler(result, eventArgs);
            }
            return result;
        }

        private static void RegisterTypes()
        {
            // No code here clears the table, so these entries and the service registration below
            // are added only once.
            if (connectionTypes.Count == 0)
            {
                connectionTypes.Add(RepositoryType.SVN, getSubversionInstanceFunc ?? (getSubversionInstanceFunc = GetSubversionInstance));
                connectionTypes.Add(RepositoryType.Mercurial, getHgInstanceFunc ?? (getHgInstanceFunc = GetHgInstance));
                connectionTypes.Add(RepositoryType.Git, getGitInstanceFunc ?? (getGitInstanceFunc = GetGitInstance));
                connectionTypes.Add(RepositoryType.Perforce, getPerforceInstanceFunc ?? (getPerforceInstanceFunc = GetPerforceInstance));
                connectionTypes.Add(RepositoryType.TFS, tfsAction ?? (tfsAction = GetTfsInstance));
                // Only a creator callback is registered here, and the StandardVcs assembly is
                // loaded when that callback runs, not at registration.
                GlobalServiceProvider.AddService<ITfsRevisionProvider>(tfsCreatorCallback ?? (tfsCreatorCallback = CreateTfsRevisionProvider));
            }
        }

        private static Type GetSubversionInstance()
        {
            return typeof(SvnConnection);
        }

        private static Type GetHgInstance()
        {
            return typeof(HgConnection);
        }

        private static Type GetGitInstance()
        {
            return typeof(GitConnection);
        }

        private static Type GetPerforceInstance()
        {
            return typeof(PerforceConnection);
        }

        private static Type GetTfsInstance()
        {
            if (tfsAssembly == null)
            {
                // Loading by name throws when the assembly is absent, and
                // VCConnectionHelper.CheckTfsClientExisting catches that and reports false.
                tfsAssembly = AppDomain.CurrentDomain.Load("Devart.ReviewAssistant.VisualStudio.StandardVcs");
            }
            // Passing true makes a missing type throw instead of returning a null type that
            // Activator would then receive.
            return tfsAssembly.GetType("Devart.ReviewAssistant.TeamFoundation.TfsConnection", true);
        }

        /// <summary>
        /// Both arguments are ignored. Each call creates a new TfsRevisionProvider through its
        /// parameterless constructor, and the cast throws if that type does not implement
        /// ITfsRevisionProvider.
        /// </summary>
        private static object CreateTfsRevisionProvider(IServiceContainer container, Type serviceType)
        {
            if (tfsAssembly == null)
            {
                tfsAssembly = AppDomain.CurrentDomain.Load("Devart.ReviewAssistant.VisualStudio.StandardVcs");
            }
            return (ITfsRevisionProvider)Activator.CreateInstance(tfsAssembly.GetType("Devart.ReviewAssistant.TeamFoundation.TfsRevisionProvider", true));
        }
    }
}
