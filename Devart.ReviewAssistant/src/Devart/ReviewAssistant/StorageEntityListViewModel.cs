/*
 * Generic list view model that fixes the item view model to StorageEntityViewModel of the same
 * entity, so derived lists supply only the entity type.
 */
#region using
using System.Windows;

#endregion

namespace Devart.ReviewAssistant
{
    public abstract class StorageEntityListViewModel<EntityType> : StorageEntityListViewModel<EntityType, StorageEntityViewModel<EntityType>>
            where EntityType : global::Devart.ReviewAssistant.Models.ModelBase<EntityType>, global::Devart.ReviewAssistant.Models.IRowInfoItem, global::Devart.ReviewAssistant.Models.IStorageContextHolder, new()
    {
        #region Construction
        protected StorageEntityListViewModel()
        {
        }
        #endregion
    }
}
