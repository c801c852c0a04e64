namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The old and the new side of a change, e.g. the removed and the added file of a rename.
    /// </summary>
    public class Change<T>
    {
        public Change(T oldItem, T newItem)
        {
            Old = oldItem;
            New = newItem;
        }

        public T Old { get; private set; }

        public T New { get; private set; }
    }
}
