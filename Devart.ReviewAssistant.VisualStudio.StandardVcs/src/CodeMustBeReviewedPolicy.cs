/*
 * Enforces a TFS check-in policy that blocks a check-in until its checked file changes are covered
 * by a code review. Evaluate hashes the local files being checked in and looks for a cached review
 * whose stored hashes match. It then asks the server whether that review is closed, or checks
 * whether any project repository maps the changes, and returns a failure message that says which.
 * Activate compares the failure's message against the same resource strings. It either opens the
 * matching review, or picks the repository with the most changes, shelves the pending changes and
 * runs the review wizard. When storage is not ready or the project filter excludes the target,
 * Activate waits for a Storage.Updated event first. A static flag cleared at dispatcher idle
 * priority makes evaluations that arrive while it is set pass without failures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.TeamFoundation.VersionControl.Client;
using Devart.Common;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant.TeamFoundation
{
	[Serializable]
	public class CodeMustBeReviewedPolicy : PolicyBase
	{
		/// <summary>
		/// Static, so it is shared by every policy instance. Evaluate sets it and
		/// EvaluationFinished clears it once the dispatcher reaches ApplicationIdle; while it is
		/// set, Evaluate returns an empty failure array.
		/// </summary>
		private static Boolean _isEvaluationSuspended;
		/// <summary>
		/// Set after the wizard runs and reset by each Evaluate, so a second Activate on the same
		/// evaluation only shows a warning instead of another wizard.
		/// </summary>
		private Boolean _isAlreadyActivated;
		/// <summary>
		/// The repository picked before a project filter switch; Storage_UpdatedAfterFilterChange
		/// reads it and then clears it.
		/// </summary>
		private Guid? _repositoryIdForNewReview = null;

		public CodeMustBeReviewedPolicy()
			: base()
		{
		}

		#region Properties

		public override Boolean CanEdit
		{
			get
			{
				return false;
			}
		}

		public override String Description
		{
			get
			{
				return Resources.PolicyDescription;
			}
		}

		public override String InstallationInstructions
		{
			get
			{
				return Resources.PolicyInstallationInstructions;
			}
		}

		public override String Type
		{
			get
			{
				return Resources.PolicyType;
			}
		}

		public override String TypeDescription
		{
			get
			{
				return Resources.PolicyTypeDescription;
			}
		}

		#endregion
		#region Override Methods

		/// <summary>
		/// Branches on an ordinal comparison with the messages Evaluate creates, so both methods
		/// must keep using the same resource strings; any other message is ignored.
		/// </summary>
		public override void Activate(PolicyFailure failure)
		{
			if (failure == null)
				throw new ArgumentNullException("failure");

			if (failure.Message.Equals(Resources.FailureMessageCodeReviewCompleted, StringComparison.Ordinal))
			{
				var changesFilesHash = new Dictionary<string, byte[]>();
				FillFileHashes(changesFilesHash, base.PendingCheckin.PendingChanges.CheckedPendingChanges);

				// Same lookup as Evaluate: the first cached review tied to exactly one repository
				// whose stored hashes are empty or match every changed file's hash.
				ReviewCacheItem review = ReviewCache.Find(item => item.RepositoryIds != null && item.RepositoryIds.Length == 1 &&
						(item.FilesHash.Count == 0 || !HashDictionaryChanged(item.FilesHash, changesFilesHash)));

				if (review != null)
					ReviewUriHandler.NavigateToUri(new Uri(ReviewUriHandler.GetReviewUri(review.ReviewNumericId, review.ProjectId.ToString())));
			}
			else if (failure.Message.Equals(Resources.FailureMessageReviewRequired, StringComparison.Ordinal))
			{
				if (_isAlreadyActivated)
				{
					MessageWindow.Show(Resources.FailureMessageAlreadyActivated, MessageIconType.Warning);
					return;
				}
				// The window is deferred while storage is unauthenticated or updating; GetData is
				// started only when unauthenticated, because an update in progress needs only the
				// handler.
				if (!Storage.Instance.IsAuthenticated || Storage.Instance.IsInUpdate)
					{
						Storage.Instance.Updated.AddHandler(this, Storage_UpdatedAfterActivate);
						if (!Storage.Instance.IsAuthenticated)
							Storage.Instance.GetData(false);
					}
					else
					{
						ShowCodeReviewWindow();
					}
			}
		}

		public override void DisplayHelp(PolicyFailure failure)
		{
			// Opens the troubleshooting resource through Process.Start, so the system's default
			// handler for it is used.
			Process.Start(Resources.ResultTroublehootingLink);
		}

		/// <summary>
		/// Reports success without showing any editor, matching CanEdit returning false.
		/// </summary>
		public override Boolean Edit(IPolicyEditArgs policyEditArgs)
		{
			return true;
		}

		public override PolicyFailure[] Evaluate()
		{
			// Cleared on each evaluation so that Activate may open the wizard again for the new
			// state of the check-in.
			_isAlreadyActivated = false;

			ReviewCacheItem review;

			if (_isEvaluationSuspended)
				return new PolicyFailure[] { };

			// The flag is cleared by a callback queued at ApplicationIdle priority, so repeated
			// evaluation requests before the dispatcher goes idle pass without running this body.
			_isEvaluationSuspended = true;

			SafeInvoker.BeginInvoke(new Action(EvaluationFinished), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

			// May block the calling thread for up to 60 seconds while storage loads.
			if (!TryEnsureAuthenticated())
				return new PolicyFailure[] { new PolicyFailure(Resources.FailureMessageVisualStudioInitialisationRequired, this) };

			var changesFilesHash = new Dictionary<string, byte[]>();
			FillFileHashes(changesFilesHash, base.PendingCheckin.PendingChanges.CheckedPendingChanges);

			// No undeleted local file changes means there is nothing to review, so the policy
			// passes.
			if (changesFilesHash.Count == 0)
				return new PolicyFailure[] { };

			// Find returns the first match; a cached item with an empty FilesHash matches any set
			// of changes.
			review = ReviewCache.Find(item => item.RepositoryIds != null && item.RepositoryIds.Length == 1 &&
						(item.FilesHash.Count == 0 || !HashDictionaryChanged(item.FilesHash, changesFilesHash)));

			// A closed review passes; an open one yields the "completed" message, which Activate
			// uses to navigate to that review.
			if (review != null)
			{
				if (!review.IsClosed)
				{
					var status = Storage.Instance.GetReviewStatus(review.ProjectId.ToString(), review.ReviewNumericId);
					// A review the server shows under an archive filter is finished and unblocks
					// the check-in. The result is cached and flushed so later evaluations skip the
					// status query.
					if (status.FilterType == DataFilterType.AllClosed ||
						status.FilterType == DataFilterType.RecentlyClosed ||
						status.FilterType == DataFilterType.MyClosed)
					{
						review.IsClosed = true;
						ReviewCache.Flush();
					}
					else
						return new PolicyFailure[] { new PolicyFailure(Resources.FailureMessageCodeReviewCompleted, this) };
				}
				return new PolicyFailure[] { };
			}

			// projectIncludesTfsRepository also records the matched repository ids in ReviewCache
			// as a side effect.
			Boolean isAnyProjectIncludesFiles = Storage.Instance.Projects.Items.Any(projectIncludesTfsRepository);
			String failureMessage = isAnyProjectIncludesFiles ? Resources.FailureMessageReviewRequired : Resources.FailureMessageReviewBlocked;
			return new PolicyFailure[] { new PolicyFailure(failureMessage, this) };
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// Only files that are not being deleted and have a local path are hashed; ReviewCache
		/// fills the dictionary from those paths.
		/// </summary>
		private static void FillFileHashes(Dictionary<string, byte[]> files, PendingChange[] changes)
		{
			String[] paths = changes.Where(isUndeletedLocalFileChange).Select(SelectPath).ToArray();
			ReviewCache.FillFileHashes(files, paths);
		}

		/// <summary>
		/// Returns true when any target key is missing from source or its bytes differ; extra keys
		/// in source are ignored. Example: source {a, b} and target {a} with equal bytes for a
		/// gives false, so a review covering more files than the check-in still matches.
		/// </summary>
		private static Boolean HashDictionaryChanged(Dictionary<string, byte[]> source, Dictionary<string, byte[]> target)
		{
			foreach (var kvp in target)
			{
				Byte[] value;
				if (!source.TryGetValue(kvp.Key, out value))
					return true;
				if (value.Length != kvp.Value.Length)
					return true;
				for (int i = 0; i < value.Length; i++)
					if (value[i] != kvp.Value[i])
						return true;
			}
			return false;
		}

		/// <summary>
		/// Split project repositories with changes 
		/// </summary>
		private Dictionary<Repository, int> SplitRepositoriesWithChanges(Project project)
		{
			Dictionary<Repository, Int32> repositories = new Dictionary<Repository, Int32>();
			// Read-only projects never claim changes and return an empty dictionary.
			if (project.IsReadOnly)
				return repositories;

			// Filter TFS changes
			List<PendingChange> tfsChanges = base.PendingCheckin.PendingChanges.CheckedPendingChanges.Where(isFileChangeWithServerAndLocalItem).ToList();

			// Filter repositories with local working directory set
			var workingRepositories = project.Repositories.Where(isTfsRepositoryWithWorkingDirectory).
				OrderByDescending(item => item.Info.RemoteDirectory.Length);
						
			foreach (Repository repository in workingRepositories)
			{
				// RemoveAll both counts and removes the claimed changes, so each change is counted
				// for at most one repository.
				Int32 changeCount = tfsChanges.RemoveAll(delegate(PendingChange change)
				    {
						if (change.ServerItem == "") return false;
						// The repository's location on the server is "$/" plus RemoteDirectory. The
						// change belongs to this repository when ServerItem starts with it,
						// ignoring case.
						return change.ServerItem.StartsWith("$/" + repository.Info.RemoteDirectory, StringComparison.OrdinalIgnoreCase);
				    });
				if (changeCount > 0)
				{
					repositories.Add(repository, changeCount);
				}
			}
			return repositories;
		}

		/// <summary>
		/// Chooses the project whose repositories claim the most changes in total, then that
		/// project's repository with the most changes. Example: project A {r1: 2, r2: 3} totals 5
		/// and project B {r3: 4} totals 4, so r2 is returned. A later project must strictly exceed
		/// the current maximum; null means no project claimed any change.
		/// </summary>
		private Repository SplitRepositoryWithMaxChanges()
		{
			Repository repository = null;
			Int32 changeCountMax = 0;
			foreach (var project in Storage.Instance.Projects.Items)
			{
				var repositories = SplitRepositoriesWithChanges(project);
				var changeCount = repositories.Sum(item => item.Value);
				if (changeCount > changeCountMax)
				{
					changeCountMax = changeCount;
					// The default seed has a null key and value 0; every entry has a count above
					// zero, so the first entry replaces the seed, and ties keep the earlier entry.
					repository = repositories.Aggregate(default(KeyValuePair<Repository, Int32>), MaximumChangeCountOfRepositories).Key;
				}
			}
			return repository;
		}
		

		/// <summary>
		/// Builds a change set of every checked file change, relative to the chosen repository's
		/// remote directory. It splits that set across the project's TFS repositories, prepares a
		/// shelveset and runs the wizard.
		/// </summary>
		private void ShowCodeReviewWindow(Guid projectId, Guid repositoryId)
		{
			PendingChange[] pendingChanges;
			Repository repository;
			Project project;
			Workspace workspace;
			Shelveset shelveset;
			
			project = Storage.Instance.Projects.GetItemById(projectId);
			if (project != null && !project.IsDeleted)
				repository = project.Repositories.Find(repo => repo.Id == repositoryId);
			else
				repository = null;			
			// Covers a missing or deleted project as well as a repository id that the project no
			// longer contains.
			if (repository == null)
			{
				MessageWindow.Show(Resources.MessageLocalWorkingFolderNotFound, MessageIconType.Warning);
				return;
			}
			pendingChanges = base.PendingCheckin.PendingChanges.CheckedPendingChanges;
			var changeSet = new VCRevisionChangeSet(new List<VCRevision>(),pendingChanges.Where(isFileChangeWithServerItem).Select(item =>
				TfsConnection.GetChange(repository.Info.RemoteDirectory, item.ServerItem, item.ChangeType)).ToList());

			List<Repository> repositories = project.Repositories.Where(isTfsRepository).ToList();

			Dictionary<Guid, VCRevisionChangeSet> splitChangeSet = changeSet.SplitByRepositories(repository.Id, repositories);
			Dictionary<Repository, VCRevisionChangeSet> changeSetByRepository = splitChangeSet.ToDictionary(item => project.Repositories.Find(repo => repo.Id == item.Key), item => item.Value);

			workspace = base.PendingCheckin.PendingChanges.Workspace;
			// The name uses only the day, and the shelveset is shelved below with
			// ShelvingOptions.Replace, so a later shelve on the same day with the same owner
			// replaces the earlier one.
			shelveset = new Shelveset(workspace.VersionControlServer, "CodeReviewAssistant " + DateTime.Now.ToString("dd.MM.yy", CultureInfo.InvariantCulture), workspace.OwnerName);
			shelveset.WorkItemInfo = base.PendingCheckin.WorkItems.CheckedWorkItems;

			TeamFoundationReviewEditionWizard wizard = new TeamFoundationReviewEditionWizard(changeSetByRepository, shelveset);
				
			// Changes are shelved only when the wizard is enabled, and before it executes, so the
			// wizard runs after the shelveset has been created.
			if (wizard.Enabled)
			{
				workspace.Shelve(shelveset, pendingChanges, ShelvingOptions.Replace);
				wizard.Execute();
				_isAlreadyActivated = true;
			}
			else
				MessageWindow.Show(Resources.MessageNoActionAvailable, MessageIconType.Warning);
		}

		/// <summary>
		/// Entry point from Activate and from Storage_UpdatedAfterActivate; it requires
		/// authenticated storage before choosing a repository.
		/// </summary>
		private void ShowCodeReviewWindow()
		{
			if (!Storage.Instance.IsAuthenticated)
			{
				MessageWindow.Show(Resources.FailureMessageVisualStudioInitialisationRequired, MessageIconType.Warning);
				return;
			}

			var repository = SplitRepositoryWithMaxChanges();
			if (repository == null)
			{
				MessageWindow.Show(Resources.MessageLocalWorkingFolderNotFound, MessageIconType.Warning);
				return;
			}

			var filterOptions = ReviewAssistantOptions.Instance.FilterOptions;
			var projectId = repository.ProjectId;
			var repositoryId = repository.Id;
			// If the current project filter excludes the target project, the filter is switched
			// first. The window then opens from Storage_UpdatedAfterFilterChange once storage reloads.
			if (filterOptions.ProjectFilter.FilterType == ProjectFilterType.All ||
				filterOptions.ProjectFilter.ProjectId == projectId)
			{
				ShowCodeReviewWindow(projectId, repositoryId);
			}
			else
			{
				// The handler is registered before the filter changes, so the update caused by
				// EndUpdate can reach it.
				Storage.Instance.Updated.AddHandler(this, Storage_UpdatedAfterFilterChange);
				filterOptions.BeginUpdate();
				try
				{
					this._repositoryIdForNewReview = repositoryId;
					filterOptions.ProjectFilter = new ProjectFilter(projectId);
				}
				finally
				{
					filterOptions.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Unregisters itself first so it runs once. The window opens only if a repository is
		/// pending and the filter is Specified, using the current project's id rather than the
		/// stored one.
		/// </summary>
		private void Storage_UpdatedAfterFilterChange(object sender, StorageChangeEventArgs args)
		{
			Storage.Instance.Updated.RemoveHandler(this, Storage_UpdatedAfterFilterChange);
			if (_repositoryIdForNewReview != null && 
				ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter.FilterType == ProjectFilterType.Specified)
			{
				ShowCodeReviewWindow(Storage.Instance.CurrentProject.Id, _repositoryIdForNewReview.Value);
			}
			_repositoryIdForNewReview = null;
		}

		/// <summary>
		/// One-shot handler registered by Activate; ShowCodeReviewWindow checks authentication
		/// again after the update.
		/// </summary>
		private void Storage_UpdatedAfterActivate(object sender, StorageChangeEventArgs args)
		{
			Storage.Instance.Updated.RemoveHandler(this, Storage_UpdatedAfterActivate);
			ShowCodeReviewWindow();
		}

		private static void EvaluationFinished()
		{
			_isEvaluationSuspended = false;
		}

		/// <summary>
		/// Returns true when the project's TFS repositories claim any checked change, and adds
		/// those repositories' ids to ReviewCache.
		/// </summary>
		private Boolean projectIncludesTfsRepository(Project project)
		{
			Dictionary<Repository, Int32> repositories = SplitRepositoriesWithChanges(project);
			if (repositories.Sum(item => item.Value) > 0)
			{
				ReviewCache.AddResolvedInPolicyRepositories(repositories.Keys.ToList().ConvertAll(item => item.Id));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps normalized server paths (backslashes, upper-case) to local paths, rebuilds each
		/// reviewed file's server path from a TFS repository with a working directory, and collects
		/// the local paths that match; the HashSet drops duplicates.
		/// </summary>
		private String[] GetReviewedLocalPaths(Review review, PendingChange[] changes)
		{
			Dictionary<String, String> localPathsByServerPath = changes.ToDictionary(serverPathToUpper, selectLocalItem);
			HashSet<String> localPaths = new HashSet<String>();
			foreach (ReviewRepository reviewRepository in review.Repositories)
			{
				if (reviewRepository.Repository.Info.Type == RepositoryType.TFS && !String.IsNullOrEmpty(reviewRepository.Repository.WorkingDirectory))
				{
					String remoteDirectory = reviewRepository.Repository.Info.RemoteDirectory.Replace('/', '\\');
					foreach (ReviewEdition edition in reviewRepository.Editions)
					{
						foreach (FileItem fileItem in edition.FileItems)
						{
							String localPath = null;
							String serverPath = PathHelper.GetAbsolutePath(remoteDirectory, fileItem.RelativePath).ToUpperInvariant();
							if (localPathsByServerPath.TryGetValue(serverPath, out localPath))
								localPaths.Add(localPath);
						}
					}
				}
			}
			return localPaths.ToArray();
		}

		#endregion

		#region Static function stuff

		private static Int32 getValue(KeyValuePair<Repository, Int32> item)
		{
			return item.Value;
		}
		private static Guid GetId(Repository item)
		{
			return item.Id;
		}
		private static Boolean isUndeletedLocalFileChange(PendingChange item)
		{
			return item.ItemType == ItemType.File && item.ChangeType != ChangeType.Delete && !String.IsNullOrEmpty(item.LocalItem);
		}
		private static String SelectPath(PendingChange item)
		{
			return item.LocalItem;
		}

		private static Boolean isFileChangeWithServerAndLocalItem(PendingChange item)
		{
			return item.ItemType == ItemType.File && !String.IsNullOrEmpty(item.ServerItem) && !String.IsNullOrEmpty(item.LocalItem);
		}

		private static Boolean isTfsRepositoryWithWorkingDirectory(Repository repository)
		{
			return !repository.IsDeleted && repository.Info.Type == RepositoryType.TFS && !String.IsNullOrEmpty(repository.Info.RemoteDirectory) && !String.IsNullOrEmpty(repository.WorkingDirectory);
		}

		private static Int32 SelectLength(Repository repository)
		{
			return repository.Info.RemoteDirectory.Length;
		}

		private static Int32 getValue2(KeyValuePair<Repository, Int32> item)
		{
			return item.Value;
		}
		/// <summary>
		/// Aggregate step that keeps the pair with the larger count, and keeps a when the counts
		/// are equal.
		/// </summary>
		private static KeyValuePair<Repository, Int32> MaximumChangeCountOfRepositories(KeyValuePair<Repository, Int32> a, KeyValuePair<Repository, Int32> b)
		{
			return b.Value <= a.Value ? a : b;
		}
		private static Boolean isFileChangeWithServerItem(PendingChange item)
		{
			return item.ItemType == ItemType.File && !String.IsNullOrEmpty(item.ServerItem);
		}
		private static Boolean isTfsRepository(Repository repository)
		{
			return !repository.IsDeleted && repository.Info.Type == RepositoryType.TFS;
		}
		private static VCRevisionChangeSet SelectRevisions(KeyValuePair<Guid, VCRevisionChangeSet> fragments)
		{
			return fragments.Value;
		}
		/// <summary>
		/// Same normalization as the server paths built in GetReviewedLocalPaths, so the two can be
		/// looked up against each other.
		/// </summary>
		private static String serverPathToUpper(PendingChange item)
		{
			return item.ServerItem.Replace('/', '\\').ToUpperInvariant();
		}
		private static String selectLocalItem(PendingChange item)
		{
			return item.LocalItem;
		}
		#endregion

		/// <summary>
		/// Verificate package loading and user authentication
		/// </summary>
		/// <returns>true if package was loaded and user authenticated, false otherwise</returns>
		private Boolean TryEnsureAuthenticated()
		{
			const Int32 timeout = 600;	// 60 sec
			const Int32 sleepInterval = 100;	// 0.1  sec
			Boolean result = false;

			var shell = ((IServiceProvider)this.PendingCheckin).GetService(typeof(Microsoft.VisualStudio.Shell.Interop.IVsShell)) as Microsoft.VisualStudio.Shell.Interop.IVsShell;
			if (shell != null)
			{
				var guid = new Guid(Constants.ToolWindowGuid);
				Microsoft.VisualStudio.Shell.Interop.IVsPackage package;

				var errorCode = shell.LoadPackage(ref guid, out package);
				if (errorCode == 0 && package != null)
				{
					if (!Storage.Instance.IsAuthenticated)
						Storage.Instance.GetData(false);

					// The loop ends early once the update finishes; if it times out, the result
					// depends only on whether authentication has completed by then.
					for (int i = 0; (Storage.Instance.IsInUpdate) && (i < timeout); i++)
						Thread.Sleep(sleepInterval);

					result = Storage.Instance.IsAuthenticated;
				}
			}
			return result;
		}
	}
}
