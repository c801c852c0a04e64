/*
 * Keeps an observable list of child view models built from entities that a subclass supplies, and
 * reports list rebuilds and changes in the list's dirty state to listeners. Update records the
 * current dirty state, lets FillViewModels create one child per non-deleted entity and subscribe
 * to its IsDirtyChanged, swaps the list contents with a single Reset notification, raises Changed,
 * disposes the old children, and raises IsDirtyChanged only if the aggregate dirty flag flipped. A
 * child's own dirty change is forwarded as the list's IsDirtyChanged. Validate gathers the errors
 * of every child that implements ISupportError into one list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Entities must be ModelBase-derived row items with a parameterless constructor, and child
    /// view models must be reference types, so Find can return null when nothing matches.
    /// </summary>
    public abstract class EntityListViewModel<EntityType, EntityViewModelType> : ViewModelBase, ISupportError
        where EntityType : ModelBase<EntityType>, IRowInfoItem, new()
        where EntityViewModelType : class, IViewModel<EntityType>
    {
        /// <summary>
        /// The private collection type is needed because only it exposes ReplaceItems; Entities
        /// hands it out as a plain ObservableCollection.
        /// </summary>
        private readonly EntityViewModelCollection entityViewModels = new EntityViewModelCollection();
        private List<EntityViewModelError> errors;
        private ICommand addNewEntityCommand;
        private EventHandler changedHandler;
        private EventHandler isDirtyChangedHandler;

        public EntityListViewModel()
        {
            this.errors = new List<EntityViewModelError>();
        }

        public abstract bool NewEntityAllowed { get; }

        public abstract bool CanAddNewEntity { get; }
        public event EventHandler Changed
        {
            // Lock-free subscribe: the combined delegate is written only if the field still holds
            // the snapshot it was built from, otherwise the loop retries with the value another
            // thread stored.
            add
            {
                EventHandler snapshot;
                EventHandler handler = this.changedHandler;
                do
                {
                    snapshot = handler;
                    EventHandler updated = (EventHandler) Delegate.Combine(snapshot, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.changedHandler, updated, snapshot);
                }
                while (handler != snapshot);
            }
            // Same compare-and-retry loop as add, but using Delegate.Remove, so a concurrent
            // subscribe is not lost.
            remove
            {
                EventHandler snapshot;
                EventHandler handler = this.changedHandler;
                do
                {
                    snapshot = handler;
                    EventHandler updated = (EventHandler) Delegate.Remove(snapshot, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.changedHandler, updated, snapshot);
                }
                while (handler != snapshot);
            }
        }

        /// <summary>
        /// Uses the same compare-and-retry subscription pattern as Changed, on its own handler
        /// field.
        /// </summary>
        public event EventHandler IsDirtyChanged
        {
            add
            {
                EventHandler snapshot;
                EventHandler handler = this.isDirtyChangedHandler;
                do
                {
                    snapshot = handler;
                    EventHandler updated = (EventHandler) Delegate.Combine(snapshot, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.isDirtyChangedHandler, updated, snapshot);
                }
                while (handler != snapshot);
            }
            remove
            {
                EventHandler snapshot;
                EventHandler handler = this.isDirtyChangedHandler;
                do
                {
                    snapshot = handler;
                    EventHandler updated = (EventHandler) Delegate.Remove(snapshot, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.isDirtyChangedHandler, updated, snapshot);
                }
                while (handler != snapshot);
            }
        }

        public abstract void AddNewEntity();

        public bool IsEnabled
        {
            // Disabled while storage is in the middle of an update or when no user is
            // authenticated; both conditions must pass to return true.
            get
            {
                var storage = Storage.Instance;
                if (storage.IsInUpdate)
                    return false;
                if (!storage.IsAuthenticated)
                    return false;
                return true;
            }
        }

        public ObservableCollection<EntityViewModelType> Entities
        {
            get
            {
                return entityViewModels;
            }
        }

        public virtual bool IsDirty
        {
            // Stops at the first child for which IsItemOrItsChildIsDirty returns true; an empty
            // list is never dirty.
            get
            {
                bool IsItemOrItsChildIsDirty = false;
                foreach (var item in this.Entities)
                {
                    if (this.IsItemOrItsChildIsDirty(item))
                    {
                        IsItemOrItsChildIsDirty = true;
                        break;
                    }
                }
                return IsItemOrItsChildIsDirty;
            }
        }

        protected abstract IEnumerable<EntityType> GetEntities();

        protected abstract EntityViewModelType CreateViewModel(EntityType entity);

        public ICommand AddNewEntityCommand
        {
            get
            {
                // Created once on first access; the lambda reads CanAddNewEntity each time it is
                // called, not when the command is built.
                if (this.addNewEntityCommand == null)
                    this.addNewEntityCommand = new DelegateCommand(() => CanAddNewEntity, AddNewEntity);

                return this.addNewEntityCommand;
            }
        }

        public void Update()
        {
            // Captured before the rebuild so the final comparison can tell whether the aggregate
            // dirty state changed.
            var wasDirty = this.IsDirty;

            var models = new List<EntityViewModelType>();
            this.FillViewModels(models);

            // The old children are copied out first because ReplaceItems clears the collection
            // they live in.
            var oldEntities = new List<EntityViewModelType>(this.Entities);
            this.entityViewModels.ReplaceItems(models);

            this.OnChanged();

            // Old children are disposed only after the new ones are in place and Changed has
            // fired, so listeners never see a list holding disposed items.
            foreach (EntityViewModelType oldViewModel in oldEntities)
            {
                IDisposable disposableViewModel = oldViewModel as IDisposable;
                if (disposableViewModel != null)
                    disposableViewModel.Dispose();
            }

            // Example: the old list held one dirty child and the rebuilt list holds only clean
            // ones, so wasDirty is true, IsDirty is now false, and IsDirtyChanged fires once.
            if (this.IsDirty != wasDirty)
                this.OnIsDirtyChanged();
        }

        public EntityViewModelType Find(EntityType entity)
        {
            // Null throws; otherwise the first child whose ContainEntity accepts the entity is
            // returned, or null if none does.
            if (entity == null)
                throw new ArgumentNullException(Localizer.GetString(75));

            for (int i = 0; i < this.Entities.Count; i++)
            {
                EntityViewModelType viewModel = Entities[i];
                if (viewModel.ContainEntity(entity))
                    return Entities[i];
            }
            return default(EntityViewModelType);
        }

        public int IndexOf(EntityType entity)
        {
            // Same first-match scan as Find, but returns the position, or -1 when no child
            // contains the entity.
            if (entity == null)
                throw new ArgumentNullException(Localizer.GetString(75));

            for (int i = 0; i < this.Entities.Count; i++)
            {
                EntityViewModelType viewModel = Entities[i];
                if (viewModel.ContainEntity(entity))
                    return i;
            }
            return -1;
        }

        protected virtual bool IsItemOrItsChildIsDirty(EntityViewModelType item)
        {
            // Override point for children with nested state; the base version looks only at the
            // child's own IsDirty.
            return item.IsDirty;
        }

        protected virtual void FillViewModels(IList<EntityViewModelType> collection)
        {
            foreach (var entity in GetEntities())
            {
                // Deleted entities get no view model, so they never appear in Entities.
                if (!entity.IsDeleted)
                {
                    var viewModel = CreateViewModel(entity);

                    // Subscribing here is what makes a later dirty change in any child surface as
                    // the list's IsDirtyChanged.
                    viewModel.IsDirtyChanged.AddHandler<EntityListViewModel<EntityType, EntityViewModelType>>(
                        this, this.ChildIsDirtyChanged);

                    collection.Add(viewModel);
                }
            }
        }

        protected virtual void OnChanged()
        {
            if (this.changedHandler != null)
                this.changedHandler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // Children that implement IDisposable are disposed before the base class cleans up.
            foreach (var item in this.Entities)
            {
                if (item is IDisposable)
                {
                    ((IDisposable)item).Dispose();
                }
            }

            base.Dispose(disposing);
        }

        protected void ChildIsDirtyChanged(object sender, EventArgs e)
        {
            // Forwards without checking whether the aggregate IsDirty actually changed.
            OnIsDirtyChanged();
        }

        protected void OnIsDirtyChanged()
        {
            if (this.isDirtyChangedHandler != null)
                this.isDirtyChangedHandler(this, EventArgs.Empty);
        }

        public IList<EntityViewModelError> Errors
        {
            get { return this.errors; }
        }

        public bool IsValid
        {
            // Reflects the errors from the last Validate call, not a fresh check.
            get { return this.Errors.Count == 0; }
        }

        public virtual bool Validate()
        {
            bool isValid = true;

            // Errors are cleared first, so after the call they hold only the current children's
            // errors.
            this.Errors.Clear();
            foreach (EntityViewModelType entityViewModel in this.Entities)
            {
                if (entityViewModel is ISupportError)
                {
                    ISupportError item = (ISupportError)entityViewModel;
                    // The non-short-circuit &= still validates and collects errors from every
                    // later child after one fails; children without ISupportError count as valid.
                    isValid &= item.Validate();

                    foreach (var error in item.Errors)
                    {
                        this.Errors.Add(error);
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// ObservableCollection whose contents can be swapped in bulk.
        /// </summary>
        private sealed class EntityViewModelCollection : ObservableCollection<EntityViewModelType>
        {
            public EntityViewModelCollection()
            {
            }

            public void ReplaceItems(IList<EntityViewModelType> items)
            {
                // Editing the inner Items list directly raises no per-item Add or Remove
                // notifications.
                base.Items.Clear();
                foreach (var item in items)
                {
                    base.Items.Add(item);
                }

                // One Reset tells bound views to reload the whole list instead of applying each
                // change.
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
