/*
 * Code-behind for one comment view: it caches its CommentViewModel from DataContext, points the
 * context menu's edit and remove items at the reply under the cursor, and builds the reply body
 * only while the expander is open. The menu handlers read the cached model, so a CommentViewModel
 * must be assigned before the menu is used.
 */
using Microsoft.VisualStudio.Shell;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;
using System.Diagnostics.CodeAnalysis;

namespace Devart.ReviewAssistant.View
{
    public partial class CommentControl : EntityContentControl, IComponentConnector
    {
        /// <summary>
        /// Set only by the DataContextChanged handler. The hard cast there throws if any other type
        /// is assigned.
        /// </summary>
        private CommentViewModel viewModel;
        
        public CommentControl()
        {
            InitializeComponent();
            // The menu commands are rebound each time the menu opens, so they always act on the
            // reply under the cursor; with no current reply, the commands are cleared.
            this.ContextMenuOpening += (o, e) =>
                {
                	if(viewModel.CurrentReply != null)
                	{
                		editMenuItem.Command = viewModel.CurrentReply.EditCommand;
                		removeMenuItem.Command = viewModel.CurrentReply.RemoveCommand;
                	}
                	else
                	{
                		editMenuItem.Command = null;
                		removeMenuItem.Command = null;
                	}
                };
            
            this.ContextMenuClosing += (o, e) =>
                {
                    // Clearing the reply on close means the next opening, with no reply set,
                    // leaves both menu items without commands.
                    viewModel.CurrentReply = null;
                };
            this.DataContextChanged += (o, e) =>
                {
                    viewModel = (CommentViewModel)this.DataContext;
                };
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        
        private void Expander_IsExpandedChanging(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            var newExpanded = e.NewValue;
            // The old state is taken from whether a body exists, so a repeated notification with
            // the same value neither rebuilds nor drops the body.
            var oldExpanded = this.replyExpander.Body!=null;
            if (newExpanded!=oldExpanded)
            if (newExpanded) {
                var bodyControl = new CommentBodyControl();
                // The body gets the comment's DataContext at creation only. A later DataContext
                // change reaches it after the expander is closed and reopened.
                bodyControl.DataContext = this.DataContext;
                this.replyExpander.Body = bodyControl;
            } else {
                this.replyExpander.Body = null;
            }
        }
        
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            FocusHelper.Focus(commentTextBlock);
        }
    }
}
