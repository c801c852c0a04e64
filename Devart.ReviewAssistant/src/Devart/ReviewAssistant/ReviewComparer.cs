using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
  /// <summary>
  /// The order of the reviews in the board's list.
  /// </summary>
  public class ReviewComparer: ItemsComparer<Review>
  {
    protected override ItemsChangeContext<Review> ChangeContext
    {
      get { return ChangeContexts.Reviews; }
    }
  }
}
