using System;
using System.Collections.Generic;
using System.Linq;

using Devart.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Represents a set of revisions and their file changes on the versioning control system.
    /// </summary>
    public class VCRevisionChangeSet
    {
        private IList<VCRevision> revisions;
        private IList<VCRevisionChange> changes;

        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevisionChangeSet"/> class.
        /// </summary>
        /// <param name="revisions">The collection of revisions.</param>
        /// <param name="changes">The collection of file changes.</param>
        public VCRevisionChangeSet(IList<VCRevision> revisions, IList<VCRevisionChange> changes)
        {
            RevisionsInternal(revisions);
            ChangesInternal(changes);
        }

        /// <summary>
        /// Gets the collection with revisions.
        /// </summary>
        public IList<VCRevision> Revisions
        {
            get
            {
                return this.revisions;
            }
        }

        // Use safe property accesor.
        private void RevisionsInternal(IList<VCRevision> value)
        {
            revisions = value;
        }

        /// <summary>
        /// Gets the collection with file changes.
        /// </summary>
        public IList<VCRevisionChange> Changes
        {
            get
            {
                return changes;
            }
        }

        // Use safe property accesor.
        private void ChangesInternal(IList<VCRevisionChange> value)
        {
            changes = value;
        }

        /// <summary>
        /// Splits this instance in several VCRevisionChangeSet instances according to the specified repositories.
        /// <param name="mainRepositoryId">The identifier of the main repository (to be processed by default).</param>
        /// <param name="repositories">The repositories to split changeset by.</param>
        /// Splitting is done in a following way:
        /// Find repository with a minimum remote path length which matches the beginning of the full path of the changed file.
        /// If each changed file will be included in all repository changesets, then remove redundant changesets.
        /// For example, if revisions are (D:/Client/ProjectA/Subproject/MyFile.cs, D:/Client/ProjectA) and
        /// repositories are (D:/Client/ProjectA/Subproject, D:/Client/ProjectA).
        /// First, each repository will contain a full changeset. Changeset for ".../Subproject" repository will
        /// be reduced to (Subproject/MyFile.cs), since ".../Subproject" is a longer substring of
        /// "D:/Client/ProjectA/Subproject/MyFile.cs". For "ProjectA" repository, "MyFile" name will not be added,
        /// since it matches ".../Subproject". Since file "MyFile.cs" could not be included in any repository, each repository will
        /// contain it in the changeset.
        /// </summary>
        public Dictionary<Guid, VCRevisionChangeSet> SplitByRepositories(Guid mainRepositoryId, List<Repository> repositories)
        {
            // With fewer than two repositories no split happens, and this same instance is
            // returned under the main id even if that id is not in the list.
            if (repositories.Count < 2)
            {
                return new Dictionary<Guid, VCRevisionChangeSet> { { mainRepositoryId, this } };
            }

            // Initialize the changesets collection for each repository with the same set of revisions.
            Dictionary<Guid, VCRevisionChangeSet> result = repositories.ToDictionary(
                e => e.Id,
                e => new VCRevisionChangeSet(new List<VCRevision>(Revisions), new List<VCRevisionChange>()));
            string mainDirectory = String.Empty;

            // Get remote paths in reverse length order.
            List<KeyValuePair<string, Guid>> remotePathList = repositories.ConvertAll(
                e =>
                {
                    // Paths are normalized to backslashes with a trailing separator, so "a/b"
                    // becomes "a\b\". An empty remote directory throws IndexOutOfRangeException at
                    // the indexer.
                    var remoteDirectory = e.Info.RemoteDirectory.Replace('/', '\\');
                    if (remoteDirectory[remoteDirectory.Length - 1] != '\\')
                    {
                        remoteDirectory += '\\';
                    }
                    if (e.Id == mainRepositoryId)
                    {
                        mainDirectory = remoteDirectory;
                    }
                    return new KeyValuePair<string, Guid>(remoteDirectory, e.Id);
                });
            // Longer paths sort first, so with "D:\A\Sub\" and "D:\A\" the nested repository is
            // tried first.
            remotePathList.Sort((e, p) => -e.Key.Length.CompareTo(p.Key.Length));

            // Distribute changes among all repositories.
            foreach (VCRevisionChange revisionChange in Changes)
            {
                VCRevisionChange change = revisionChange;
                Guid applicableRepositoryId = mainRepositoryId;

                // Only paths starting with svn:\\ are redistributed. Every other change stays with
                // the main repository.
                if (change.RelativeFilePath.StartsWith(@"svn:\\"))
                {
                    // If the changed file path is a remote document, we find the most suitable repository for it.
                    // At first, we create a full path of the changed file.
                    var absoluteFileUri = PathHelper.GetAbsolutePath(mainDirectory, change.RelativeFilePath);

                    // Then, bypass all repositories in order of decreasing remote directory path length.
                    for (int i = 0; i < remotePathList.Count; i++)
                    {
                        string remoteDirectory = remotePathList[i].Key;
                        Guid repositoryId = remotePathList[i].Value;
                        // The main repository is skipped because it is the default target when no
                        // other repository matches.
                        if (repositoryId == mainRepositoryId)
                        {
                            continue;
                        }

                        string relativeToRepositoryFilePath = PathHelper.GetRelativePath(remoteDirectory, absoluteFileUri);

                        // If this repository path is of the match, then build a new relative path for him.
                        if (relativeToRepositoryFilePath.Length < change.RelativeFilePath.Length)
                        {
                            change = new VCRevisionChange(relativeToRepositoryFilePath, change.ChangeType);

                            // Remember that this change should be placed into this repository revision changeset.
                            applicableRepositoryId = repositoryId;
                        }
                    }
                }

                // Add this change to the specific repository changeset.
                result[applicableRepositoryId].Changes.Add(change);
            }

            // Remove all changesets with no changes.
            List<Guid> changesetsForRemoval = result.Where(e => e.Value.Changes.Count == 0).Select(e => e.Key).ToList();
            foreach (Guid id in changesetsForRemoval)
            {
                result.Remove(id);
            }

            return result;
        }
    }
}
