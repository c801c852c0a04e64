using System;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Identity of a list item, by which the list selects it again after it was rebuilt.
    /// </summary>
    public interface ISelectableItemIdentifier : IEquatable<ISelectableItemIdentifier>
    {
    }

    /// <summary>
    /// Item selection identifier by the id of the item's entity.
    /// </summary>
    public class GuidSelectableItemIdentifier : ISelectableItemIdentifier
    {
        private readonly Guid id;

        public GuidSelectableItemIdentifier(Guid id)
        {
            this.id = id;
        }

        public bool Equals(ISelectableItemIdentifier other)
        {
            var identifier = other as GuidSelectableItemIdentifier;
            return identifier != null && identifier.id == this.id;
        }
    }
}
