namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The view of one entity view model, which is its data context.
    /// </summary>
    public class EntityContentControl : DisposableControl
    {
    }
}
