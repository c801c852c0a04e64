// Stand-in for the DevExpress tree list (DevExpress.Xpf.Grid), which is not served: only the
// members that Devart.ReviewAssistant's file chooser uses and the XAML tags dxg:TreeListControl, dxg:TreeListColumn and
// dxg:TreeListView. What needs the real tree (nodes from data, rows, best fit) throws
// NotSupportedException. See Xmlns.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    public enum TreeDerivationMode
    {
        Selfreference,
        ChildNodesSelector
    }

    public class TreeListColumn : ColumnBase
    {
    }

    public class TreeListColumnCollection : ColumnCollectionBase<TreeListColumn>
    {
    }

    public class TreeListNode
    {
        public TreeListNode()
        {
            Nodes = new TreeListNodeCollection();
        }

        public object Content { get; set; }
        public bool? IsChecked { get; set; }
        public bool IsExpanded { get; set; }
        public TreeListNode ParentNode { get; set; }
        public int RowHandle { get; set; }
        public TreeListNodeCollection Nodes { get; private set; }
    }

    public class TreeListNodeCollection : Collection<TreeListNode>
    {
    }

    /// <summary>
    /// Walks the nodes depth first; with visibleOnly, the children of collapsed nodes are skipped.
    /// </summary>
    public class TreeListNodeIterator
    {
        private readonly Stack<TreeListNode> pending = new Stack<TreeListNode>();
        private readonly bool visibleOnly;

        public TreeListNodeIterator(TreeListNodeCollection nodes) : this(nodes, false)
        {
        }

        public TreeListNodeIterator(TreeListNodeCollection nodes, bool visibleOnly)
        {
            this.visibleOnly = visibleOnly;
            Push(nodes);
        }

        public TreeListNode Current { get; private set; }

        public bool MoveNext()
        {
            if (pending.Count == 0)
            {
                Current = null;
                return false;
            }
            Current = pending.Pop();
            if (!visibleOnly || Current.IsExpanded)
            {
                Push(Current.Nodes);
            }
            return true;
        }

        private void Push(TreeListNodeCollection nodes)
        {
            for (int i = nodes.Count - 1; i >= 0; i--)
            {
                pending.Push(nodes[i]);
            }
        }
    }

    public class RowControl : Control
    {
    }

    public delegate void TreeListNodeEventHandler(object sender, TreeListNodeEventArgs e);

    public delegate void TreeListCustomBestFitEventHandler(object sender, TreeListCustomBestFitEventArgs e);

    public class TreeListControl : DataControlBase
    {
        private readonly TreeListColumnCollection columns = new TreeListColumnCollection();

        public TreeListColumnCollection Columns
        {
            get { return columns; }
        }
    }

    public class TreeListView : DataViewBase
    {
        public TreeListView()
        {
            Nodes = new TreeListNodeCollection();
        }

        public TreeDerivationMode TreeDerivationMode { get; set; }
        public string ChildNodesPath { get; set; }
        public bool ShowCheckboxes { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowHorizontalLines { get; set; }
        public bool ShowVerticalLines { get; set; }
        public TreeListNodeCollection Nodes { get; private set; }
        /// <summary>
        /// TotalNodesCount is never set in this stub and stays 0, whereas in DevExpress it gives
        /// the number of nodes in the view.
        /// </summary>
        public int TotalNodesCount { get; private set; }
        public object ScrollContentPresenter { get; private set; }

        /// <summary>
        /// This stub never raises NodeExpanded, NodeCollapsed or CustomBestFit, whereas DevExpress
        /// raises them when a node is expanded or collapsed or a column is best-fitted.
        /// </summary>
        public event TreeListNodeEventHandler NodeExpanded;
        public event TreeListNodeEventHandler NodeCollapsed;
        public event TreeListCustomBestFitEventHandler CustomBestFit;

        /// <summary>
        /// GetNodeByRowHandle, GetRowElementByRowHandle and GetNodeVisibleIndex throw
        /// NotSupportedException in this stub, whereas DevExpress returns the node, the row element
        /// or the visible index.
        /// </summary>
        public TreeListNode GetNodeByRowHandle(int rowHandle) { throw StandIn.NotHere(); }
        public FrameworkElement GetRowElementByRowHandle(int rowHandle) { throw StandIn.NotHere(); }
        public int GetNodeVisibleIndex(TreeListNode node) { throw StandIn.NotHere(); }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListNodeEventArgs : RoutedEventArgs
    {
    }

    public class TreeListCustomBestFitEventArgs : RoutedEventArgs
    {
        public ColumnBase Column { get; set; }
        public IEnumerable<int> BestFitRows { get; set; }
    }
}
