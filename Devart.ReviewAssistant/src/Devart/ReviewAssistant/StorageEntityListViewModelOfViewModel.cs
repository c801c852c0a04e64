using System;
using System.Collections.Generic;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

#pragma warning disable 0659
namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Represents the base for the view models of the list of entities that are stored in the storage.
	/// </summary>
	/// <typeparam name="EntityType">The entity type that is stored in the storage.</typeparam>
	/// <typeparam name="EntityViewModelType">The type of the view model for the entity.</typeparam>
	public abstract class StorageEntityListViewModel<EntityType, EntityViewModelType> : EntityListViewModel<EntityType, EntityViewModelType>
		where EntityType : ModelBase<EntityType>, IRowInfoItem, IStorageContextHolder, new()
		where EntityViewModelType : class, IStorageViewModel<EntityType>
	{
		#region Fields

		/// <summary>
		/// The count of entities which were filtered by a parent category.
		/// </summary>
		private int filteredByParentCount;

		/// <summary>
		/// True i.e. the list has some entities.
		/// </summary>
		private bool entitiesPresent;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets the context of changes of the storage items.
		/// </summary>
		protected abstract ItemsChangeContext<EntityType> ChangeContext { get; }

		#endregion Properties

		/// <summary>
		/// Initializes a new instance of the <see cref="StorageEntityListViewModel&lt;EntityType, EntityViewModelType&gt;"/> class.
		/// </summary>
		public StorageEntityListViewModel()
		{
			// Handlers are attached through the shared storage events, so Dispose must detach the
			// same three; otherwise the storage keeps delivering updates to a disposed list.
			Storage.Instance.Updated.AddHandler(this, StorageUpdated);
			Storage.Instance.Updating.AddHandler(this, OnStorageUpdating);
			// ChangeContext is abstract and is read here from the base constructor, so overrides
			// must return it before derived-class fields are set.
			ChangeContext.Changed.AddHandler(this, HandleStorageItemsChanged);
		}

		#region Properties

		/// <summary>
		/// Checks that a new entity can be added to the list.
		/// </summary>
		public override bool CanAddNewEntity
		{
			get
			{
				// Only one unsaved new entity is allowed at a time; while the context holds any
				// added item, adding another is blocked.
				return ChangeContext.AddedItemsCount == 0;
			}
		}

		/// <summary>
		/// Gets or sets whether the list has some entities. 
		/// </summary>
		public bool HasEntities
		{
			get
			{
				return entitiesPresent;
			}
			set
			{
				if (entitiesPresent != value)
				{
					entitiesPresent = value;
					OnPropertyChanged("HasEntities");
				}
			}
		}

		/// <summary>
		/// True i.e. the new operation can be done.
		/// </summary>
		public override bool NewEntityAllowed
		{
			get
			{
				return Storage.Instance.IsAuthenticated;
			}
		}

		/// <summary>
		/// A view model comparer for the list.
		/// </summary>
		protected virtual IComparer<EntityType> Comparer
		{
			get
			{
				return null;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Creates a new entity and adds it to the list of entities by using the <see cref="Storage.ChangeContext"/>.
		/// </summary>
		public sealed override void AddNewEntity()
		{
			if (CheckAvailableToAddNewEntity())
				ChangeContext.AddItem(CreateEntity());
		}

		/// <summary>
		/// Applies changes in non-forcible mode.
		/// </summary>
		public bool ApplyChanges(bool isSilentApply)
		{
			return ApplyChanges(null, isSilentApply);
		}

		/// <summary>
		/// Applies changes in non-forcible mode.
		/// </summary>
		public bool ApplyChanges(Action<EntityViewModelType> operationFailedCallback, bool isSilentApply)
		{
			// The BeginUpdate/EndUpdate pair groups all item applies into one batch, and the
			// finally ensures EndUpdate runs even when a failure returns early.
			ChangeContext.BeginUpdate();
			try
			{
				foreach (EntityViewModelType viewModel in this.Entities)
				{
					if (IsItemOrItsChildIsDirty(viewModel))
					{
						// Stops at the first failed item and reports only that one; items after it
						// stay unapplied and dirty.
						if (!viewModel.Apply(isSilentApply))
						{
							if (operationFailedCallback != null)
								operationFailedCallback.Invoke(viewModel);
							return false;
						}
					}
				}
				return true;
			}
			finally
			{
				ChangeContext.EndUpdate();
			}
		}

		/// <summary>
		/// Reverts changes in forcible mode.
		/// </summary>
		public bool RevertChanges()
		{
			return RevertChanges(null);
		}

		/// <summary>
		/// Reverts changes in forcible mode.
		/// </summary>
		public bool RevertChanges(Action<EntityViewModelType> operationFailedCallback)
		{
			ChangeContext.BeginUpdate();
			try
			{
				foreach (EntityViewModelType viewModel in this.Entities)
				{
					if (IsItemOrItsChildIsDirty(viewModel))
					{
						// Revert always passes forced = true, so no confirmation via the Canceling
						// event is asked for any item.
						if (!viewModel.Cancel(true))
						{
							if (operationFailedCallback != null)
								operationFailedCallback.Invoke(viewModel);
							return false;
						}
					}
				}
				return true;
			}
			finally
			{
				ChangeContext.EndUpdate();
			}
		}

	  /// <summary>
		/// Creates a new item that will be added to the list of the entities.
		/// </summary>
		/// <returns>The created item.</returns>
		protected abstract EntityType CreateEntity();

		/// <summary>
		/// Checks possibility of adding new entity to the collection
		/// </summary>
		protected virtual bool CheckAvailableToAddNewEntity()
		{
			return true;
		}

		/// <summary>
		/// Creates the filter that selects the entities shown in the list.
		/// </summary>
		/// <returns>The created filter.</returns>
		protected virtual ViewFilter<EntityType> CreateViewFilter()
		{
			return new ChangeContextViewFilter<EntityType>(ChangeContext);
		}

		/// <summary>
		/// When a view model is about to be removed from the view model list,
		/// after finishing remove processing for it, the <see cref="Dispose"/>
		/// method will be called.
		/// </summary>
		/// <param name="disposing">Disposing context.</param>
		protected override void Dispose(bool disposing)
		{
			Storage.Instance.Updated.RemoveHandler(this, StorageUpdated);
			Storage.Instance.Updating.RemoveHandler(this, OnStorageUpdating);
			ChangeContext.Changed.RemoveHandler(this, HandleStorageItemsChanged);

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates a new view model, fills it with data from the entities currently stored in the storage
		/// and adds the new view model to the list of view models.
		/// </summary>
		/// <param name="collection">The collection for items.</param>
		/// <remarks>
		/// Override this method to control how the list of the view models is usually filled.
		/// </remarks>
		protected override void FillViewModels(IList<EntityViewModelType> collection)
		{
			base.FillViewModels(collection);

			// The list counts as having entities even when every item was hidden by the parent
			// filter, e.g. 3 filtered out and 0 shown still gives true.
			HasEntities = (filteredByParentCount > 0) || (collection.Count > 0);
		}

		/// <summary>
		/// Gets the filtered and sorted entities for the list.
		/// </summary>
		/// <returns>The entities for the list.</returns>
		protected sealed override IEnumerable<EntityType> GetEntities()
		{
			ViewFilter<EntityType> filter = CreateViewFilter();
			List<EntityType> entities = filter.FilterItems();
			// Captured here so that FillViewModels, which runs after GetEntities, can use it for
			// HasEntities.
			filteredByParentCount = filter.FilteredByParentCount;

			if (this.Comparer != null && entities.Count > 0)
				entities.Sort(this.Comparer);

			return entities;
		}

		/// <summary>
		/// Called on the event Storage.Instance.Updated occurs for to indicate
		/// that the storage items which affect the list may have changed.
		/// </summary>
		/// <param name="e">The event argument.</param>
		protected virtual bool HasAffectedCategory(StorageChangeEventArgs e)
		{
			return e.IsCategoryChanged(Storage.CommonCategory);
		}

		/// <summary>
		/// Called on the event Storage.Instance.Updated occurs to indicate that the storage items
		/// may have changed and this change affects the list.
		/// </summary>
		protected virtual void OnStorageUpdated()
		{
			Update();
			OnPropertyChanged("CanAddNewEntity");
		}

		/// <summary>
		/// Called on the event ItemsChangeContext&lt;EntityType&gt;.Changed occurs
		/// to indicate that the storage items has changed.
		/// </summary>
		/// <param name="e">The event argument.</param>
		protected virtual void OnStorageItemsChanged(ItemChangesEventArgs<EntityType> e)
		{
			// Only additions and removals change membership; other change kinds leave the view
			// models in place.
			if (e.HasChanges(ItemChangeType.Removed, ItemChangeType.Added))
			{
				// With no view models present, a full Update is used instead of incremental edits,
				// as the inline note explains.
				if (this.Entities.Count == 0)
				{
					// When current collection is empty
					// It is possible to catch exception
					// so Update impl is change here
					// and it will be more robust in the case when
					// IsInUpdate = true; Items = null
					Update();
				}
				else
				{
					// The dirty state is captured before edits so that IsDirtyChanged is raised
					// once, and only if removing or adding items actually flipped it.
					bool isDirty = IsDirty;

					// Remove

					foreach (ItemChange<EntityType> change in e.Changes)
					{
						// Removals are processed before additions, so an item removed and added in
						// the same batch ends with a fresh view model.
						if (change.ChangeType == ItemChangeType.Removed)
						{
							// Exclude the item view model from the list.
							for (int iItem = 0; iItem < this.Entities.Count; iItem++)
							{
								EntityViewModelType iItemViewModel = this.Entities[iItem];
								// Only the first matching view model is removed, and it is
								// disposed before it leaves the list.
								if (iItemViewModel.ContainEntity(change.Item))
								{
									IDisposable disposable = this.Entities[iItem] as IDisposable;
									if (disposable != null)
										disposable.Dispose();

									this.Entities.RemoveAt(iItem);
									break;
								}
							}
						}
					}

					// Add

	  				foreach (ItemChange<EntityType> change in e.Changes)
					{
						if (change.ChangeType == ItemChangeType.Added)
						{
							// Create a new item view model and prepend it to the list.
							EntityViewModelType viewModel = CreateViewModel(change.Item);
							// The list subscribes to each new child's dirty state so that
							// list-level IsDirty follows it.
							viewModel.IsDirtyChanged.AddHandler(this, this.ChildIsDirtyChanged);
							InsertNewEntity(viewModel);
						}
					}
					// If the incremental edits emptied the list, a full rebuild replaces them and
					// no dirty notification is raised.
					if (Entities.Count == 0)
					{
						//  It is possible to catch exception in the item view model
						//  when we remove sneaked item from the categorty
						//  To avoid it we update full collection here
				  Update();
						return;
					}

					if (this.IsDirty != isDirty)
						this.OnIsDirtyChanged();
				}
			}
		}

		/// <summary>
		/// Called when the storage is updated.
		/// </summary>
		protected void StorageUpdated(object sender, StorageChangeEventArgs e)
		{
			// Only changes in a relevant category rebuild the list, but CanAddNewEntity is
			// refreshed on every storage update.
			if (this.HasAffectedCategory(e))
				this.OnStorageUpdated();
			NotifyStorageChanged();
		}

		/// <summary>
		/// Inserts a new view model of the entity into the list.
		/// </summary>
		/// <param name="viewModel">The view model for the new entity.</param>
		protected virtual void InsertNewEntity(EntityViewModelType viewModel)
		{
			// New items are prepended, so the newest entity is shown first regardless of Comparer.
			Entities.Insert(0, viewModel);
		}

		/// <summary>
		/// Called when the Storage.Instance is about to update data.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnStorageUpdating(object sender, EventArgs e)
		{
			NotifyStorageChanged();
		}

		/// <summary>
		/// Called when the list of the storage entities for the view model is changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void HandleStorageItemsChanged(object sender, ItemChangesEventArgs<EntityType> e)
		{
			OnStorageItemsChanged(e);
		}

		/// <summary>
		/// Notifies that the possibility to add a new entity may have changed.
		/// </summary>
		private void NotifyStorageChanged()
		{
			OnPropertyChanged("CanAddNewEntity", false);
		}

		#endregion Methods
	}
}
#pragma warning restore 0659
