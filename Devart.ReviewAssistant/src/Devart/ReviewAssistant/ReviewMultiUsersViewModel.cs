using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A list of the participants of one kind (authors, reviewers, watchers) of the edited review,
    /// one row each; a row without a user is being chosen.
    /// </summary>
    public abstract class ReviewMultiUsersViewModel<TModel, TViewModel> : ReviewUsersViewModel, IMultiUsersViewModel
        where TModel : ModelBase<TModel>, IParticipantItem, new()
        where TViewModel : ReviewUserViewModel<TModel>
    {
        private List<TViewModel> participants = new List<TViewModel>();

        protected ReviewMultiUsersViewModel(ReviewViewModel review)
            : base(review)
        {
            BuildViewModels();
        }

        public IList<TViewModel> Participants
        {
            get { return participants; }
        }

        public bool HasParticipantInEditMode
        {
            get { return participants.Any(participant => participant.IsInEditMode); }
        }

        /// <summary>
        /// The participants of this kind in the edited review.
        /// </summary>
        protected abstract ItemCollection<TModel> EditableParticipants { get; }

        /// <summary>
        /// Makes the rows anew from the edited review.
        /// </summary>
        public void BuildViewModels()
        {
            bool canModifyEntity = Review.IsNew || CanModifyParticipants;
            var viewModels = new List<TViewModel>();
            foreach (TModel model in EditableParticipants)
            {
                TViewModel viewModel = CreateViewModel(model, canModifyEntity);
                viewModel.Removed += OnParticipantRemoved;
                viewModels.Add(viewModel);
            }
            participants = viewModels;
            OnPropertyChanged("Participants");
        }

        /// <summary>
        /// Adds a row whose user is yet to be chosen.
        /// </summary>
        public void AddNewParticipant()
        {
            EditableParticipants.Add(CreateModel(null));
            BuildViewModels();
        }

        /// <summary>
        /// Adds a row with the user already chosen.
        /// </summary>
        public void AddAndApplyNewParticipant(User user)
        {
            EditableParticipants.Add(CreateModel(user));
            BuildViewModels();
        }

        public void CancelEditParticipants()
        {
            foreach (TViewModel participant in participants.ToList())
            {
                if (participant.IsInEditMode)
                    participant.Cancel();
            }
        }

        public IEnumerable<User> GetAddedParticipants()
        {
            return EditableParticipants.Where(model => model.User != null).Select(model => model.User);
        }

        /// <summary>
        /// No filter beyond the project roles and the users already added.
        /// </summary>
        public Predicate<object> GetUsersFilter()
        {
            return null;
        }

        /// <summary>
        /// The row of the old user (or the row being chosen when there is none) takes the new one.
        /// </summary>
        public virtual void ReplaceUser(User oldUser, User newUser)
        {
            TModel model = EditableParticipants.Find(item => oldUser == null ? item.User == null : item.User != null && item.User.Id == oldUser.Id);
            if (model == null)
            {
                AddAndApplyNewParticipant(newUser);
                return;
            }
            model.User = newUser;
            BuildViewModels();
        }

        /// <summary>
        /// Lists that remember their recent users keep the current ones.
        /// </summary>
        public virtual void SaveRecentUsers()
        {
        }

        internal virtual void OnRecentReviewersChanged()
        {
        }

        internal override void RefreshParticipants()
        {
            BuildViewModels();
        }

        protected abstract TViewModel CreateViewModel(TModel model, bool canModifyEntity);

        private TModel CreateModel(User user)
        {
            var model = new TModel();
            model.Id = GuidHelper.NewGuid();
            model.Review = Review.Editable;
            if (user != null)
                model.User = user;
            return model;
        }

        private void OnParticipantRemoved(object sender, ParamEventArgs<TModel> e)
        {
            EditableParticipants.Remove(e.Param);
            BuildViewModels();
            Review.IsDirty = true;
        }
    }
}
