using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Devart.Common
{
	/// <summary>
	/// The [Description] texts of enum values, for display; a value without one shows its name.
	/// </summary>
	public static class EnumHelper
	{
		public static string GetEnumDescription(this Enum value)
		{
			var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(
				value.GetType().GetField(value.ToString()), typeof(DescriptionAttribute));
			return attribute != null ? attribute.Description : value.ToString();
		}

		public static IEnumerable<string> GetEnumDescriptions(this Type enumType)
		{
			return Enum.GetValues(enumType).Cast<Enum>().Select(GetEnumDescription);
		}
	}
}
