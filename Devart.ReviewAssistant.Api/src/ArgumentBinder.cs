using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Devart.Common;
using Devart.ReviewAssistant.Api;
using Devart.ReviewAssistant.Api.Localization;

/// <summary>
/// Sets the command's parameters from the options of the command line.
/// </summary>
internal static class ArgumentBinder {
  /// <summary>
  /// Each option sets the property whose CommandOption label or second label matches its name,
  /// ignoring case: a switch becomes true, a list gets the value added, a date or a number is
  /// parsed with the given culture. An unknown option or a missing or bad value throws InvalidArgs.
  /// </summary>
  public static void HandleArguments(List<CommandLineArgument> arguments, ICommand command, CultureInfo culture) {
    ParametersBase parameters = command.GetParameters();
    foreach (CommandLineArgument argument in arguments) {
      PropertyInfo property = FindProperty(parameters, argument.ArgumentName);
      if (property == null) {
        throw new ReviewAssistantApiException(ApiErrorCode.InvalidArgs,
          string.Format(CultureInfo.CurrentCulture, S.UnknownOption, argument.ArgumentName));
      }
      if (property.PropertyType == typeof(bool)) {
        property.SetValue(parameters, true, null);
        continue;
      }
      object value = ConvertValue(argument.ArgumentValue, property.PropertyType, culture);
      if (value == null) {
        throw new ReviewAssistantApiException(ApiErrorCode.InvalidArgs,
          string.Format(CultureInfo.CurrentCulture, S.InvalidOptionValue, argument.ArgumentName));
      }
      if (property.PropertyType == typeof(List<string>)) {
        ((List<string>)property.GetValue(parameters, null)).Add((string)value);
      } else {
        property.SetValue(parameters, value, null);
      }
    }
  }

  private static PropertyInfo FindProperty(ParametersBase parameters, string name) {
    foreach (PropertyInfo property in parameters.GetType().GetProperties()) {
      CommandOptionAttribute option = (CommandOptionAttribute)Attribute.GetCustomAttribute(property, typeof(CommandOptionAttribute));
      if (option != null && (string.Equals(option.GetLabel(), name, StringComparison.OrdinalIgnoreCase) ||
          string.Equals(option.GetSecondLabel(), name, StringComparison.OrdinalIgnoreCase))) {
        return property;
      }
    }
    return null;
  }

  /// <summary>
  /// Returns null when the value is missing or does not parse.
  /// </summary>
  private static object ConvertValue(string text, Type type, CultureInfo culture) {
    if (text == null) {
      return null;
    }
    if (type == typeof(DateTime)) {
      DateTime date;
      return DateTime.TryParse(text, culture, DateTimeStyles.None, out date) ? (object)date : null;
    }
    if (type == typeof(int?)) {
      int number;
      return int.TryParse(text, NumberStyles.Integer, culture, out number) ? (object)number : null;
    }
    return text;
  }
}
