// Stand-in for Microsoft.TeamFoundation.Client (and the team service of
// Microsoft.TeamFoundation.Client's TfsTeamService): the collection connection, the Team Explorer
// context, the project picker and teams, as far as Devart.ReviewAssistant.VisualStudio.StandardVcs uses them. Everything that would talk to a
// server throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.Server;
using Microsoft.VisualStudio.Services.Common;

namespace Microsoft.TeamFoundation.Client
{
	public interface IServerDataProvider
	{
	}

	public class TfsTeamProjectCollection : IServiceProvider, IDisposable
	{
		public TfsTeamProjectCollection(Uri uri) : this(uri, new VssCredentials())
		{
		}

		public TfsTeamProjectCollection(Uri uri, VssCredentials credentials)
		{
			Uri = uri ?? throw new ArgumentNullException(nameof(uri));
			ClientCredentials = credentials;
		}

		public Uri Uri { get; }

		public VssCredentials ClientCredentials { get; }

		public IServerDataProvider ServerDataProvider => throw NotAvailable.Error();

		public void Authenticate() => throw NotAvailable.Error();

		public void EnsureAuthenticated() => throw NotAvailable.Error();

		/// <summary>
		/// The library's collection hands back client services such as VersionControlServer from
		/// GetService; this stub throws instead.
		/// </summary>
		public T GetService<T>() => throw NotAvailable.Error();

		public object GetService(Type serviceType) => throw NotAvailable.Error();

		public void Dispose()
		{
		}
	}

	public interface ITeamFoundationContext
	{
		bool HasCollection { get; }

		TfsTeamProjectCollection TeamProjectCollection { get; }
	}

	public interface ITeamFoundationContextManager
	{
		ITeamFoundationContext CurrentContext { get; }
	}

	public enum TeamProjectPickerMode
	{
		/// <summary>
		/// Only MultiProject is defined here; the library's enum also has NoProject and
		/// SingleProject.
		/// </summary>
		MultiProject = 2
	}

	/// <summary>
	/// The dialog that lists the projects of a server; it cannot open here.
	/// </summary>
	public class TeamProjectPicker : IDisposable
	{
		/// <summary>
		/// Both arguments are ignored, and AcceptButtonClick is never raised, so SelectedProjects
		/// and SelectedTeamProjectCollection stay null.
		/// </summary>
		public TeamProjectPicker(TeamProjectPickerMode mode, bool disableCollectionChange)
		{
		}

		public event CancelEventHandler AcceptButtonClick;

		public string Text { get; set; }

		public string AcceptButtonText { get; set; }

		public ProjectInfo[] SelectedProjects { get; private set; }

		public TfsTeamProjectCollection SelectedTeamProjectCollection { get; private set; }

		public DialogResult ShowDialog() => throw NotAvailable.Error();

		public void Dispose()
		{
		}
	}

	public class TfsTeamService
	{
		private TfsTeamService()
		{
		}

		public TeamFoundationTeam ReadTeam(Guid teamId, IEnumerable<string> propertyNameFilters) => throw NotAvailable.Error();

		public IEnumerable<TeamFoundationTeam> QueryTeams(string projectUri) => throw NotAvailable.Error();
	}

	public class TeamFoundationTeam
	{
		private TeamFoundationTeam()
		{
		}

		public string Name { get; private set; }

		public TeamFoundationIdentity Identity { get; private set; }

		public TeamFoundationIdentity[] GetMembers(TfsTeamProjectCollection collection, MembershipQuery queryMembership) => throw NotAvailable.Error();
	}
}
