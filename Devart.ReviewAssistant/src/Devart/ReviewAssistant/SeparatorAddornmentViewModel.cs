/*
 * View model for a separator hosted among review comments. It keeps no state and reports a fixed
 * height for layout.
 */
#region using

#endregion

namespace Devart.ReviewAssistant
{
    public class SeparatorAddornmentViewModel : ViewModelBase, IReviewCommentHost
    {
        #region Construction
        public SeparatorAddornmentViewModel()
        {
        }
        #endregion

        #region IReviewCommentHost Members
        public double GetEstimatedHeight(double availableWidth)
        {
            // The estimate ignores the width, so an available width of 500 still gives 1.
            return 1;
        }
        #endregion
    }
}
