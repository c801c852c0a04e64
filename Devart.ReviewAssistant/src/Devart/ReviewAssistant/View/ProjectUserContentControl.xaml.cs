/*
 * Code-behind for a WPF control derived from EntityContentControl; its constructor only loads the
 * layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for ProjectUserContentControl.xaml
	/// </summary>
	public partial class ProjectUserContentControl : EntityContentControl
	{
		public ProjectUserContentControl()
		{
			this.InitializeComponent();
		}
	}
}
