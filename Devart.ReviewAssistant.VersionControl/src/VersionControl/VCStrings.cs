namespace Devart.ReviewAssistant.VersionControl.Localization
{
    /// <summary>
    /// Texts of the Git connection's messages.
    /// </summary>
    internal static class Strings
    {
        public const string GitClientCheckResultErrorMessage = "The working directory is not the root of its Git repository. Git reports the root {0}.";
        public const string CommonInvalidArgument_FileArray = "At least one revision must be given.";
        public const string VCOperationErrorCouldNotCreateVCOperation = "The output of the version control client could not be read: ";
        public const string ConnectionErrorFoundInMessage = "Check the network connection to the repository.";
    }
}

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Texts of the Mercurial connection's messages.
    /// </summary>
    internal static class ResourceIndices
    {
        public const string VCOutdatedRepositoryMessage = "The working directory is not the root of its Mercurial repository. Mercurial reports the root {0}.";
        public const string VCRegistryNotFoundByPathErrorMessage = "The Mercurial client was not found. {0}";
        public const string VCWorkingDirectoryWasMovedOrDeleted = "The working directory of the repository was moved or deleted.";
    }

    /// <summary>
    /// Texts of the Perforce connection's messages.
    /// </summary>
    internal static class ReviewAssistantStrings
    {
        public const string PerforceClientWorkspaceErrorMsg = "No Perforce client workspace has its root in {0}.";
        public const string UndefinedRevisionList = "At least one revision must be given.";
    }
}

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Stand-in for the table of hidden error texts: the texts are hidden from readers of this code,
    /// so the stand-in decodes nothing and returns each key itself as its text.
    /// </summary>
    internal static class ErrorMessages
    {
        internal static class Global
        {
            public const string b047367dc9 = "b047367dc9";
            public const string ced8afdfa5 = "ced8afdfa5";
            public const string f353f5f63e = "f353f5f63e";
            public const string f3ce745ba1 = "f3ce745ba1";
            public const string f5208ce9b1 = "f5208ce9b1";
            public const string fd7dc34f56 = "fd7dc34f56";
        }
    }
}
