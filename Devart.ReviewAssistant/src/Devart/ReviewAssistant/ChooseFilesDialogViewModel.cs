using System.Collections.Generic;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The tree of the Choose Files dialog: one root node, the repository's root folder.
    /// </summary>
    public sealed class ChooseFilesDialogViewModel : ViewModelBase
    {
        public ChooseFilesDialogViewModel(TreeFolder rootFolder)
        {
            RootFolder = new FolderTreeViewModel(rootFolder, null);
            Nodes = new List<TreeNodeViewModelBase> { RootFolder };
        }

        public FolderTreeViewModel RootFolder { get; private set; }

        public IList<TreeNodeViewModelBase> Nodes { get; private set; }
    }
}
