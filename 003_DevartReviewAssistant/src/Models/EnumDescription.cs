using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// Shortcuts for building an EnumDescription of an enum value and reading its text.
	/// </summary>
	public static class EnumDescription
	{
		public static EnumDescription<T> FromValue<T>(T value) where T : struct
		{
			return new EnumDescription<T>(value);
		}

		public static string GetText<T>(T value) where T : struct
		{
			return EnumDescription.FromValue(value).Description;
		}
	}
}
