/*
 * Multi-value converter that finds a resource from an element and a key: values[0] is the element
 * searched and values[1] is the raw key. The key is passed through the configured converter if one
 * is set, otherwise it is formatted with the string format when it is a string. The result is then
 * looked up with TryFindResource.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

/// <summary>
/// Looks up a resource whose key is computed from the bound value.
/// </summary>
internal sealed class ResourceLookupConverter: IMultiValueConverter
{
  IValueConverter _converter;
  object _converterParameter;
  string _format;

  public ResourceLookupConverter()
  {
    
  }

  public IValueConverter GetConverter()
  {
    return _converter;
  }

  public void SetConverter(IValueConverter value)
  {
    _converter = value;
  }

  public object GetConverterParameter()
  {
    return _converterParameter;
  }

  public void SetConverterParameter(object value)
  {
    _converterParameter = value;
  }

  public string GetStringFormat()
  {
    return _format;
  }

  public void SetStringFormat(string value)
  {
    _format = value;
  }

  #region IMultiValueConverter Members

  public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
  {
    // Fewer than two bound values give null rather than an error.
    if (values.Length < 2)
      return null;
    var frameworkElement = values[0] as FrameworkElement;
    var resourceKey = values[1];
    if (GetConverter() != null)
    {
      resourceKey = GetConverter().Convert(resourceKey, targetType, GetConverterParameter(), culture);
    }
    else if (GetStringFormat() != null && resourceKey is string)
    {
      // Example: the format "Icon{0}" with the key "Open" looks up "IconOpen".
      resourceKey = string.Format(GetStringFormat(), resourceKey);
    }

    // A key that converts to null gives null without any lookup.
    if (resourceKey == null)
      return null;

    return frameworkElement.TryFindResource(resourceKey);
  }

  public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
  {
    throw new NotSupportedException();
  }

  #endregion
}
