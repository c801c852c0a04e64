/*
 * Copies repository revisions and working-directory files into uniquely named files in the system
 * temp folder, then watches them with a document observer and registers each one with
 * FileItemPathService so an opened document can be traced back to its repository item. When the
 * observer reports a file closed, the handler copies an edited working copy back to its source. A
 * temporary file is deleted after a ten-second dispatcher delay unless it was reopened, in which
 * case it is watched again. A dictionary keyed by two repository keys plus a diff flag records
 * groups of temp files, and closing any member of a group drops the whole entry. Initialize
 * creates the single instance, and Deinitialize disposes its observer and clears it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using System.IO;
using System.Threading.Tasks;
using System.Text;

namespace Devart.ReviewAssistant
{
	public class VCDownloadService : IDisposable
	{
		/// <summary>
		/// Gives the base observer the on-disk path to watch for each ObservedFile.
		/// </summary>
		private sealed class FileObserver : DocumentObserver<ObservedFile>
		{
			protected override string GetFilePath(ObservedFile param)
			{
				return param.GetPath();
			}
		}

		/// <summary>
		/// Immutable record of a watched file; the two-argument constructor leaves sourcePath null,
		/// so the close handler skips copy-back, and isTemporary decides whether the file is
		/// deleted after it closes.
		/// </summary>
		private sealed class ObservedFile
		{
			private readonly string path;
			private readonly string sourcePath;
			private readonly DateTime lastWriteTime;
			private readonly bool isTemporary;

			public ObservedFile(string filePath, bool closeDelayed)
			{
				path = filePath;
				isTemporary = closeDelayed;
			}

			public ObservedFile(string filePath, string originalFilePath, DateTime lastWriteTime, bool closeDelayed)
			{
				path = filePath;
				sourcePath = originalFilePath;
				this.lastWriteTime = lastWriteTime;
				isTemporary = closeDelayed;
			}

			public string GetPath()
			{
				return path;
			}

			public string GetSourcePath()
			{
				return sourcePath;
			}

			public DateTime GetLastWriteTime()
			{
				return lastWriteTime;
			}

			public bool IsTemporary()
			{
				return isTemporary;
			}
		}

		/// <summary>
		/// Key for tempFilesStorage; the dictionary's default comparer uses this IEquatable Equals,
		/// and the XOR hash treats a null key as 0.
		/// </summary>
		private sealed class TempFileAssociationKey : IEquatable<TempFileAssociationKey>
		{
			public TempFileAssociationKey(RepositoryFileKey key1, RepositoryFileKey key2, bool isExplicitDiff)
			{
				Key1 = key1;
				Key2 = key2;
				IsExplicitDiff = isExplicitDiff;
			}

			public RepositoryFileKey Key1 { get; private set; }
			public RepositoryFileKey Key2 { get; private set; }
			public bool IsExplicitDiff { get; private set; }

			#region IEquatable<TempFileAssociationKey> Members

			public bool Equals(TempFileAssociationKey other)
			{
				return
					other != null &&
					RepositoryFileKey.Equals(Key1, other.Key1) &&
					RepositoryFileKey.Equals(Key2, other.Key2) &&
					IsExplicitDiff == other.IsExplicitDiff;
			}

			public override int GetHashCode()
			{
				return
					IsExplicitDiff.GetHashCode() ^
					(Key1 != null ? Key1.GetHashCode() : 0) ^
					(Key2 != null ? Key2.GetHashCode() : 0);
			}

			#endregion
		}


		private readonly FileObserver fileObserver;
		/// <summary>
		/// Maps each association key to its group of temp file paths; re-associating the same key
		/// replaces the group, and closing any path in it removes the entry.
		/// </summary>
		private Dictionary<TempFileAssociationKey, string[]> tempFilesStorage;

		/// <summary>
		/// Null until Initialize runs and again after Deinitialize.
		/// </summary>
		private static VCDownloadService instance;

		private VCDownloadService()
		{
			fileObserver = new FileObserver();
			// Each step inside is wrapped in try/catch, so a failure in copy-back or timer setup
			// still lets RemoveFileItemPath run at the end.
			fileObserver.FileClosed += (a, b) =>
			{
				var param = b.Param;
				var file = param.GetPath();
				try
				{
					//copy the file back to its source if it was changed
					try
					{
						// Copy-back happens only for working copies, which have a source path, and
						// only when the temp file's write time differs from the time recorded when
						// watching began, meaning it was saved in the editor.
						if (!string.IsNullOrEmpty(param.GetSourcePath()) && param.GetLastWriteTime() != File.GetLastWriteTime(param.GetPath()))
							File.Copy(param.GetPath(), param.GetSourcePath(), true);
					}
					catch { }
					if (param.IsTemporary())
					{
						//wait 10 sec and delete the file if it was not opened again
						var timer = new DispatcherTimer(DispatcherPriority.Background);
						timer.Interval = TimeSpan.FromSeconds(10);
						timer.Tick += (tA, tB) =>
						{
							// Stopped first so the delayed check runs once per close.
							timer.Stop();
							var service = GlobalServiceProvider.GetService<IDocumentObserver>();
							if (service.IsFileOpen(file))
							{
								// The file was reopened within the delay, so it is watched again
								// with the same record and the next close repeats this cycle.
								fileObserver.Observe(param);
							}
							else
							{
								// Deletion runs on a worker task and any error from File.Delete is
								// ignored, while the association removal below runs at once on the
								// dispatcher thread.
								Task.Factory.StartNew(() =>
									{
										try
										{
											File.Delete(file);
										}
										catch { }
									});
								RemoveTempFilesAssociation(file);
							}
						};
						timer.Start();
					}
					else
					{
						// Non-temporary files, such as those from AssociateRepositoryFile, are
						// never deleted; they are only dropped from their temp-file groups.
						RemoveTempFilesAssociation(file);
					}
				}
				catch { }
				// Runs on every close, right away, even when deletion is still pending on the
				// timer.
				FileItemPathService.Instance.RemoveFileItemPath(file);
			};

			tempFilesStorage = new Dictionary<TempFileAssociationKey, string[]>();
		}

		public static VCDownloadService Instance
		{
			get { return instance; }
		}

		private static void SetInstance(VCDownloadService value)
		{
			instance = value;
		}

		/// <summary>
		/// A second call keeps the existing instance.
		/// </summary>
		public static void Initialize()
		{
			if (Instance == null)
			{
				SetInstance(new VCDownloadService());
			}
		}

		public static void Deinitialize()
		{
			if (Instance != null)
			{
				((IDisposable)Instance).Dispose();
				SetInstance(null);
			}
		}

		#region API

		/// <summary>
		///Associates repository file (filePath) with local copy of this file (downloaded) to monitor if this file was changed.
		/// </summary>
		/// <param name="repositoryType">Type of the repository</param>
		/// <param name="filePath">Path to repository file (downloaded)</param>
		/// <param name="repositoryFilePath">Relative path of the file in a repoository</param>
		/// <param name="revisionId">Revision Id</param>
		public void AssociateRepositoryFile(RepositoryType repositoryType, string filePath, string repositoryFilePath, string revisionId)
		{
			// A file is watched only if it exists and an item path can be resolved for the current
			// project; otherwise the call does nothing. It is observed as non-temporary, so
			// closing it never deletes it.
			if (File.Exists(filePath))
			{
				var fileItemPath = FileItemPathService.Instance.GetFileItemPath(Storage.Instance.CurrentProject, repositoryFilePath, repositoryType, revisionId);
				if (fileItemPath != null)
				{
					fileObserver.Observe(new ObservedFile(filePath, false));
					FileItemPathService.Instance.AddFileItemPath(filePath, fileItemPath);
				}
			}
		}

		/// <summary>
		/// Picks a free temp name, downloads the revision into it, and on success watches it as
		/// temporary and registers its item path. The result is true whenever the download reports
		/// success. A connection created here is disposed in finally, but a caller's connection is
		/// not. InvalidOperationException is thrown when no connection can be made.
		/// </summary>
		public bool GetTempFile(VCConnection vcConnection, Repository repository, Review review, RepositoryFileKey fileKey, out string targetFilePath)
		{
			targetFilePath = null;
			var tempFolder = Path.GetTempPath();

			var guid = GuidHelper.NewGuid().ToString().Replace("-", "");

			const string pattern = "{0}_{1}_{2}";

			// Characters in the revision text that are invalid in paths become '#'.
			char[] invalidPathChars = Path.GetInvalidPathChars();
			var revisionBuilder = new StringBuilder();
			string revision = RevisionDisplayHelper.GetRevisionStr(fileKey.Revision, true, false);
			for (int i = 0; i < revision.Length; i++)
			{
				char ch = revision[i];
				if (Array.IndexOf(invalidPathChars, ch) >= 0)
					revisionBuilder.Append('#');
				else
				{
					revisionBuilder.Append(ch);
				}
			}
			for (int i = 4; i <= guid.Length; i++)
			{
				targetFilePath = Path.Combine(tempFolder, string.Format(pattern, revisionBuilder.ToString(), guid.Substring(0, i), PathHelper.GetLastPart(fileKey.RelativePath)));
				if (!File.Exists(targetFilePath))
					break;
			}
			bool needDisposeConnection = vcConnection == null;
			if (needDisposeConnection)
			{
				vcConnection = VCConnectionFactory.CreateConnection(repository);
			}
			if (vcConnection == null)
			{
				throw new InvalidOperationException("Internal error: cannot create connection to repository");
			}
			try
			{
				var result = vcConnection.DownloadFileTo(fileKey.RelativePath, fileKey.Revision, targetFilePath) == VCOperationResultType.Success;
				if (result)
				{
					// The file is watched and registered only if the download actually produced
					// it.
					if (File.Exists(targetFilePath))
					{
						fileObserver.Observe(new ObservedFile(targetFilePath, true));
						var fileItemPath = new FileItemPath(
							repository,
							review,
							fileKey.RelativePath,
							fileKey.Revision,
							fileKey.ShowCommentsFromAllRevisions);
						FileItemPathService.Instance.AddFileItemPath(targetFilePath, fileItemPath);
					}
				}
				return result;
			}
			finally { if (needDisposeConnection) vcConnection.Dispose(); }
		}

		public void RemoveAssociation(string filePath)
		{
			FileItemPathService.Instance.RemoveFileItemPath(filePath);
		}

		public bool GetTempWorkingFile(FileItem fileItem, out string targetFilePath)
		{
			return GetTempWorkingFile(fileItem.ReviewRepository.Repository, fileItem.ReviewRepository.Review,
				fileItem.RelativePath, out targetFilePath);
		}

		public bool GetTempWorkingFile(Repository repository, Review review, string relativeFilePath, out string targetFilePath)
		{
			targetFilePath = null;
			var guid = GuidHelper.NewGuid().ToString().Replace("-", "");

			const string pattern = "working_{0}_{1}";

			for (int i = 4; i <= guid.Length; i++)
			{
				targetFilePath = Path.Combine(Path.GetTempPath(), string.Format(pattern, guid.Substring(0, i), PathHelper.GetLastPart(relativeFilePath)));
				if (!File.Exists(targetFilePath))
					break;
			}
			var localFilePath = PathHelper.GetAbsolutePath(repository.WorkingDirectory, relativeFilePath);
			//copying local file to temp dir
			try
			{
				File.Copy(localFilePath, targetFilePath);
			}
			catch { }
			if (File.Exists(targetFilePath))
			{
				fileObserver.Observe(new ObservedFile(targetFilePath, localFilePath, File.GetLastWriteTime(localFilePath), true));
				FileItemPathService.Instance.AddFileItemPath(targetFilePath,
					new FileItemPath(repository, review, relativeFilePath, null, true));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds or replaces the group for this key; params allows any number of paths, including
		/// none.
		/// </summary>
		public void AssociateTempFiles(RepositoryFileKey baseFileKey, RepositoryFileKey fileKey, bool isDiff, params string[] filePaths)
		{
			var tempFilesKey = new TempFileAssociationKey(baseFileKey, fileKey, isDiff);
			tempFilesStorage[tempFilesKey] = filePaths; //add or replace
		}

		/// <summary>
		/// Tries the explicit-diff entry first and falls back to the non-diff entry only when
		/// isExplicitDiff is false. For example, if only (A, B, false) is stored, a query with true
		/// returns null and a query with false returns its group. The result is null when nothing
		/// matches.
		/// </summary>
		public string[] GetAssociatedTempFiles(RepositoryFileKey baseFileKey, RepositoryFileKey fileKey, bool isExplicitDiff)
		{
			string[] files;
			if (tempFilesStorage.TryGetValue(new TempFileAssociationKey(baseFileKey, fileKey, true), out files))
				return files;
			if (isExplicitDiff)
				return null;
			tempFilesStorage.TryGetValue(new TempFileAssociationKey(baseFileKey, fileKey, false), out files);
			return files;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Explicit interface implementation, so it is reached through a cast as in Deinitialize;
		/// only the observer is disposed, and tempFilesStorage is left as is.
		/// </summary>
		void IDisposable.Dispose()
		{
			fileObserver.Dispose();
		}

		#endregion

		/// <summary>
		/// Keys are collected first and removed after the loop, because changing a Dictionary while
		/// enumerating it throws. Every group containing a path equal to filePath, by
		/// PathHelper.PathsAreEqual, is removed whole.
		/// </summary>
		private void RemoveTempFilesAssociation(string filePath)
		{
			var removed = new List<TempFileAssociationKey>();
			foreach (var kvp in tempFilesStorage)
			{
				foreach (var tempPath in kvp.Value)
				{
					if (PathHelper.PathsAreEqual(filePath, tempPath))
					{
						removed.Add(kvp.Key);
						break;
					}
				}
			}
			foreach (var key in removed)
			{
				tempFilesStorage.Remove(key);
			}
		}
	}
}
