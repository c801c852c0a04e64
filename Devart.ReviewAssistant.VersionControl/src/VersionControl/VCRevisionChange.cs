using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Represents a change of a single file within a revision.
    /// </summary>
    public class VCRevisionChange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VCRevisionChange"/> class.
        /// </summary>
        /// <param name="relativeFilePath">The relative path of the changed file.</param>
        /// <param name="changeType">The type of the change.</param>
        public VCRevisionChange(string relativeFilePath, FileItemOperation changeType)
        {
            // Values are fixed at construction. To rebase the path onto another repository, a new
            // instance is built.
            RelativeFilePath = relativeFilePath;
            ChangeType = changeType;
        }

        /// <summary>
        /// Gets the relative path of the changed file.
        /// </summary>
        public string RelativeFilePath { get; private set; }

        /// <summary>
        /// Gets the type of the change.
        /// </summary>
        public FileItemOperation ChangeType { get; private set; }
    }
}
