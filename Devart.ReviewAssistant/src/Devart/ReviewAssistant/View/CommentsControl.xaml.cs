/*
 * Scrolls the comment list to a comment when the shared event aggregator raises NavigateToComment.
 * The subscription made in the constructor is removed only in Dispose, so the control must be
 * disposed or the singleton keeps it referenced. Handling is queued on the dispatcher and runs
 * after any filter reset has a chance to refresh the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;

namespace Devart.ReviewAssistant.View
{
    public partial class CommentsControl
    {
        public CommentsControl()
        {
            InitializeComponent();

            EventAggregator.Instance.NavigateToComment += EventAggregator_NavigateToComment;
        }

        protected override void Dispose(bool disposing)
        {
            EventAggregator.Instance.NavigateToComment -= EventAggregator_NavigateToComment;

            base.Dispose(disposing);
        }

        private void EventAggregator_NavigateToComment(Object sender, ParamEventArgs<Comment> args)
        {
            // Queuing at Loaded priority lets the handler run on the UI thread after pending
            // layout. It also makes raising from another thread workable.
            Dispatcher.BeginInvoke(new Action(() => EventAggregator_NavigateToCommentInternal(sender, args)), DispatcherPriority.Loaded);
        }

        private void EventAggregator_NavigateToCommentInternal(Object sender, ParamEventArgs<Comment> args)
        {
            var panel = PanelLocator.GetFirstVisualChild<SmoothPanel>(commentsList);

            var comment = args.Param;
            var parentId = CommentParentId.FromComment(comment);
            // A non-empty filter for the comment's parent could hide it, so the filter is reset
            // before the list is searched.
            if(!ViewOptions.Instance.FilterOptions.IsEmpty(parentId))
            {
                ViewOptions.Instance.FilterOptions.Reset(parentId);
            }

            // If the panel has not been generated yet, nothing scrolls, though the filter reset
            // above has already happened.
            if(panel != null && commentsList.HasItems)
            {
                for(int i = 0; i < commentsList.Items.Count; i++)
                {
                    var entityModel = commentsList.Items[i] as CommentViewModel;
                    // Matching is by Id and stops at the first hit. The item is expanded before
                    // scrolling, and the callback focuses its control once it is brought into
                    // view.
                    if(entityModel != null && entityModel.Entity.Id == comment.Id)
                    {
                        entityModel.IsExpanded = true;
                        panel.ScrollIntoView(i, ctrl => FocusHelper.Focus(ctrl));
                        break;
                    }
                }
            }
        }
    }
}
