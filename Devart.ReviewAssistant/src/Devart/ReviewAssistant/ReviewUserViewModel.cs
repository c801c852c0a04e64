using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.Common;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Provides functionality for representing and changing corresponding review user - reviewer or moderator.
    /// </summary>
    /// <typeparam name="TModel">Type of the model of review user.</typeparam>
    public abstract class ReviewUserViewModel<TModel> : ViewModelBase, IEditParticipant where TModel : ModelBase<TModel>, IParticipantItem, new()
    {
        private readonly TModel _model;
        private readonly bool _canModifyEntity;
        private ICommand _removeCommand;
        private bool _isInEditMode;
        private IMultiUsersViewModel _parentContainer;
        private CollectionView _projectUsers;

        /// <summary>
        /// Raised when the review user is removed.
        /// </summary>
        public event ParamEventHandler<TModel> Removed;

        /// <summary>
        /// Initializes instance of ReviewUserViewModel class
        /// </summary>
        /// <param name="parentContainer">ViewModel of MultiReviewUsers class instance</param>
        /// <param name="participant">Model of Devart.ReviewAssistant.Models.ReviewUser class instance.</param>
        /// <param name="canModifyEntity">A value indicating whether Participant can be changed or not.</param>
        public ReviewUserViewModel(IMultiUsersViewModel parentContainer, TModel participant, bool canModifyEntity)
        {
            // A participant without a User is allowed and starts in edit mode so a user can be
            // picked.
            if (participant == null)
                throw new ArgumentNullException("review user");

            this._model = participant;
            this._canModifyEntity = canModifyEntity;
            _parentContainer = parentContainer;
            if (participant.User == null)
                _isInEditMode = true;
        }

        /// <summary>
        /// Gets the description of Participant in the form of name and email.
        /// </summary>
        public string Participant
        {
            get
            {
                // A user not found among the review project's users is shown as removed from the
                // project.
                bool isRemovedFromCurrentProject = true;
                if (_model.User != null)
                {
                    foreach (ProjectUser projectUser in _model.Review.Project.Users)
                    {
                        if (projectUser.User.Id == _model.User.Id)
                        {
                            isRemovedFromCurrentProject = false;
                            break;
                        }
                    }
                    return new UserPresentationViewModel(_model.User, isRemovedFromCurrentProject).Description;
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Participant is being edited or not.
        /// </summary>
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                // Entering edit mode rebuilds the user list so it matches the other participants
                // added since it was last built.
                if (_isInEditMode != value)
                {
                    _isInEditMode = value;
                    OnPropertyChanged("IsInEditMode");
                    if (_isInEditMode)
                        ResetProjectUsers();
                }
            }
        }

        /// <summary>
        /// Gets a command that removes corresponding review user (reviewer or moderator).
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                    _removeCommand = new DelegateCommand(() => true, Remove);
                return _removeCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Participant may be changed or not.
        /// </summary>
        public bool CanModifyEntity
        {
            get { return _canModifyEntity; }
        }

        /// <summary>
        /// Gets a sorted collection of the participants of the project the review belong to.
        /// </summary>
        public CollectionView ProjectUsers
        {
            get
            {
                if (_projectUsers == null)
                {
                    var addedParticipants =
                        new List<User>(_parentContainer.GetAddedParticipants());
                    // The current user stays selectable even though it is among the added
                    // participants.
                    addedParticipants.Remove(_model.User);
                    Guid projectId = _parentContainer.Review.Editable.ProjectId;
                    _projectUsers = UserHelper.GetUsers(projectId, _model.User,
                                                        projectUser =>
                                                        {
                                                            ProjectRole? role =
                                                                Storage.Instance.Projects.GetProjectUserRole(
                                                                    projectId,
                                                                    projectUser.UserId);
                                                            // Project users whose role is zero, and users
                                                            // already added to the review, are left out of the
                                                            // choices.
                                                            return role != 0 &&
                                                                   !addedParticipants.Contains(projectUser.User);
                                                        });
                    // The parent's filter is applied on top of the role and duplicate checks.
                    _projectUsers.Filter = _parentContainer.GetUsersFilter();
                }
                return _projectUsers;
            }
        }

        /// <summary>
        /// Gets an identifier of the corresponding user (reviewer or moderator).
        /// </summary>
        public Guid? CurrentUserId
        {
            get
            {
                Guid? result = null;
                if (Model.User != null)
                    result = Model.User.Id;
                return result;
            }
        }

        /// <summary>
        /// Gets the review user (moderator or reviewer) is represented by this instance.
        /// </summary>
         protected TModel Model
        {
            get { return _model; }
        }

        /// <summary>
        /// Gets view model of the review.
        /// </summary>
        public ReviewViewModel Review
        {
            get { return _parentContainer.Review; }
        }

        /// <summary>
        /// Gets a value indicating whether the selected user can be null or not.
        /// </summary>
        public bool AllowNullUsers
        {
            // A participant must always end up with a user; an empty choice is never offered.
            get { return false; }
        }

        // The ViewModel should implemen IEditParticipant, but the this method can not be private or internal,
        // because the Model contains in Devart.ReviewAssistant.Model assembly.
        /// <summary>
        /// Set the selection of the specified users in the ProjectUsers collection.
        /// </summary>
        public void ApplyUser(User newUser)
        {
            IsInEditMode = false;
            // Choosing the same user again does nothing beyond leaving edit mode.
            if (newUser != null && Model.User != null && Model.User.Id == newUser.Id)
                return;
            _parentContainer.ReplaceUser(Model.User, newUser);
            NotifyParticipantChanged();
        }

        /// <summary>
        /// Resets user selection in the collection of project users.
        /// </summary>
        public void Cancel()
        {
            // Cancelling a new entry that never got a user removes it instead of leaving a blank
            // participant.
            if (Model.User == null)
                this.Remove();
            IsInEditMode = false;
        }

        /// <summary>
        /// Determines whether the specified Model is the Model of the ReviewUserViewModel class.
        /// </summary>
        /// <param name="participant">ReviewUser to check.</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
        public bool IsParticipantEquals(TModel participant)
        {
            // Matches by instance, not by user, so two entries with the same user stay distinct.
            return ReferenceEquals(Model, participant);
        }

        internal void NotifyParticipantChanged()
        {
            OnPropertyChanged("Participant");
        }

        internal void ResetProjectUsers()
        {
            // The list is rebuilt lazily the next time ProjectUsers is read.
            _projectUsers = null;
            OnPropertyChanged("ProjectUsers");
        }

        private void Remove()
        {
            if (Removed != null)
                Removed(this, ParamEventArgs.From(Model));
        }
    }
}
