using System;
using Devart.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

#pragma warning disable 0659
namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Represents the base for the view models of the entity that is stored in the storage.
	/// </summary>
	public abstract partial class StorageEntityViewModelBase<TModel> : EntityViewModel<TModel>, IViewModel<TModel>, IStorageViewModel<TModel>
		where TModel : ModelBase<TModel>, new()
	{
		#region Fields

		private readonly UpdateMode updateMode;

		/// <summary>
		/// A copy of the view model. It does not have event handlers.
		/// </summary>
		private TModel editable;

		/// <summary>
		/// The command executed to apply the changes.
		/// </summary>
		private DelegateCommand applyCommand;

		/// <summary>
		/// The command executed to cancel the changes.
		/// </summary>
		private DelegateCommand cancelCommand;

		/// <summary>
		/// Indicates whether the corresponding entity is being applied to the storage or not.
		/// </summary>
		private bool isApplying;

		/// <summary>
		/// The nest level of entity updates.
		/// </summary>
		private int entityUpdateNestLevel;

		#endregion Fields

		#region Events

		/// <summary>
		/// Invoked when the entity has been applied.
		/// </summary>
		private WeakParamEvent<TModel> onApplied;

		/// <summary>
		/// Invoked when the entity changes have been cancelled.
		/// </summary>
		private WeakParamEvent<TModel> onCanceled;

		private bool updating;

		/// <summary>
		/// Remember DirtyFlag value before the call BeginEntityUpdate.
		/// </summary>
		private bool preUpdateDirtyFlag;

		/// <summary>
		/// Invoked when <see cref="Editable"/> is replaced.
		/// </summary>
		private ParamEventHandler<TModel, TModel> onEditableReplaced;

		#endregion Events

		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="StorageEntityViewModelBase&lt;TModel&gt;"/> class.
		/// </summary>
		/// <param name="entity">An entity for which a view model is to be created.</param>
		public StorageEntityViewModelBase(TModel entity)
			: this(entity, UpdateMode.UpdateAllProperties)
		{
		}

		/// <summary>
		/// Raised when the original entity (storage entity i.e. <see cref="EntityViewModel.Entity"/>) is replaced.
		/// </summary>
		public event ParamEventHandler<TModel, TModel> EditableReplaced
		{
			add
			{
				ParamEventHandler<TModel, TModel> completed;
				ParamEventHandler<TModel, TModel> localCompleted = this.onEditableReplaced;
				do
				{
					completed = localCompleted;
					ParamEventHandler<TModel, TModel> combined = (ParamEventHandler<TModel, TModel>)Delegate.Combine(completed, value);

					// Lock-free add: the combined delegate is stored only if the field still holds
					// the value it was built from, and the loop retries when another thread
					// changed it first.
					localCompleted = System.Threading.Interlocked.CompareExchange(ref onEditableReplaced, combined, completed);
				}
				while ((object)completed != (object)localCompleted);
			}

			remove
			{
				ParamEventHandler<TModel, TModel> completed;
				ParamEventHandler<TModel, TModel> localCompleted = this.onEditableReplaced;
				do
				{
					completed = localCompleted;
					ParamEventHandler<TModel, TModel> combined = (ParamEventHandler<TModel, TModel>)Delegate.Remove(completed, value);

					// The same compare-and-retry loop as add, so concurrent removes do not lose
					// each other's changes.
					localCompleted = System.Threading.Interlocked.CompareExchange(ref onEditableReplaced, combined, completed);
				}
				while ((object)completed != (object)localCompleted);
			}
		}

		/// <summary>
		/// Raised when the entity has been applied.
		/// </summary>
		public WeakParamEvent<TModel> Applied
		{
			get
			{
				if (onApplied == null)
				{
					onApplied = new WeakParamEvent<TModel>(this);
				}
				return onApplied;
			}
		}

		/// <summary>
		/// Raised when the entity changes have been cancelled.
		/// </summary>
		public WeakParamEvent<TModel> Canceled
		{
			get
			{
				if (onCanceled == null)
				{
					onCanceled = new WeakParamEvent<TModel>(this);
				}
				return onCanceled;
			}
		}

		#endregion  Events

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the entity can be modified.
		/// </summary>
		public virtual bool CanModifyEntity
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the changes can be applied for the entity.
		/// </summary>
		public virtual bool CanApplyEntity
		{
			get
			{
				return this.IsDirty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entity changes can be cancelled.
		/// </summary>
		public virtual bool CanCancelEntity
		{
			get
			{
				return this.IsDirty;
			}
		}

		/// <summary>
		/// The command that is executed to apply the entity changes in non-silent mode.
		/// </summary>
		/// <remarks>
		/// The action in non-silent mode can require a user action for additional command parameters
		/// or can inform a user about command execution errors.
		/// </remarks>
		public DelegateCommand ApplyCommand
		{
			get
			{
				if (applyCommand == null)
					applyCommand = new DelegateCommand(new Func<bool>(this.CanApply), new Action(ApplyImpl));
				return applyCommand;
			}
		}

		/// <summary>
		/// The command that is executed to cancel the entity changes.
		/// </summary>
		public DelegateCommand CancelCommand
		{
			get
			{
				if (cancelCommand == null)
                    cancelCommand = new DelegateCommand(obj => CanCancelEntity, obj => Cancel(Convert.ToBoolean(obj)));
				return cancelCommand;
			}
		}

		public bool IsReadonly
		{
			get
			{
				return !CanModifyEntity;
			}
		}


		/// <summary>
		/// Gets the copy of the view model. It does not have event handlers.
		/// </summary>
		public TModel Editable
		{
			get
			{
				return this.editable;
			}
		}

		/// <summary>
		/// A value indicates that the entity is being applied to the storage.
		/// </summary>
		protected bool IsApplying
		{
			get
			{
				return this.isApplying;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Updates the view model from the storage.
		/// </summary>
		public void UpdateFromStorage()
		{
			// When Editable is the storage entity itself there is no separate copy to reset.
			if (object.ReferenceEquals(Editable, Entity))
				return;

			this.Editable.Assign(this.Entity);
			this.IsDirty = false;
			this.UpdateAllProperties();
		}

		/// <summary>
		/// Applies the entity-related changes in the view model to the storage entity.
		/// </summary>
		public bool Apply(bool isSilentApply = false)
		{
			isApplying = true;
			try
			{
				// OnApplied and the Applied event run only after a successful apply and while
				// isApplying is still true.
				if (ApplyImpl(isSilentApply))
				{
					OnApplied();
					if (onApplied != null)
						onApplied.Invoke(ParamEventArgs.From(this.Entity));
					return true;
				}
			}
			finally
			{
				isApplying = false;
			}

			return false;
		}

		/// <summary>
		/// Cancels the view model changes silently.
		/// </summary>
		public virtual bool Cancel(bool silent)
		{
			if (CancelEntity())
			{
				IsDirty = false;

				OnCanceled();

				return true;
			}

			return false;
		}

		/// <summary>
		/// Initializes the view model.
		/// </summary>
		protected virtual void Initialize()
		{
			IsDirty = false;
			RefreshEditable();

			Storage.Instance.Updated.AddHandler(this, StorageUpdated);
		}
		
		/// <summary>
		/// Called when the entity has been applied.
		/// </summary>
		/// <remarks>
		/// Override this method to perform actions after the entity has been applied.
		/// </remarks>
		protected virtual void OnApplied()
		{
		}

		/// <summary>
		/// Called when the entity changes have been cancelled.
		/// </summary>
		/// <remarks>
		/// Override this method to perform actions after the entity changes have been cancelled.
		/// </remarks>
		protected virtual void OnCanceled()
		{
			if (onCanceled != null)
				onCanceled.Invoke(ParamEventArgs.From(this.Entity));
		}

		/// <summary>
		/// Called when the store item specified in the view model is cancelled.
		/// </summary>
		protected virtual bool CancelEntity()
		{
			this.UpdateFromStorage();
			return true;
		}

		/// <summary>
		/// Called when the <see cref="EntityViewModel.IsDirty"/> property is changed.
		/// </summary>
		protected override void OnDirtyChanged()
		{
			base.OnDirtyChanged();

			OnPropertyChanged("IsReadonly");
			OnPropertyChanged("CanApplyEntity");
			this.ApplyCommand.Refresh();
			this.CancelCommand.Refresh();
		}

		/// <summary>
		/// Notifies the view models about the beginning of the entity update.
		/// </summary>
		protected void BeginEntityUpdate()
		{
			// Only the outermost BeginEntityUpdate records the dirty flag, so nested pairs restore
			// the state from before the first Begin.
			if (this.entityUpdateNestLevel == 0)
				this.preUpdateDirtyFlag = this.IsDirty;

			this.entityUpdateNestLevel++;
		}

		/// <summary>
		/// Notifies the view models about the end of the entity update.
		/// </summary>
		protected void EndEntityUpdate()
		{
			this.entityUpdateNestLevel--;

			// Edits made during the update do not leave the view model dirty; the flag is restored
			// when the last nested End runs.
			if (this.entityUpdateNestLevel == 0)
				this.IsDirty = preUpdateDirtyFlag;
		}

		/// <summary>
		/// Creates an editable copy of the class instance.
		/// </summary>
		/// <returns>The created editable copy of the class instance.</returns>
		protected virtual TModel CreateEditableInternal()
		{
			TModel editable = new TModel();
			editable.Assign(this.Entity);
			return editable;
		}

		/// <summary>
		/// Raises the <see cref="EditableReplaced"/> event.
		/// </summary>
		/// <param name="eventArgs">The event argument.</param>
		protected virtual void OnEditableReplaced(ParamEventArgs<TModel, TModel> eventArgs)
		{
			if (onEditableReplaced != null)
				onEditableReplaced(this, eventArgs);
		}

		/// <summary>
		/// Called when the entity of the view model has changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void StorageItemChanged(object sender, EventArgs e)
		{
			this.OnChanged(this.updateMode == UpdateMode.UpdateAllProperties);
		}

		/// <summary>
		/// Called when the store item is updated.
		/// </summary>
		private void StorageItemUpdated(object sender, EventArgs e)
		{
			// Storage updates that arrive during a local entity update are ignored so they do not
			// overwrite the edits in progress.
			if (entityUpdateNestLevel == 0)
				this.UpdateFromStorage();
		}

		/// <summary>
		/// Applies the entity-related changes in the view model to the storage entity.
		/// </summary>
		private bool ApplyImpl(bool isSilentApply)
		{
			// The previous value is restored instead of false, because Apply sets isApplying
			// before calling this and expects it to still hold afterwards.
			bool oldIsApplying = this.isApplying;
			try
			{
				this.isApplying = true;

				if (!Validate())
				{
					// Silent mode suppresses the error dialog, but validation still fails and
					// returns false.
					if (!isSilentApply && Errors.Count > 0)
					{
						ErrorHelper.ShowErrors(this.Errors);
					}

					return false;
				}
				else
				{
					OperationResult operationResult = ApplyEntity();
					// A null result is treated as failure but shows no connection error; only a
					// non-null error result is shown.
					bool isError = operationResult == null || operationResult.IsError;

					if (!isError)
						this.RefreshEditable();

				    if (operationResult != null)
				    {
				        if (isError)
				        {
				            ErrorHelper.ShowConnectionError(operationResult);
				        }
				    }

				    if (!isError)
						this.IsDirty = false;

					// Properties are refreshed on both success and failure so the view matches the
					// editable state either way.
					this.UpdateAllProperties();

					return !isError;
				}
			}
			finally
			{
				this.isApplying = oldIsApplying;
			}
		}

		/// <summary>
		/// Called when the storage has been updated.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void StorageUpdated(object sender, EventArgs e)
		{
			if (!updating)
				this.UpdateAllProperties();
		}
		
		/// <summary>
		/// Applies the entity to the storage.
		/// </summary>
		protected abstract OperationResult ApplyEntity();
		
		private bool CanApply()
		{
			return CanApplyEntity;
		}

		private void ApplyImpl()
        {
            this.Apply();
		}		

		#endregion Methods
	}
}
#pragma warning restore 0659
