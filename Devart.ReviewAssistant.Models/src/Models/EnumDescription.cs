/*
 * Pairs an enum value with display text, taken from its DescriptionAttribute when present and
 * otherwise from the value's name, and makes such pairs listable and sortable by that text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Devart.ReviewAssistant.Models
{
	public static class EnumDescription
	{
		public static EnumDescription<T> FromValue<T>(this T value) where T : struct
		{
			return new EnumDescription<T>(value);
		}

		public static string GetText<T>(T value) where T : struct
		{
			return EnumDescription.FromValue(value).Description;
		}
	}

	/// <summary>
	/// An enum value with the text of its [Description] (or its name, without one), for display.
	/// </summary>
	public class EnumDescription<T> : IComparable<EnumDescription<T>> where T : struct
	{
		public EnumDescription(T value)
		{
			Value = value;
			// The value must map to a named field: an undefined number or a combined flags value
			// has no such field, so GetField returns null and GetCustomAttribute throws
			// ArgumentNullException.
			var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(
				typeof(T).GetField(value.ToString()), typeof(DescriptionAttribute));
			Description = attribute != null ? attribute.Description : value.ToString();
		}

		public T Value { get; private set; }

		public string Description { get; private set; }

		public static IEnumerable<EnumDescription<T>> GetAllDescriptions()
		{
			return Enum.GetValues(typeof(T)).Cast<T>().Select(value => new EnumDescription<T>(value));
		}

		public int CompareTo(EnumDescription<T> other)
		{
			// Orders by display text under the current culture, not by the underlying numeric
			// value.
			return string.Compare(Description, other.Description, StringComparison.CurrentCulture);
		}

		public override string ToString()
		{
			return Description;
		}
	}
}
