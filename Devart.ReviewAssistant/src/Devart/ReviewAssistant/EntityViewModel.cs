/*
 * Base for a view model that wraps one model entity and tracks whether it has unsaved changes.
 * OnChanged marks it dirty, raises Changed and may refresh every property binding. Setting IsDirty
 * to a new value raises IsDirtyChanged and a property notification for IsDirty. Remove runs a
 * cancelable Removing event, then the subclass's RemoveEntity hook, then raises Removed on success
 * or shows a connection error on failure. All four events are weak events created on first access.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;

namespace Devart.ReviewAssistant
{
    public abstract partial class EntityViewModel<TModel> : ViewModelBase, IViewModel<TModel>, ISupportError
        where TModel: ModelBase<TModel>, new()
    {
        private readonly TModel entity;
        private readonly UpdateMode updateMode;
        private bool isDirty;
        private ICommand removeCommand;
        private List<EntityViewModelError> errors;
        private WeakEvent changed;
        private WeakCancelParamEvent<TModel> removing;
        private WeakParamEvent<TModel> removed;
        private WeakEvent isDirtyChanged;

        /// <summary>
        /// With only an entity given, the view model uses UpdateAllProperties mode, so entity
        /// changes refresh every binding.
        /// </summary>
        public EntityViewModel(TModel entity)
            : this(entity, UpdateMode.UpdateAllProperties)
        {
        }

        public WeakEvent Changed
        {
            // Created only on first access; the On... methods check the field, so nothing is
            // raised while nobody has asked for the event.
            get
            {
                if (this.changed == null)
                    this.changed = new WeakEvent(this);

                return this.changed;
            }
        }
        public WeakCancelParamEvent<TModel> Removing
        {
            get
            {
                if (this.removing == null)
                    this.removing = new WeakCancelParamEvent<TModel>(this);

                return this.removing;
            }
        }
        public WeakParamEvent<TModel> Removed
        {
            get
            {
                if (this.removed == null)
                    this.removed = new WeakParamEvent<TModel>(this);

                return this.removed;
            }
        }
        public WeakEvent IsDirtyChanged
        {
            get
            {
                if (this.isDirtyChanged == null)
                    this.isDirtyChanged = new WeakEvent(this);

                return this.isDirtyChanged;
            }
        }
        public virtual bool CanRemoveEntity
        {
            get
            {
                return true;
            }
        }
        public TModel Entity
        {
            get
            {
                return this.entity;
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                if (this.removeCommand == null)
                    this.removeCommand = new DelegateCommand(() => CanRemoveEntity, Remove);

                return this.removeCommand;
            }
        }

        public virtual bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            // Raises notifications only on a real change, so setting the same value twice fires
            // nothing.
            set
            {
                if (this.isDirty != value)
                {
                    this.isDirty = value;
                    this.OnDirtyChanged();
                }
            }
        }

        /// <summary>
        /// Chooses whether an entity change refreshes all bindings (UpdateAllProperties) or only
        /// marks the view model dirty and raises Changed (Update, None).
        /// </summary>
        public enum UpdateMode
        {
            None,
            Update,
            UpdateAllProperties
        }

        public abstract bool ContainEntity(TModel entity);

        public IList<EntityViewModelError> Errors
        {
            get { return this.errors; }
        }

        public virtual bool Validate()
        {
            Errors.Clear();
            return true;
        }

        public void Remove()
        {
            // A canceled Removing stops the removal before RemoveEntity runs.
            if (!this.OnRemoving())
                return;

            OperationResult result = this.RemoveEntity();
            if (result.IsOk)
            {
                this.OnRemoved();
            }
            else
            {
                // On a failed result Removed is not raised, so listeners keep the item.
                ErrorHelper.ShowConnectionError(result);
            }
        }

        protected virtual bool OnRemoving()
        {
            // Any Removing handler that sets Cancel vetoes the removal.
            if (this.removing != null)
            {
                var e = CancelParamEventArgs.From(this.Entity);
                this.removing.Invoke(e);

                if (e.Cancel)
                    return false;
            }
            return true;
        }
        protected virtual void OnRemoved()
        {
            if (this.removed != null)
                this.removed.Invoke(ParamEventArgs.From(this.Entity));
        }

        protected virtual OperationResult RemoveEntity()
        {
            // The default does nothing and reports success; subclasses override it to perform the
            // actual removal.
            return OperationResult.Ok;
        }

        protected void OnChanged()
        {
            this.OnChanged(true);
        }

        protected virtual void OnChanged(bool updateAllProperties)
        {
            // Any change marks the view model dirty first, which may raise IsDirtyChanged before
            // Changed.
            this.IsDirty = true;

            if (this.changed != null)
                this.changed.Invoke(EventArgs.Empty);

            if (updateAllProperties)
                this.UpdateAllProperties();
        }

        protected void UpdateAllProperties()
        {
            // A null property name in a property-changed notification means that all properties
            // changed.
            base.OnPropertyChanged(null);
        }

        protected virtual void OnDirtyChanged()
        {
            if (this.isDirtyChanged != null)
                this.isDirtyChanged.Invoke(EventArgs.Empty);

            this.OnPropertyChanged("IsDirty");
        }

        private void OnEntityChanged(object sender, EventArgs e)
        {
            // Only UpdateAllProperties mode refreshes every binding; the other modes still mark
            // the view model dirty and raise Changed.
            this.OnChanged(this.updateMode == UpdateMode.UpdateAllProperties);
        }
    }
}
