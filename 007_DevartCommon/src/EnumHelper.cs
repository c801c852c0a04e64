using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Devart.Common
{
	/// <summary>
	/// The [Description] texts of enum members; a member without one is shown by its name.
	/// </summary>
	public static class EnumHelper
	{
		public static string GetEnumDescription(this Enum value)
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			return GetDescription(field) ?? value.ToString();
		}

		public static IEnumerable<string> GetEnumDescriptions(this Type enumType)
		{
			foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
				yield return GetDescription(field) ?? field.Name;
		}

		private static string GetDescription(FieldInfo field)
		{
			if (field == null)
				return null;
			var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return attribute == null ? null : attribute.Description;
		}
	}
}
