namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Content of an editor adornment that reserves room for itself.
    /// </summary>
    public interface IReviewCommentHost
    {
        double GetEstimatedHeight(double availableWidth);
    }
}
