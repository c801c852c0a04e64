/*
 * Maps file paths to the project repositories that contain them and yields FileItemPath values
 * holding the repository, an optional review, a relative path, a revision id and a
 * show-all-comments flag. A cache keyed by canonical path, filled by AddFileItemPath and updated
 * by AssociateWithReview, is consulted first. Otherwise the repositories' working directories are
 * scanned, favouring a preferred project and, on request, falling back to deleted repositories. A
 * separate overload maps server-side paths, such as SVN and Git remote paths or TFS server paths,
 * to relative paths and resolves a display revision id through a version-control connection. All
 * callers share one instance through Instance.
 */
using System;
using System.Collections.Generic;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    public class FileItemPathService
    {
        /// <summary>
        /// Keys come from GetCanonicalFilePath(path, true), so different spellings of the same file
        /// share one entry; entries hold only ids, which are resolved against Storage on each
        /// lookup.
        /// </summary>
        private readonly Dictionary<string, CacheEntry> cache;

        private FileItemPathService()
        {
            this.cache = new Dictionary<string, CacheEntry>();
        }

        public static FileItemPathService Instance = new FileItemPathService();

        public string GetFilePath(Project project, string filePath, bool includeRemovedRepositories)
        {
            string revisionId;
            return GetFilePath(project, filePath, includeRemovedRepositories, out revisionId);
        }

        public string GetFilePath(Project project, string filePath, bool includeRemovedRepositories, out string revisionId)
        {
            // Both outputs stay null when no repository matches; otherwise the absolute path is
            // the repository's working directory combined with the relative path.
            revisionId = null;
            string absolutePath = null;
            FileItemPath path = GetFileItemPath(project, filePath, includeRemovedRepositories);
            if (path != null)
            {
                revisionId = path.RevisionId;
                absolutePath = PathHelper.GetAbsolutePath(path.Repository.WorkingDirectory, path.RelativePath);
            }
            return absolutePath;
        }

        public FileItemPath GetFileItemPath(Project project, string filePath, bool includeRemovedRepositories)
        {
            if (project == null)
                return null;

            // The single project passed in is also the preferred one, so only its repositories are
            // searched.
            return FindFileItemPath(new Project[] { project }, project.Id, filePath, includeRemovedRepositories);
        }

        public FileItemPath GetFileItemPath(Guid preferredProject, string filePath, bool includeRemovedRepositories)
        {
            // Searches every active project, giving priority to the one whose id is
            // preferredProject.
            return FindFileItemPath(AccessHelper.AllActiveProjects(), preferredProject, filePath, includeRemovedRepositories);
        }

        public FileItemPath GetFileItemPath(Project project, string repositoryPath, RepositoryType repositoryType, string displayRevisionId)
        {
            // Only non-deleted repositories of the requested type are tried, each through its own
            // connection, which is disposed after use.
            if (project == null)
                return null;

            FileItemPath bestFileItemPath = null;

            foreach (var repository in project.Repositories)
            {
                if (!repository.IsDeleted && (repository.Info.Type == repositoryType))
                {
                    string relativePath;
                    if (IsPathInRepository(repository, repositoryPath, out relativePath))
                    {
                        using (VCConnection connection = VCConnectionFactory.CreateConnection(repository))
                        {
                            var revisionIdResult = connection.GetRevisionId(displayRevisionId);

                            // A repository that cannot resolve the display revision id is skipped
                            // even if the path matched it.
                            if (revisionIdResult.ResultType != VCOperationResultType.Success)
                                continue;

                            // remember the matched repository; a longer working directory wins
                            if ((bestFileItemPath == null)
                                || (repository.WorkingDirectory.Length > bestFileItemPath.Repository.WorkingDirectory.Length))
                            {
                                string revisionId = revisionIdResult.Value;
                                bestFileItemPath = new FileItemPath(repository, null, relativePath, revisionId, false);
                            }
                        }
                    }
                }
            }

            return bestFileItemPath;
        }

        public bool IsPathInRepository(Repository repository, string path, out string relativePath)
        {
            // On any false return relativePath stays null; a null or empty path never matches.
            relativePath = null;

            if (string.IsNullOrEmpty(path))
                return false;

            switch (repository.Info.Type)
            {
                case RepositoryType.SVN:
                    // SVN: the host gets a trailing slash, so a host of root/trunk and a path of
                    // root/trunk/src/a.cs give the relative path src\a.cs; a path that does not
                    // start with the host is tried as a local path under the working directory.
                    string repositoryHost = repository.Info.Host;

                    if (repositoryHost.Length > 0)
                        if (repositoryHost[repositoryHost.Length - 1] != '/')
                            repositoryHost = repositoryHost + '/';

                    if (path.StartsWith(repositoryHost, StringComparison.OrdinalIgnoreCase))
                    {
                        relativePath = path.Substring(repositoryHost.Length).Replace('/', '\\');
                        return true;
                    }
                    else
                        if (PathHelper.IsPathInDirectory(path, repository.WorkingDirectory))
                        {
                            relativePath = PathHelper.GetRelativePath(repository.WorkingDirectory, path);
                            return true;
                        }
                    break;

                case RepositoryType.TFS:
                    // TFS: for a server path such as \Proj\src\a.cs the text between the first two
                    // backslashes (Proj) must equal, ignoring case, the last folder of the working
                    // directory, for example C:\work\Proj\ after its trailing backslash is
                    // trimmed; the result is src\a.cs.
                    if ((path[0] == '\\'))
                    {
                        int pathStartIndex = path.IndexOf('\\', 1);
                        // An index greater than 1 requires a non-empty root folder name; a path
                        // like \\x is rejected.
                        if (pathStartIndex > 1)
                        {
                            string rootFolder = path.Substring(1, pathStartIndex - 1);

                            string workingDirectory = repository.WorkingDirectory;
                            if (workingDirectory[workingDirectory.Length - 1] == '\\')
                                workingDirectory = workingDirectory.Substring(0, workingDirectory.Length - 1);

                            int lastSlashIndex = workingDirectory.LastIndexOf('\\');
                            if (lastSlashIndex > 0)
                            {
                                string foundFolder = workingDirectory.Substring(lastSlashIndex + 1);
                                if (string.Equals(foundFolder, rootFolder, StringComparison.OrdinalIgnoreCase))
                                {
                                    relativePath = path.Substring(pathStartIndex + 1);
                                    return true;
                                }
                            }
                        }
                    }
                    break;

                case RepositoryType.Git:
                    // Git: same prefix match as SVN, against the remote directory, but with no
                    // fallback to the working directory.
                    string remoteDirectory = repository.Info.RemoteDirectory;

                    if (remoteDirectory.Length > 0)
                        if (remoteDirectory[remoteDirectory.Length - 1] != '/')
                            remoteDirectory = remoteDirectory + '/';

                    if (path.StartsWith(remoteDirectory, StringComparison.OrdinalIgnoreCase))
                    {
                        relativePath = path.Substring(remoteDirectory.Length).Replace('/', '\\');
                        return true;
                    }
                    break;

                default:
                    // Any other repository type matches only local paths inside its working
                    // directory.
                    if (PathHelper.IsPathInDirectory(path, repository.WorkingDirectory))
                    {
                        relativePath = PathHelper.GetRelativePath(repository.WorkingDirectory, path);
                        return true;
                    }
                    break;
            }

            return false;
        }

        public void AddFileItemPath(string filePath, FileItemPath fileItemPath)
        {
            // An existing entry for the same canonical path is replaced; FromFileItemPath throws
            // if fileItemPath or its repository is null.
            var canonicalPath = PathHelper.GetCanonicalFilePath(filePath, true);
            this.cache[canonicalPath] = CacheEntry.FromFileItemPath(fileItemPath);
        }

        public void RemoveFileItemPath(string filePath)
        {
            this.cache.Remove(PathHelper.GetCanonicalFilePath(filePath, true));
        }

        public void AssociateWithReview(IEnumerable<string> filePaths, Review review)
        {
            // Only paths already in the cache are updated; others are ignored. A null review
            // clears the association while the other fields are kept.
            foreach (var filePath in filePaths)
            {
                string fullPath = PathHelper.GetCanonicalFilePath(filePath, true);
                CacheEntry fileItemPath;
                // The constructor takes the revision id before the relative path; the entry is
                // replaced rather than edited because its setters are private.
                if (this.cache.TryGetValue(fullPath, out fileItemPath))
                    this.cache[fullPath] = new CacheEntry(fileItemPath.GetRepositoryId(), (review != null) ? (Guid?)review.Id : null, fileItemPath.GetRevisionId(), fileItemPath.GetRelativePath(), fileItemPath.GetShowAllComments());
            }
        }

        private FileItemPath FindFileItemPath(IEnumerable<Project> projects, Guid preferredProject, string filePath, bool includeRemovedRepositories)
        {
            CacheEntry pathInfo;
            string canonicalPath = PathHelper.GetCanonicalFilePath(filePath, true);
            // A cached entry is used only while its repository still exists in storage; otherwise
            // the path falls through to a scan.
            if (this.cache.TryGetValue(canonicalPath, out pathInfo))
            {
                IStorageContext storage = Storage.Instance;
                Repository repository = storage.Repositories.GetItemById(pathInfo.GetRepositoryId());
                if (repository != null)
                    return new FileItemPath(repository, pathInfo.GetReviewId().HasValue ? storage.Reviews.GetItemById(pathInfo.GetReviewId().Value) : null, pathInfo.GetRelativePath(), pathInfo.GetRevisionId(), pathInfo.GetShowAllComments());
            }

            // Check for /temp folder
            if (PathHelper.IsInTempDirectory(filePath))
                return null;

            filePath = PathHelper.GetActualPathName(filePath);

            // The first pass looks only at non-deleted repositories; a second pass over deleted
            // ones runs only when includeRemovedRepositories is true.
            bool forRemoved = false;
            while (true)
            {
                FileItemPath fileItemPath = null;
                foreach (var project in projects)
                {
                    if (project == null)
                        continue;

                    foreach (var repository in project.Repositories)
                    {
                        // Once a match is found, only the preferred project may replace it
                        if ((fileItemPath != null) && (repository.ProjectId != preferredProject))
                            continue;

                        if (repository.IsDeleted != forRemoved)
                            continue;

                        if (PathHelper.IsPathInDirectory(filePath, repository.WorkingDirectory))
                        {
                            // Scan results carry no review, an empty revision id and the
                            // show-all-comments flag off.
                            fileItemPath = new FileItemPath(repository, null, PathHelper.GetRelativePath(repository.WorkingDirectory, filePath), string.Empty, false);
                            if (repository.ProjectId == preferredProject)
                                break;
                        }
                    }
                    
                    // The search returns after the first project that yields any match, so later
                    // projects are not examined.
                    if (fileItemPath != null)
                        return fileItemPath;
                }

                // Example: with includeRemovedRepositories false, null is returned after the first
                // pass; with true, one more pass runs with forRemoved set, then null.
                if (!includeRemovedRepositories || forRemoved)
                    return null;

                forRemoved = true;
            }
        }

        /// <summary>
        /// Cached mapping stored by ids; the private setters fix its values at construction.
        /// </summary>
        private sealed class CacheEntry
        {
            private Guid repositoryId;
            private Guid? reviewId;
            private string relativePath;
            private string revisionId;
            private bool showAllComments;

            public CacheEntry(Guid repository, Guid? review, string revisionId, string relativePath, bool isShowAllComments)
            {
                this.SetRepositoryId(repository);
                this.SetReviewId(review);
                this.SetRevisionId(revisionId);
                this.SetRelativePath(relativePath);
                this.SetShowAllComments(isShowAllComments);
            }

            public Guid GetRepositoryId()
            {
                return this.repositoryId;
            }
            private void SetRepositoryId(Guid value)
            {
                this.repositoryId = value;
            }

            public Guid? GetReviewId()
            {
                return this.reviewId;
            }
            private void SetReviewId(Guid? value)
            {
                this.reviewId = value;
            }

            public string GetRelativePath()
            {
                return this.relativePath;
            }
            private void SetRelativePath(string value)
            {
                this.relativePath = value;
            }

            public string GetRevisionId()
            {
                return this.revisionId;
            }
            private void SetRevisionId(string value)
            {
                this.revisionId = value;
            }

            public bool GetShowAllComments()
            {
                return this.showAllComments;
            }
            private void SetShowAllComments(bool value)
            {
                this.showAllComments = value;
            }

            public static CacheEntry FromFileItemPath(FileItemPath fileItemPath)
            {
                // A null path throws ArgumentNullException and a path with no repository throws
                // ArgumentException; the review id is kept only when a review is present.
                if (fileItemPath == null)
                    throw new ArgumentNullException("fileItemPath");
                if (fileItemPath.Repository == null)
                    throw new ArgumentException("fileItemPath");
                Guid repository = fileItemPath.Repository.Id;
                Guid? review;
                if (fileItemPath.Review != null)
                    review = fileItemPath.Review.Id;
                else
                    review = null;
                return new CacheEntry(repository, review, fileItemPath.RevisionId, fileItemPath.RelativePath, fileItemPath.ShowAllComments);
            }
        }
    }
}
