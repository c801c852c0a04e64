/*
 * Exposes the signed-in user to a view and reports when that user's pending edits change or when
 * the shared store starts or finishes an update. Store events drive the flow: an update start only
 * refreshes IsEnabled, while an update end rebuilds the user wrapper from the store's current user
 * and announces User and IsEnabled. Dirty state is read from the wrapper and forwarded through
 * IsDirtyChanged.
 */
using System;

using Devart.Common;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
	public class AccountViewModel : ViewModelBase
	{
		private readonly OptionsViewModel _optionsViewModel;

		private UserViewModel _userViewModel;

		public AccountViewModel(OptionsViewModel optionsViewModel)
		{
			this._optionsViewModel = optionsViewModel;
			Storage.Instance.Updated.AddHandler(this, this.Storage_Updated);
			Storage.Instance.Updating.AddHandler(this, this.Storage_Updating);
		}

		/// <summary>
		/// Created on first access to IsDirtyChanged, so RaiseIsDirtyChanged invokes nothing until
		/// someone has asked for the event.
		/// </summary>
		private WeakEvent _isDirtyChanged;
		public WeakEvent IsDirtyChanged
		{
			get
			{
				if (_isDirtyChanged == null)
					_isDirtyChanged = new WeakEvent(this);
				return _isDirtyChanged;
			}
		}

		public OptionsViewModel Options
		{
			get { return this._optionsViewModel; }
		}

		public UserViewModel User
		{
			get
			{
				// Built lazily from the store; stays null while the store has no current user, so
				// callers can get null.
				if (this._userViewModel == null)
					this.InitializeUser();
				return this._userViewModel;
			}
		}

		public bool IsEnabled
		{
			get { return !Storage.Instance.IsInUpdate; }
		}

		public bool IsDirty
		{
			get { return this._userViewModel != null && this._userViewModel.IsDirty; }
		}

		private void InitializeUser()
		{
			// Dirty state is captured before the wrapper is replaced. For example, a dirty old
			// wrapper replaced by a clean new one flips IsDirty from true to false and raises the
			// event. With no current user, the previous wrapper is kept.
			bool isDirtySaved = this.IsDirty;
			if (Storage.Instance.CurrentUser != null)
			{
				this._userViewModel = new UserViewModel(Storage.Instance.CurrentUser);
				this._userViewModel.IsDirtyChanged.AddHandler(this, this.OnUserModelIsDirtyChanged);
			}
			if (this.IsDirty != isDirtySaved)
				this.RaiseIsDirtyChanged();
		}

		private void OnUserModelIsDirtyChanged(object sender, EventArgs e)
		{
			this.RaiseIsDirtyChanged();
		}

		private void Storage_Updated(object sender, StorageChangeEventArgs e)
		{
			this.InitializeUser();
			this.OnPropertyChanged("User");
			this.OnIsEnabledChanged();
		}

		private void Storage_Updating(object sender, EventArgs e)
		{
			this.OnIsEnabledChanged();
		}

		private void OnIsEnabledChanged()
		{
			this.OnPropertyChanged("IsEnabled");
		}

		private void RaiseIsDirtyChanged()
		{
			if (this._isDirtyChanged != null)
				this._isDirtyChanged.Invoke(null);
		}
	}
}
