namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A row whose changes are applied to the store or cancelled.
    /// </summary>
    public interface IStorageViewModel<TModel> : IViewModel<TModel>
    {
        bool Apply(bool isSilentApply);

        bool Cancel(bool silent);
    }
}
