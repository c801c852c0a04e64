/*
 * Builds a folder and file tree from a provider's relative paths and shows it in a DevExpress tree
 * list with checkable nodes. LoadContentRecursively must run before the window loads: it creates
 * the view model, and on Loaded it expands the root, checks and reveals the preselected files, and
 * sets up column best-fit. Best-fit width work is queued at background priority from expand,
 * collapse and vertical scroll events. Once OK sets DialogResult, GetCheckedFiles returns the
 * checked files as paths relative to the root folder.
 */
using DevExpress.Xpf.Grid;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Data;

using Binding = System.Windows.Data.Binding;
using System.IO;

namespace Devart.ReviewAssistant.View
{
    public partial class ChooseFilesDialog : Window
    {
        /// <summary>
        /// Stays null until LoadContentRecursively succeeds; GetCheckedFiles and CheckSelectedFiles
        /// both read RootFolder from it.
        /// </summary>
        private ChooseFilesDialogViewModel viewModel;
        private ScrollViewer dataViewScrollViewer;

        public ChooseFilesDialog()
        {
            InitializeComponent();
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(this.treeListControl, VisualStyleHelper.CurrentThemeName);
        }

        public List<string> GetCheckedFiles()
        {
            var list = new List<string>();
            var iterator = new TreeListNodeIterator(treeListView.Nodes);
            while (iterator.MoveNext())
            {
                var model = iterator.Current.Content as FileTreeViewModel;
                if (model == null)
                    continue;
                var isChecked = iterator.Current.IsChecked;
                // Null (indeterminate) and false nodes are both skipped, so only fully checked
                // file nodes are returned.
                if (!isChecked.HasValue || !iterator.Current.IsChecked.Value)
                    continue;
                // Paths are made relative to the root folder, which is the same form
                // CheckSelectedFiles compares against.
                list.Add(PathHelper.GetRelativePath(this.viewModel.RootFolder.FullPath, model.FullPath));
            }

            return list;
        }

        /// <summary>
        /// Returns false without setting DataContext when the provider gives null. Paths are split
        /// only on the platform separator, so any other separator stays inside a single name.
        /// </summary>
        public bool LoadContentRecursively(IFileProvider fileProvider, string initialFolder, List<string> selectedFiles)
        {
            string[] filePaths = fileProvider.GetAllFiles();
            if (filePaths == null)
            {
                return false;
            }
            TreeFolder rootFolder = new TreeFolder(initialFolder, null);
            foreach (var filePath in filePaths)
            {
                var parts = filePath.Split(Path.DirectorySeparatorChar);
                var parentFolder = rootFolder;
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i == parts.Length - 1)
                    {
                        // This is file.
                        var fileName = parts[i];
                        // Matching existing children by name keeps a duplicate path from adding a
                        // second node.
                        var node = parentFolder.Children.FirstOrDefault(a => a.Name == fileName);
                        if (node == null)
                        {
                            node = new TreeFile(fileName, parentFolder);
                            parentFolder.Children.Add(node);
                        }
                    }
                    else
                    {
                        // This is folder.
                        var folderName = parts[i];
                        // Example: "src\a.cs" then "src\b.cs" create one "src" folder on the first
                        // path, reuse it on the second, and add two files under it.
                        var folder = parentFolder.Children.FirstOrDefault(a => a.Name == folderName) as TreeFolder;
                        if (folder == null)
                        {
                            folder = new TreeFolder(folderName, parentFolder);
                            parentFolder.Children.Add(folder);
                        }
                        parentFolder = folder;
                    }
                }
            }
            
            this.viewModel = new ChooseFilesDialogViewModel(rootFolder);
            this.DataContext = this.viewModel;
            // Node expansion, checking and best-fit setup wait until the window has loaded, and
            // they run together in one invoked delegate.
            this.Loaded += (a, b) =>
            {
                SafeInvoker.Invoke(
                    new Action(delegate
                    {
                        // Expand root node.
                        var iterator = new TreeListNodeIterator(this.treeListView.Nodes, true);
                        while (iterator.MoveNext())
                        {
                            // Matches by reference against the view model's root, so only the root
                            // node is expanded here.
                            if (iterator.Current.Content == this.viewModel.RootFolder)
                                iterator.Current.IsExpanded = true;
                        }
                        // This runs before the expand and collapse handlers are attached, so the
                        // parent expansions it makes queue no best-fit; the single
                        // BestFitColumn(false) at the end covers them.
                        this.CheckSelectedFiles(selectedFiles);
                        this.treeListView.NodeExpanded += this.OnNodeExpandStateChanged;
                        this.treeListView.NodeCollapsed += this.OnNodeExpandStateChanged;

                        // Sets the column width to best fit when scrolling, so that we do not need horizontal scrolling.
                        this.treeColumn.BestFitArea = BestFitArea.Rows;
                        this.treeColumn.BestFitMode = DevExpress.Xpf.Core.BestFitMode.Smart;
                        this.treeListView.CustomBestFit += this.tvFiles_CustomBestFit;
                        var scp = this.treeListView.ScrollContentPresenter as System.Windows.Controls.ScrollContentPresenter;
                        // The scroll viewer is taken as the templated parent of the tree list's
                        // content presenter. When it is found, the external scroll bar is bound to
                        // it.
                        this.dataViewScrollViewer = scp.TemplatedParent as System.Windows.Controls.ScrollViewer;
                        if (this.dataViewScrollViewer != null)
                        {
                            this.scrollBar.BoundScrollViewer = this.dataViewScrollViewer;
                            this.dataViewScrollViewer.ScrollChanged += (a1, b1) =>
                            {
                                // Only vertical movement triggers a best-fit, and with
                                // keepLargeWidth set the column can only widen while scrolling.
                                if (b1.VerticalChange != 0)
                                    this.BestFitColumn(true);
                            };
                        }
                        this.BestFitColumn(false);
                    })
                );
            };

            return true;
        }

        /// <summary>
        /// Limits best-fit to rows that have a visible index and a realized, visible row element,
        /// so the width follows the rows on screen.
        /// </summary>
        private void tvFiles_CustomBestFit(object sender, DevExpress.Xpf.Grid.TreeList.TreeListCustomBestFitEventArgs e)
        {
            var rows = new List<int>();
            var tv = e.Column.View as TreeListView;
            for (int i = 0; i < tv.TotalNodesCount; i++)
            {
                TreeListNode node = tv.GetNodeByRowHandle(i);
                var row = tv.GetRowElementByRowHandle(node.RowHandle) as RowControl;
                if (tv.GetNodeVisibleIndex(node) != -1 && row != null && row.IsVisible)
                {
                    rows.Add(node.RowHandle);
                }
            }
            e.BestFitRows = rows;
        }

        /// <summary>
        /// Horizontal-only scroll changes are ignored; vertical ones best-fit without shrinking.
        /// </summary>
        private void OnDataViewScrolled(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange == 0)
                return;
            this.BestFitColumn(true);
        }

        /// <summary>
        /// Expanding or collapsing a node can change which rows are visible, so the width is
        /// recalculated and may shrink.
        /// </summary>
        private void OnNodeExpandStateChanged(object sender, DevExpress.Xpf.Grid.TreeList.TreeListNodeEventArgs e)
        {
            this.BestFitColumn(false);
        }

        /// <summary>
        /// Static, so every dialog instance takes the same lock around the width update.
        /// </summary>
        private static object _bestFitSync = new object();
        private void BestFitColumn(bool keepLargeWidth)
        {
            SafeInvoker.BeginInvoke(
                new Action(delegate
                {
                    lock (_bestFitSync)
                    {
                        double width = this.treeListView.CalcColumnBestFitWidth(this.treeColumn);
                        // Example: MinWidth 200 and best-fit width 150 leave 200 when
                        // keepLargeWidth is true and set 150 when it is false; a width of 250 is
                        // applied in both cases.
                        if (keepLargeWidth && width < this.treeColumn.MinWidth)
                            return;
                        else if (width != this.treeColumn.MinWidth)
                            this.treeColumn.MinWidth = width;
                    }
                }),
                DispatcherPriority.Background);
        }

        void CheckSelectedFiles(List<string> selectedFiles)
        {
            var iterator = new TreeListNodeIterator(this.treeListView.Nodes);
            while (iterator.MoveNext())
            {
                var model = iterator.Current.Content as FileTreeViewModel;
                if (model == null)
                    continue;
                var path = PathHelper.GetRelativePath(this.viewModel.RootFolder.FullPath, model.FullPath);
                // Comparison is case-insensitive with invariant culture; selected paths that match
                // no node are ignored.
                if (!selectedFiles.Any(a => a.Equals(path, StringComparison.InvariantCultureIgnoreCase)))
                    continue;
                // Every ancestor is expanded so each checked file is visible in the tree.
                for (var parent = iterator.Current.ParentNode; parent != null; parent = parent.ParentNode)
                    parent.IsExpanded = true;
                iterator.Current.IsChecked = true;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true both closes the dialog and tells the caller to read
            // GetCheckedFiles.
            this.DialogResult = true;
            this.Close();
        }
    }
}
