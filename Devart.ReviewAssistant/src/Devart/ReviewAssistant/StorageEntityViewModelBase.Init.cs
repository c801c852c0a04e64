using Devart.Common;

namespace Devart.ReviewAssistant
{
	public abstract partial class StorageEntityViewModelBase<TModel>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StorageEntityViewModelBase&lt;TModel&gt;"/> class.
		/// </summary>
		/// <param name="entity">An entity for which a view model is to be created.</param>
		/// <param name="updateMode">Whether a change of the editable copy refreshes all properties.</param>
		public StorageEntityViewModelBase(TModel entity, UpdateMode updateMode)
			: base(entity, updateMode)
		{
			this.updateMode = updateMode;
			entity.Changed.AddHandler(this, StorageItemUpdated);
			Initialize();
		}

		/// <summary>
		/// Takes a new editable copy of the entity: its changes mark the view model dirty.
		/// </summary>
		protected void RefreshEditable()
		{
			TModel oldEditable = this.editable;
			this.editable = CreateEditableInternal();
			if (object.ReferenceEquals(oldEditable, this.editable))
				return;

			this.editable.Changed.AddHandler(this, StorageItemChanged);
			if (oldEditable != null)
			{
				oldEditable.Changed.RemoveHandler(this, StorageItemChanged);
				OnEditableReplaced(ParamEventArgs.From(oldEditable, this.editable));
			}
		}
	}
}
