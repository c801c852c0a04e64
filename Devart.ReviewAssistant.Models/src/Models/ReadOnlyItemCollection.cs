/*
 * Read-only view over an ItemCollection of model items, handed to the base collection.
 */
namespace Devart.ReviewAssistant.Models
{
	public class ReadOnlyItemCollection<TItem> : Devart.Common.ReadOnlyCollection<TItem>
		where TItem : ModelBase<TItem>, new()
	{
		#region Constructors
		public ReadOnlyItemCollection(ItemCollection<TItem> collection)
			: base(collection)
		{
		}
		#endregion
	}
}
