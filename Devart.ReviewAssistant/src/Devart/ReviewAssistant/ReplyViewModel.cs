/*
 * Wraps a reply for editing under its comment. Text writes to the editable copy from the base
 * class, and EditCommand turns IsEditing on. OnApplied, which the base class calls, turns it off
 * again. Modify and remove rights combine the base checks with AccessHelper checks of the parent
 * comment's project. Storage work is routed to the replies change context, through which
 * ApplyEntity commits the editable copy.
 */
using System;
using System.Windows.Input;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A reply under a comment.
    /// </summary>
    public class ReplyViewModel : StorageEntityViewModel<Reply>
    {
        private bool isEditing;
        private bool isManuallyAdded;
        private ICommand editCommand;

        public ReplyViewModel(Reply reply)
            : base(reply)
        {
        }

        /// <summary>
        /// Raised when the menu of the reply is about to open.
        /// </summary>
        public event EventHandler OpeningReplyMenu;

        public string Text
        {
            get { return Editable.Text; }
            set
            {
                // Goes to the editable copy rather than Entity; the change reaches the store only
                // when ApplyEntity commits that copy.
                Editable.Text = value;
                OnPropertyChanged("Text");
            }
        }

        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                // Skips the notification when the value is the same, so bound views are not
                // refreshed for nothing.
                if (isEditing != value)
                {
                    isEditing = value;
                    OnPropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>
        /// True for a reply the user asked for, false for the empty one opened with the comment.
        /// </summary>
        public bool IsManuallyAdded
        {
            get { return isManuallyAdded; }
            set
            {
                if (isManuallyAdded != value)
                {
                    isManuallyAdded = value;
                    OnPropertyChanged("IsManuallyAdded");
                }
            }
        }

        public ICommand EditCommand
        {
            // Created on first use and then reused; it is enabled only while CanModifyEntity
            // holds, and it only switches the reply into edit mode.
            get { return editCommand ?? (editCommand = new DelegateCommand(() => CanModifyEntity, () => IsEditing = true)); }
        }

        public override bool CanModifyEntity
        {
            get
            {
                Comment comment = Editable.Comment;
                // A reply whose comment is null can never be modified, since the rights check
                // needs the comment's project id.
                return base.CanModifyEntity && comment != null && AccessHelper.CanModifyReply(comment.ProjectId);
            }
        }

        public override bool CanRemoveEntity
        {
            get { return base.CanRemoveEntity && AccessHelper.CanRemoveReply(Editable); }
        }

        public override bool ContainEntity(Reply entity)
        {
            // Matches on Id alone, so a different object for the same stored reply counts as this
            // one; null never matches.
            return entity != null && Entity.Id == entity.Id;
        }

        public void OnOpeningReplyMenu()
        {
            // Raised only when at least one handler is attached.
            if (OpeningReplyMenu != null)
                OpeningReplyMenu(this, EventArgs.Empty);
        }

        protected override void OnApplied()
        {
            // Leaving edit mode here returns the view to plain display once the reply is applied.
            IsEditing = false;
        }

        protected override StorageChangeContext GetParentChangeContext()
        {
            return ChangeContexts.Replies.StorageContext;
        }

        protected override ItemsChangeContext<Reply> GetChangeContext(StorageChangeContext storageChangeContext)
        {
            return storageChangeContext.Replies;
        }

        protected override OperationResult ApplyEntity()
        {
            // The result is returned to the caller unchanged, so any error is reported there.
            return ChangeContext.CommitItem(Editable);
        }
    }
}
