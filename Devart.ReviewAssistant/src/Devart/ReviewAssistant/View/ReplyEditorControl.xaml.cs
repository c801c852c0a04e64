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
			// A text box with no menu of its own opens its Cut/Copy/Paste menu and handles the
			// opening; with its menu set to none, the opening goes on to this control and the comment.
			BodyTextBlock.TextBox.ContextMenu = null;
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
