using System;
using System.ComponentModel;
using Devart.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

#pragma warning disable 0659
namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Represents the base for the view models of the entities that are stored in the storage.
	/// </summary>
	public abstract class StorageEntityViewModel<TModel> : StorageEntityViewModelBase<TModel>
		where TModel : ModelBase<TModel>, IRowInfoItem, IStorageContextHolder, new()
	{
		/// <summary>
		/// Indicates that the entity is expanded or collapsed.
		/// </summary>
		private bool isExpanded;

		/// <summary>
		/// Indicates that the entity is new (has not yet added to the storage).
		/// </summary>
		private bool isNew;

		/// <summary>
		/// True if no changes were done over the entity.
		/// </summary>
		private bool hasDefaultValues;

		/// <summary>
		/// The context of changes of the storage item.
		/// </summary>
		private ItemsChangeContext<TModel> changeContext;

		/// <summary>
		/// Gets the parent context of changes of the storage.
		/// </summary>
		protected abstract StorageChangeContext GetParentChangeContext();

		/// <summary>
		/// Gets the context of changes of the storage items from the specified storage change context.
		/// </summary>
		protected abstract ItemsChangeContext<TModel> GetChangeContext(StorageChangeContext storageChangeContext);

		/// <summary>
		/// Invoked when the entity is about to be cancelled in non-silent mode.
		/// </summary>
		private CancelParamEventHandler<TModel> onCanceling;

		/// <summary>
		/// The command executed to collapse the entity.
		/// </summary>
		private DelegateCommand collapseCommand;

		/// <summary>
		/// Initializes a new instance of the <see cref="StorageEntityViewModel&lt;TModel&gt;"/> class.
		/// </summary>
		/// <param name="entity">An entity for which the view model is to be created.</param>
		public StorageEntityViewModel(TModel entity)
			: base(entity, UpdateMode.Update)
		{
		}

		/// <summary>
		/// Raised when the entity is about to be cancelled in non-silent mode.
		/// </summary>
		public event CancelParamEventHandler<TModel> Canceling
		{
			add
			{
				// Handlers are held weakly; the callback removes the wrapper from the chain once
				// its target is collected.
				onCanceling = (CancelParamEventHandler<TModel>)System.Delegate.Combine(
					onCanceling, WeakCancelParamEventHandler.MakeWeak<TModel>(value, delegate(CancelParamEventHandler<TModel> eventHandler)
					{
						this.onCanceling = (CancelParamEventHandler<TModel>)System.Delegate.Remove(this.onCanceling, eventHandler);
					}));
			}
			remove
			{
				// The weak wrapper matching the given handler is looked up first, because the
				// chain holds wrappers and not the handler itself.
				onCanceling = (CancelParamEventHandler<TModel>)System.Delegate.Remove(onCanceling, WeakCancelParamEventHandler.Unregister<TModel>(this.onCanceling, value));
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entity can be modified.
		/// </summary>
		public override bool CanModifyEntity
		{
			get
			{
				return base.CanModifyEntity && Storage.Instance.IsAuthenticated;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entity changes can be cancelled.
		/// </summary>
		public override bool CanCancelEntity
		{
			get
			{
				return base.CanCancelEntity || this.IsNew;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the entity can be removed silently.
		/// </summary>
		public override bool CanRemoveEntity
		{
			get
			{
				return base.CanRemoveEntity && Storage.Instance.IsAuthenticated;
			}
		}

		/// <summary>
		/// The command that is executed to collapse an item.
		/// </summary>
		public DelegateCommand CollapseCommand
		{
			get
			{
				if (collapseCommand == null)
					collapseCommand = new DelegateCommand(new Action<object>(this.Collapse));

				return collapseCommand;
			}
		}

		/// <summary>
		/// A value indicates that the entity is place for the entity creation.
		/// </summary>
		public bool IsNew
		{
			get
			{
				return isNew;
			}
			set
			{
				isNew = value;
				OnPropertyChanged("IsNew");
			}
		}

		/// <summary>
		/// True if no changes were done over the entity.
		/// </summary>
		public bool HasDefaultValues
		{
			get
			{
				return hasDefaultValues;
			}
		}

		/// <summary>
		/// Indicates that the entity has unsaved changes.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				return base.IsDirty;
			}
			set
			{
				base.IsDirty = value;
				// Any dirty change permanently clears HasDefaultValues; setting IsDirty back to
				// false does not restore it.
				if (value == true)
					hasDefaultValues = false;
			}
		}

		/// <summary>
		/// A value indicates that the entity can be expanded or collapsed.
		/// </summary>
		public virtual bool IsCollapsable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// A value indicated that the entity is expanded or collapsed.
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				// A non-collapsable entity always reports itself as expanded, whatever the stored
				// flag.
				return isExpanded || !IsCollapsable;
			}
			set
			{
				if (isExpanded != value)
				{
					isExpanded = value;
					OnIsExpandedChanged();
					this.OnPropertyChanged("IsExpanded");
				}
			}
		}

		/// <summary>
		/// The context of changes of the storage item.
		/// </summary>
		protected ItemsChangeContext<TModel> ChangeContext
		{
			get
			{
				return this.changeContext;
			}
		}

		/// <summary>
		/// Cancels the entity-related changes.
		/// </summary>
		/// <param name="forced">
		/// True if all changes are forcibly cancelled;
		/// false if changes are cancelled only if it no changes are made,
		/// otherwise a confirmation requests to a user and if the user
		/// allow to do it, after it the changes are cancelled.
		/// </param>
		public sealed override bool Cancel(bool forced)
		{
			if (!forced)
			{
				// Only non-forced cancels consult Canceling subscribers; any subscriber setting
				// Cancel aborts the whole cancel.
				if (!OnCanceling())
					return false;
			}

			// A new entity has nothing in storage to revert to, so cancelling it removes it.
			if (this.IsNew)
			{
				Remove();

				// Don't call OnCanceled, because the default implementation calls Update,
				// and removing the new item is done by the method Remove,
				// therefore there is no need to update the view models.
				return true;
			}
			else
			{
				return base.Cancel(forced);
			}
		}

		/// <summary>
		/// Takes the change context before the editable copy is made from it; an entity added to
		/// the context and not saved yet is new.
		/// </summary>
		protected override void Initialize()
		{
			this.changeContext = GetChangeContext(GetParentChangeContext());
			this.isNew = this.changeContext.IsItemNew(this.Entity);
			base.Initialize();
		}

		/// <summary>
		/// Called when the value of the <see cref="P:IsExpanded"/> property changes.
		/// </summary>
		/// <remarks>Override this method to perform additional work on the expanding/collapsing.</remarks>
		protected virtual void OnIsExpandedChanged()
		{
		}

		/// <summary>
		/// Called when the entity is about to be cancelled in non-silent mode to determine
		/// whether the entity can be cancelled or not.
		/// </summary>
		protected virtual bool OnCanceling()
		{
			if (this.onCanceling != null)
			{
				CancelParamEventArgs<TModel> args = CancelParamEventArgs.From<TModel>(Editable);
				this.onCanceling(this, args);
				if (args.Cancel)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Removes the entity from the storage by using the <see cref="Storage.ChangeContext"/>.
		/// </summary>
		protected override OperationResult RemoveEntity()
		{
			return this.ChangeContext.RemoveItem(this.Editable);
		}

		/// <summary>
		/// Creates an editable copy of the class instance.
		/// </summary>
		/// <returns>The created editable copy of the class instance.</returns>
		protected override TModel CreateEditableInternal()
		{
			// When a change context exists, the editable copy comes from that context so its edits
			// are tracked there; otherwise a detached copy is made.
			if (this.ChangeContext != null)
				return this.ChangeContext.EditItem(this.Entity);
			else
				return base.CreateEditableInternal();
		}

		/// <summary>
		/// Called when a parent category is about to change to save the changes to the item
		/// and prevent erroneous automatic changing for this child category.
		/// </summary>
		/// <remarks>
		/// Override this method to apply changes when the item is collapsed.
		/// </remarks>
		protected virtual void Collapse(CancelEventArgs args)
		{
			// Collapsing with unsaved changes applies them first; a failed apply sets Cancel so
			// the collapse is stopped. During an apply this is skipped to avoid re-entry.
			if (!this.IsApplying && this.IsDirty)
			{
				bool applied = Apply(false);
				if (args != null)
					args.Cancel = !applied;
			}
		}

		/// <summary>
		/// Executes the collapse command.
		/// </summary>
		private void Collapse(object obj)
		{
			// The command parameter must be a CancelEventArgs or null; any other type throws
			// InvalidCastException.
			Collapse((CancelEventArgs)obj);
		}
	}
}
#pragma warning restore 0659
