/*
 * Moves keyboard focus to the last repository entry when the add button is clicked. The handler
 * defers its work to application idle, after the click's own processing and pending layout are
 * done, so the newest item's container exists. It then walks from the items presenter to its
 * panel, takes the panel's last child and focuses the RepositoryControl inside it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Devart.ReviewAssistant.Common;
using System.Windows.Threading;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for RepositoriesControl.xaml
	/// </summary>
	public partial class RepositoriesControl : DisposableControl
	{
		public RepositoriesControl()
		{
			this.InitializeComponent();
		}

		private void AddNewEntity_Click(object sender, RoutedEventArgs e)
		{
			SafeInvoker.BeginInvoke(new Action(delegate
			{
				ItemsPresenter presenter = PanelLocator.FindChild<ItemsPresenter>(this.RepositoriesItemsControl);
				if (presenter == null)
					return;

				// The presenter's first visual child is the items panel, whose children are the
				// item containers.
				DependencyObject parent = VisualTreeHelper.GetChild(presenter, 0);
				if (parent == null)
					return;

				int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
				if (childrenCount == 0)
					return;

				// With three containers the index is 2, the last one in panel order; each lookup
				// returns early when nothing is found.
				DependencyObject lastContainer = VisualTreeHelper.GetChild(parent, childrenCount - 1);
				if (lastContainer == null)
					return;

				RepositoryControl child = PanelLocator.FindChild<RepositoryControl>(lastContainer);
				if (child == null)
					return;

				FocusHelper.Focus(child, true);
			}), DispatcherPriority.ApplicationIdle);
		}
	}
}
