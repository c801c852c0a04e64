using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Devart.Common;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The converter that returns the background color depending on the comment type and status.
    /// </summary>
    public sealed class CommentTypeAndStatusToBackgroundConverter : IMultiValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the CommentTypeAndStatusToBackgroundConverter class.
        /// </summary>
        public CommentTypeAndStatusToBackgroundConverter()
        {
        }

        /// <summary>
        /// Converts comment's <see cref="CommentType"/> and <see cref="CommentStatus"/> to its background color.
        /// </summary>
        /// <param name="values">The binding target and status. Values[0] should be <see cref="CommentType"/>, values[1] - <see cref="CommentStatus"/>.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The converted color brush.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two values: a comment type followed by a comment status.
            if (values.Length != 2 || !(values[0] is CommentType) || !(values[1] is CommentStatus))
            {
                // UnsetValue appears while a binding is not resolved yet; DoNothing keeps the
                // current value instead of throwing.
                if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                    return Binding.DoNothing;
                throw new ArgumentException(UIStrings.CommentTypeAndStatusNotDefined);
            }

            var type = (CommentType)values[0];
            var status = (CommentStatus)values[1];

            // Closed status takes precedence over the comment type.
            if (status == CommentStatus.Closed)
                return Brushes.Gray;

            // Types with no case here get a transparent background.
            var color = Colors.Transparent;
            switch (type)
            {
                case CommentType.Defect:
                    color = BrushHelper.DefectCommentColor;
                    break;
                case CommentType.Question:
                    color = BrushHelper.QuestionCommentColor;
                    break;
                case CommentType.Comment:
                    color = BrushHelper.NormalCommentColor;
                    break;
            }

            // A new brush is created for every call.
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
