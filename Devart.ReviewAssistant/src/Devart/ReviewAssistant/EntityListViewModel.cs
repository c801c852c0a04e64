/*
 * Fixes the item view model type to EntityViewModel of the same entity type.
 */
using Devart.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
	public abstract class EntityListViewModel<EntityType> : EntityListViewModel<EntityType, EntityViewModel<EntityType>>
		where EntityType : ModelBase<EntityType>, IRowInfoItem, new()
	{
	}
}
