/*
 * Code-behind for one repository entry. The browse button lets the user pick the view model's
 * working directory in a folder dialog, and hyperlinks hand their address to Process.Start.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for RepositoryControl.xaml
	/// </summary>
	public partial class RepositoryControl : EntityContentControl
	{
		public RepositoryControl()
		{
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = this.DataContext as RepositoryViewModel;
			if (viewModel != null)
			{
				// Null becomes empty so the dialog always gets a string; the view model changes
				// only when the dialog reports a selection.
				string workingDirectory = viewModel.WorkingDirectory ?? string.Empty;
				if (DialogHelper.SelectDirectory(ref workingDirectory))
					viewModel.WorkingDirectory = workingDirectory;
			}
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			// Marking the event handled stops it from going any further.
			e.Handled = true;
		}
	}
}
