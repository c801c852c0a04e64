namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A local file that shows a repository file, with its window title and the line to show.
    /// </summary>
    public class RepositoryFileInfo
    {
        /// <summary>
        /// No line to show until one is set.
        /// </summary>
        public RepositoryFileInfo()
        {
            LineIndex = -1;
        }

        public string FilePath { get; set; }

        public string Title { get; set; }

        public int LineIndex { get; set; }

        public bool NoActivate { get; set; }

        public bool IsTemporaryFile { get; set; }
    }
}
