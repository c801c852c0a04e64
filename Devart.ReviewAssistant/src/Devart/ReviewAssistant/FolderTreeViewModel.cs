/*
 * A folder node of a tree that builds its child view models from the folder model on the first
 * read of Children. A subfolder becomes another folder node and any other node a file node. The
 * list is then cached, so later changes to the model's children are not shown.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    public sealed class FolderTreeViewModel : TreeNodeViewModelBase
    {
        private List<TreeNodeViewModelBase> children;

        public FolderTreeViewModel(TreeFolder model, FolderTreeViewModel parent) : base(model, parent)
        {
        }

        public override ImageSource Image
        {
            get { return null; }
        }

        public override IList<TreeNodeViewModelBase> Children
        {
            get
            {
                if (children == null)
                {
                    children = new List<TreeNodeViewModelBase>();
                    foreach (TreeNode node in ((TreeFolder)Model).Children)
                    {
                        TreeFolder folder = node as TreeFolder;
                        if (folder != null)
                            children.Add(new FolderTreeViewModel(folder, this));
                        else
                            children.Add(new FileTreeViewModel((TreeFile)node, this));
                    }
                }
                return children;
            }
        }
    }
}
