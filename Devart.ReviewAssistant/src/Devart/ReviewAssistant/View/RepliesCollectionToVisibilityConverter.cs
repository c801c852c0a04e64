using System;
using System.Windows;
using System.Windows.Data;
using Devart.Common;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Converts a collection of replies to a visibility value.
    /// </summary>
    public sealed class RepliesCollectionToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RepliesCollectionToVisibilityConverter"/> class.
        /// </summary>
        public RepliesCollectionToVisibilityConverter(){}

        /// <summary>
        /// Converts <see cref="Devart.Common.ReadOnlyCollection{T}"/> of replies to 
        /// <see cref="Visibility.Visible"/> if not empty or <see cref="Visibility.Hidden"/> if empty.
        /// </summary>
        /// <param name="value">The source value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// A <see cref="Visibility"/> value.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hidden rather than Collapsed, so the space stays reserved when there are no replies.
            Visibility visibility = Visibility.Hidden;

            // Only a ReadOnlyCollection of ReplyViewModel is recognised; null or any other type
            // gives Hidden.
            ReadOnlyCollection<ReplyViewModel> replies = value as ReadOnlyCollection<ReplyViewModel>;
            if (replies != null)
            {
                if (replies.Count > 0)
                    visibility = Visibility.Visible;
            }

            return visibility;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Invalid - not supported.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
