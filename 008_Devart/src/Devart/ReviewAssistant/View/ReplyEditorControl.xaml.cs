using System.Windows;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Interaction logic for ReplyEditorControl.xaml
	/// </summary>
	public partial class ReplyEditorControl : EntityContentControl
	{
		public ReplyEditorControl()
		{
			// Builds the editable text block that holds the reply body.
			InitializeComponent();
		}
	}
}
