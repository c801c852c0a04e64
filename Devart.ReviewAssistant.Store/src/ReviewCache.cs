using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// A review as the TFS check-in policy (Devart.ReviewAssistant.VisualStudio.StandardVcs) matches pending changes against it: the
    /// hashes of its local files when its author saved it, and whether it is known to be closed.
    /// </summary>
    [DataContract]
    public class ReviewCacheItem
    {
        [DataMember]
        public Guid[] RepositoryIds { get; set; }

        /// <summary>
        /// Keyed by the canonical lower-case local path.
        /// </summary>
        [DataMember]
        public Dictionary<string, byte[]> FilesHash { get; set; }

        [DataMember]
        public bool IsClosed { get; set; }

        [DataMember]
        public Guid ProjectId { get; set; }

        [DataMember]
        public int ReviewNumericId { get; set; }
    }

    /// <summary>
    /// The reviews requested for changes that the check-in policy found in a project's TFS
    /// repositories, kept in ReviewCache.xml in the user's application data folder.
    /// </summary>
    public static class ReviewCache
    {
        private static readonly string FileName = Path.Combine(ProductPaths.UserAppDataFolder, "ReviewCache.xml");
        private static readonly HashSet<Guid> resolvedInPolicyRepositories = new HashSet<Guid>();
        private static List<ReviewCacheItem> items;

        private static List<ReviewCacheItem> Items
        {
            get
            {
                if (items == null)
                    items = Load();
                return items;
            }
        }

        /// <summary>
        /// Marks repositories that the check-in policy found the pending changes in; only reviews
        /// of these repositories are cached.
        /// </summary>
        public static void AddResolvedInPolicyRepositories(List<Guid> repositoryIds)
        {
            resolvedInPolicyRepositories.UnionWith(repositoryIds);
        }

        public static ReviewCacheItem Find(Predicate<ReviewCacheItem> match)
        {
            return Items.Find(match);
        }

        /// <summary>
        /// Adds the hash of each existing file to files, keyed by its canonical lower-case path.
        /// </summary>
        public static void FillFileHashes(Dictionary<string, byte[]> files, string[] paths)
        {
            using (var sha = SHA1.Create())
            {
                foreach (string path in paths)
                {
                    if (!File.Exists(path))
                        continue;
                    using (var stream = File.OpenRead(path))
                        files[PathHelper.GetCanonicalFilePath(path, true)] = sha.ComputeHash(stream);
                }
            }
        }

        /// <summary>
        /// Caches a saved review of a repository the check-in policy resolved, with the hashes of
        /// its files in the repositories' working folders; an earlier entry of it is replaced.
        /// </summary>
        public static void Update(Review review)
        {
            var repositories = review.Repositories.Where(item => !item.IsDeleted && item.Repository != null).ToList();
            if (!repositories.Any(item => resolvedInPolicyRepositories.Contains(item.RepositoryId)))
                return;

            var paths = new List<string>();
            foreach (ReviewRepository reviewRepository in repositories)
            {
                string workingDirectory = reviewRepository.Repository.WorkingDirectory;
                if (string.IsNullOrEmpty(workingDirectory))
                    continue;
                foreach (ReviewEdition edition in reviewRepository.Editions)
                    paths.AddRange(edition.FileItems.Select(file => Path.Combine(workingDirectory, file.RelativePath)));
            }
            var filesHash = new Dictionary<string, byte[]>();
            FillFileHashes(filesHash, paths.Distinct().ToArray());

            Items.RemoveAll(item => item.ProjectId == review.ProjectId && item.ReviewNumericId == review.NumericId);
            Items.Add(new ReviewCacheItem
            {
                RepositoryIds = repositories.Select(item => item.RepositoryId).ToArray(),
                FilesHash = filesHash,
                ProjectId = review.ProjectId,
                ReviewNumericId = review.NumericId
            });
            Flush();
        }

        public static void Flush()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            using (var stream = File.Create(FileName))
                new DataContractSerializer(typeof(List<ReviewCacheItem>)).WriteObject(stream, Items);
        }

        /// <summary>
        /// An unreadable file counts as an empty cache.
        /// </summary>
        private static List<ReviewCacheItem> Load()
        {
            try
            {
                using (var stream = File.OpenRead(FileName))
                    return (List<ReviewCacheItem>)new DataContractSerializer(typeof(List<ReviewCacheItem>)).ReadObject(stream);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SerializationException)
            {
                return new List<ReviewCacheItem>();
            }
        }
    }
}
