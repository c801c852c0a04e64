namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The IDE's command bars.
    /// </summary>
    public interface IBarManager
    {
        void UpdateView();
    }
}
