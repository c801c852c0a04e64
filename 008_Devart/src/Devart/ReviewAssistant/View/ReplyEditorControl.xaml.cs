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
			// The comment's menu opens over this reply: the comment takes it as the reply that the
			// menu's reply commands act on.
			this.ContextMenuOpening += (o, e) =>
				{
					var viewModel = this.DataContext as ReplyViewModel;
					if (viewModel != null)
						viewModel.OnOpeningReplyMenu();
				};
		}
	}
}
