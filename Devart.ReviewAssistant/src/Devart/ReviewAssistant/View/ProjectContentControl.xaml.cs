/*
 * Code-behind for a WPF control derived from DisposableControl; its only logic is loading the XAML
 * layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for ProjectContentControl.xaml
	/// </summary>
	public partial class ProjectContentControl : DisposableControl
	{
		public ProjectContentControl()
		{
			this.InitializeComponent();
		}
	}
}
