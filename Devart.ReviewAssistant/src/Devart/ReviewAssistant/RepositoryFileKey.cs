/*
 * Identifies one repository file at one revision, plus a flag for showing comments from every
 * revision. All fields are set once in the constructors, and equality compares all four fields, so
 * the key can index dictionaries and sets.
 */
namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A file of a repository at a revision; an empty revision means the working copy.
    /// </summary>
    public class RepositoryFileKey
    {
        /// <summary>
        /// Defaults the flag to false, so the key shows only the comments of its own revision.
        /// </summary>
        public RepositoryFileKey(string workingDirectory, string relativePath, string revision)
            : this(workingDirectory, relativePath, revision, false)
        {
        }

        public RepositoryFileKey(string workingDirectory, string relativePath, string revision, bool showCommentsFromAllRevisions)
        {
            WorkingDirectory = workingDirectory;
            RelativePath = relativePath;
            Revision = revision;
            ShowCommentsFromAllRevisions = showCommentsFromAllRevisions;
        }

        public string WorkingDirectory { get; private set; }

        public string RelativePath { get; private set; }

        public string Revision { get; private set; }

        public bool ShowCommentsFromAllRevisions { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as RepositoryFileKey;
            // String == compares ordinally and case-sensitively, so "C:\Repo" and "c:\repo" give
            // different keys; two null fields count as equal.
            return other != null && WorkingDirectory == other.WorkingDirectory && RelativePath == other.RelativePath &&
                Revision == other.Revision && ShowCommentsFromAllRevisions == other.ShowCommentsFromAllRevisions;
        }

        public override int GetHashCode()
        {
            // The flag is left out of the hash, so keys that differ only in it share a hash but
            // stay unequal. XOR is order-blind: swapping the directory and path values gives the
            // same hash.
            return (WorkingDirectory ?? string.Empty).GetHashCode() ^ (RelativePath ?? string.Empty).GetHashCode() ^ (Revision ?? string.Empty).GetHashCode();
        }
    }
}
