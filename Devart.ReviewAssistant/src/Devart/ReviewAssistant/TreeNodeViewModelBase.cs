using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A node of the Choose Files tree; the full path joins the parents' names to the root's name,
    /// which is the repository's root folder.
    /// </summary>
    public abstract class TreeNodeViewModelBase : ViewModelBase
    {
        private readonly object model;
        private readonly FolderTreeViewModel parent;

        protected TreeNodeViewModelBase(object model, FolderTreeViewModel parent)
        {
            this.model = model;
            this.parent = parent;
        }

        public object Model
        {
            get { return model; }
        }

        public string Name
        {
            get { return ((TreeNode)model).Name; }
        }

        public string FullPath
        {
            get { return parent == null ? Name : Path.Combine(parent.FullPath, Name); }
        }

        public abstract ImageSource Image { get; }

        public abstract IList<TreeNodeViewModelBase> Children { get; }
    }
}
