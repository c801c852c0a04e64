using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Selects the items of a change context that a list shows.
    /// </summary>
    public abstract class ViewFilter<T> where T : ModelBase<T>, IRowInfoItem, new()
    {
        private readonly ItemsChangeContext<T> changeContext;

        protected ViewFilter(ItemsChangeContext<T> changeContext)
        {
            this.changeContext = changeContext;
        }

        /// <summary>
        /// The number of items that passed the parent check, whether or not the rest of the filter
        /// kept them.
        /// </summary>
        public int FilteredByParentCount { get; protected set; }

        protected ItemsChangeContext<T> ChangeContext
        {
            get { return changeContext; }
        }

        public List<T> FilterItems()
        {
            return changeContext.Items.Where(CheckItem).ToList();
        }

        protected abstract bool CheckItem(T item);
    }

    /// <summary>
    /// Shows every item of the change context.
    /// </summary>
    public class ChangeContextViewFilter<T> : ViewFilter<T> where T : ModelBase<T>, IRowInfoItem, new()
    {
        public ChangeContextViewFilter(ItemsChangeContext<T> changeContext)
            : base(changeContext)
        {
        }

        protected override bool CheckItem(T item)
        {
            return true;
        }
    }
}
