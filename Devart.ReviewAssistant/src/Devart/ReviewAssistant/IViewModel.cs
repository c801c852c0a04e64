using Devart.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A row of an entity list: it tells which entity it shows and whether it has unsaved changes.
    /// </summary>
    public interface IViewModel<TModel>
    {
        bool IsDirty { get; }

        WeakEvent IsDirtyChanged { get; }

        bool ContainEntity(TModel entity);
    }
}
