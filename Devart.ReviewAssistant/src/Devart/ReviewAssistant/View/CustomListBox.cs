using System.Collections.Specialized;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A list box that selects its items by their identifiers: a review list entry by its list
    /// item id, a user by the user's id.
    /// </summary>
    public class CustomListBox : ListBox
    {
        private ISelectableItemIdentifier pendingIdentifier;

        /// <summary>
        /// Selects the item with the identifier, if the list has it.
        /// </summary>
        public bool Select(ISelectableItemIdentifier identifier)
        {
            foreach (object item in Items)
            {
                if (identifier.Equals(GetIdentifier(item)))
                {
                    SelectedItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Selects the item with the identifier, or the item once it is added to the list.
        /// </summary>
        public void SelectByIdentifier(ISelectableItemIdentifier identifier)
        {
            pendingIdentifier = Select(identifier) ? null : identifier;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (pendingIdentifier != null && Select(pendingIdentifier))
            {
                ScrollIntoView(SelectedItem);
                pendingIdentifier = null;
            }
        }

        private static ISelectableItemIdentifier GetIdentifier(object item)
        {
            var parent = item as CommentParent;
            if (parent != null)
                return parent.ListItemId;
            var user = item as UserViewModel;
            return user != null ? new GuidSelectableItemIdentifier(user.Editable.Id) : null;
        }
    }
}
