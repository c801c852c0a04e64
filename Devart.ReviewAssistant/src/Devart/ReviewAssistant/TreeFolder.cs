using System.Collections.Generic;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// A file or folder of the tree the Choose Files dialog builds from a file list.
    /// </summary>
    public abstract class TreeNode
    {
        protected TreeNode(string name, TreeFolder parent)
        {
            Name = name;
            Parent = parent;
        }

        public string Name { get; private set; }

        public TreeFolder Parent { get; private set; }
    }

    public sealed class TreeFolder : TreeNode
    {
        public TreeFolder(string name, TreeFolder parent)
            : base(name, parent)
        {
            Children = new List<TreeNode>();
        }

        public List<TreeNode> Children { get; private set; }
    }

    public sealed class TreeFile : TreeNode
    {
        public TreeFile(string name, TreeFolder parent)
            : base(name, parent)
        {
        }
    }
}
