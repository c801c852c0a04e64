using System.Collections.Generic;

namespace Devart.ReviewAssistant
{
    public abstract partial class EntityViewModel<TModel>
    {
        /// <summary>
        /// Every change of the entity marks the view model dirty; updateMode tells whether it also
        /// refreshes all properties.
        /// </summary>
        public EntityViewModel(TModel entity, UpdateMode updateMode)
        {
            this.entity = entity;
            this.updateMode = updateMode;
            this.errors = new List<EntityViewModelError>();
            entity.Changed.AddHandler(this, this.OnEntityChanged);
        }
    }
}
