/*
 * WPF value converter that adds the binding parameter, parsed as an invariant-culture double, to a
 * double source value; for example, 10 with parameter "5.5" gives 15.5. ConvertBack is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
  public sealed class AddConverter : IValueConverter
  {
    public AddConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return (double) value + double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
