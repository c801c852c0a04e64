/*
 * Represents a file as a leaf node in the tree by wrapping a TreeFile beneath its parent folder
 * node.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    public sealed class FileTreeViewModel : TreeNodeViewModelBase
    {
        public FileTreeViewModel(TreeFile model, FolderTreeViewModel parent) : base(model, parent)
        {
        }

        public override ImageSource Image
        {
            get
            {
                // File nodes supply no icon image.
                return null;
            }
        }

        public TreeFile Model
        {
            // Casts the base model back to TreeFile; the cast throws InvalidCastException if the
            // base holds another type.
            get { return (TreeFile)base.Model; }
        }

        public override IList<TreeNodeViewModelBase> Children
        {
            get
            {
                // File nodes return null rather than an empty list for their children.
                return null;
            }
        }

    }
}
