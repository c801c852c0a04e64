using Devart.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Shows the differences of two files in the IDE's comparison window.
    /// </summary>
    public interface IDiffExecutor
    {
        event ParamEventHandler<RepositoryFileInfo, RepositoryFileInfo> DiffShown;

        void ShowDiff(string diffTitle, RepositoryFileInfo baseFile, RepositoryFileInfo file);
    }
}
