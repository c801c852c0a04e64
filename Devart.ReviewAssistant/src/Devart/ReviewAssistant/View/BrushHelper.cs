/*
 * Colors for the comment types, each parsed once from a hex string when the class initializes,
 * plus shared brushes built from them for review states.
 */
using System.Windows;
using System.Windows.Media;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
    public static class BrushHelper
    {
        public static readonly Color NormalCommentColor
            = (Color)(System.Windows.Media.ColorConverter.ConvertFromString("#f1c232"));
        public static readonly Color DefectCommentColor
            = (Color)(System.Windows.Media.ColorConverter.ConvertFromString("#cc0000"));
        public static readonly Color FixedCommentColor
            = (Color)(System.Windows.Media.ColorConverter.ConvertFromString("#67a41f"));
        public static readonly Color QuestionCommentColor
            = (Color)(System.Windows.Media.ColorConverter.ConvertFromString("#3d85c6"));

        /// <summary>
        /// Pending reuses the normal comment color, rejected the defect color, and accepted the
        /// fixed color, so states and comment types share one palette.
        /// </summary>
        public static readonly SolidColorBrush PendingBrush
            = new SolidColorBrush(NormalCommentColor);

        public static readonly SolidColorBrush RejectedBrush
            = new SolidColorBrush(DefectCommentColor);

        public static readonly SolidColorBrush AcceptedBrush
            = new SolidColorBrush(FixedCommentColor);
    }
}
