/*
 * Shows and edits the reviewer list of one review and offers up to five recently used reviewer
 * groups for quick reuse. The cached recent-group list is cleared whenever the recent-reviewer
 * options change, then rebuilt lazily the next time it is read. Replacing a reviewer in a review
 * that already exists raises ParticipantReplacing with the old and new user ids before the old
 * reviewer is removed. New reviews whose project requires reviewers start with one empty reviewer
 * row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    public class ReviewReviewersViewModel : ReviewMultiUsersViewModel<Reviewer, ReviewerViewModel>, IRecentUsers
    {
        private List<IDropDownItem> recentParticipants;
        private ParamEventHandler<Guid, Guid> @participantReplacing;

        public ReviewReviewersViewModel(ReviewViewModel review)
            : base(review)
        {
            // When the options change, the cache is dropped so the next read of RecentParticipants
            // rebuilds it, and change notifications go out for the title and the list.
            ReviewAssistantOptions.Instance.RecentReviewersOptions.Changed.AddHandler<ReviewReviewersViewModel>(
                this, (o, a) =>
                          {
                              recentParticipants = null;
                              OnRecentReviewersChanged();
                          });

            // Adds one reviewer row up front, only for a new review whose project does not allow
            // reviews without reviewers and which has no reviewers yet.
            if (!review.Editable.Project.AllowReviewWithoutReviewers &&
                review.IsNew && EditableParticipants.Count == 0)
            {
                AddNewParticipant();
            }
        }

        public event ParamEventHandler<Guid, Guid> ParticipantReplacing
        {
            // Lock-free subscribe: the combined delegate is stored only if the field still holds
            // the value that was read, and the loop retries if another thread changed it in
            // between.
            add
            {
                ParamEventHandler<Guid, Guid> eventHandler = participantReplacing;
                ParamEventHandler<Guid, Guid> tmp;
                do
                {
                    tmp = eventHandler;
                    ParamEventHandler<Guid, Guid> newValue = (ParamEventHandler<Guid, Guid>) Delegate.Combine(tmp, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref participantReplacing, newValue, tmp);
                } while (eventHandler != tmp);
            }
            remove
            {
                ParamEventHandler<Guid, Guid> eventHandler = participantReplacing;
                ParamEventHandler<Guid, Guid> tmp;
                do
                {
                    tmp = eventHandler;
                    ParamEventHandler<Guid, Guid> newValue = (ParamEventHandler<Guid, Guid>) Delegate.Remove(tmp, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref participantReplacing, newValue, tmp);
                } while (eventHandler != tmp);
            }
        }


        public List<IDropDownItem> RecentParticipants
        {
            get
            {
                // The result is cached, including an empty list when the user may not change
                // roles, until the options Changed handler resets it to null.
                if (recentParticipants == null)
                {
                    recentParticipants = new List<IDropDownItem>();
                    if (!Review.CanModifyUserRoles)
                        return recentParticipants;

                    var project = Review.Editable.Project;
                    // Groups are checked in the stored order. A group is offered only if each of
                    // its users is a project user with a role other than None. A group with no
                    // users passes this check.
                    foreach (UserGroup group in ReviewAssistantOptions.Instance.RecentReviewersOptions.Reviewers)
                    {
                        bool usersCanAccessProject = true;
                        foreach (Guid userId in group.Users)
                        {
                            var projectUser = project.Users.GetProjectUser(userId);
                            if (projectUser == null || projectUser.Role == ProjectRole.None)
                            {
                                usersCanAccessProject = false;
                                break;
                            }
                        }

                        if (usersCanAccessProject)
                            recentParticipants.Add(new UserGroupViewModel(@group, this));
                        // The cap is checked after each addition, so at most five groups are
                        // listed.
                        if (recentParticipants.Count >= 5)
                            break;
                    }
                }
                return recentParticipants;
            }
        }

        public string Title
        {
            get { return EditableParticipants.Count > 0 ? Strings.ReviewViewTabReviewersTitle : Strings.ReviewViewTabReviewersWithoutReviewersTitle; }
        }


        protected override ItemCollection<Reviewer> EditableParticipants
        {
            get { return Review.Editable.Reviewers; }
        }


        public override void SaveRecentUsers()
        {
            // Only a new review with at least one reviewer is recorded, as one group of its
            // reviewer user ids in list order.
            if (Review.IsNew && Review.Editable.Reviewers.Count > 0)
            {
                var users = new List<Guid>();
                foreach (Reviewer participant in Review.Editable.Reviewers)
                {
                    users.Add(participant.UserId);
                }
                ReviewAssistantOptions.Instance.RecentReviewersOptions.Reviewers.Add(new UserGroup(users));
            }
        }

        public void AddUsersGroup(List<User> users)
        {
            // Pending participant edits are cancelled first. Then each user who is not already a
            // reviewer is added and applied.
            CancelEditParticipants();
            foreach (User reviewer in users)
            {
                if (Review.Editable.Reviewers.FindIndex(a=>a.User != null && a.User.Id == reviewer.Id) < 0)
                    AddAndApplyNewParticipant(reviewer);
            }
        }

        public override void ReplaceUser(User oldUser, User newUser)
        {
            // A null old user or a new review falls back to the base replacement and raises no
            // event.
            if (oldUser == null || Review.IsNew)
            {
                base.ReplaceUser(oldUser, newUser);
                return;
            }

            // Handlers run before the removal, so they still see the old reviewer in the list.
            // Every reviewer entry with the old user id is then removed before the new user is
            // added.
            if (@participantReplacing != null)
                @participantReplacing(this, new ParamEventArgs<Guid, Guid>(oldUser.Id, newUser.Id));
            EditableParticipants.RemoveAll(a=>a.UserId == oldUser.Id);
            AddAndApplyNewParticipant(newUser);
        }

        internal override void OnRecentReviewersChanged()
        {
            base.OnRecentReviewersChanged();
            OnPropertyChanged("Title");
            OnPropertyChanged("RecentParticipants");
        }

        protected override ReviewerViewModel CreateViewModel(Reviewer model, bool canModifyEntity)
        {
            return new ReviewerViewModel(this, model, canModifyEntity);
        }

    }
}
