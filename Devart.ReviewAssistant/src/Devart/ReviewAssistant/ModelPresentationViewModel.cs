namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A model as an item of a list or a combo box, shown by its description.
    /// </summary>
    public abstract class ModelPresentationViewModel<TModel>
    {
        private readonly TModel item;

        protected ModelPresentationViewModel(TModel item)
        {
            this.item = item;
        }

        public TModel Item
        {
            get { return item; }
        }

        public abstract string Description { get; }
    }
}
