/*
 * Code-behind for a WPF control derived from DisposableControl; the constructor loads the XAML
 * layout and nothing else runs here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for ProjectUsersControl.xaml
	/// </summary>
	public partial class ProjectUsersControl : DisposableControl
	{
		public ProjectUsersControl()
		{
			this.InitializeComponent();
		}
	}
}
