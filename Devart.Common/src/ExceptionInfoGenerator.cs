using System;
using System.Text;

namespace Devart.Common
{
	/// <summary>
	/// Formats an exception with its inner exceptions for logs and error reports.
	/// </summary>
	public static class ExceptionInfoGenerator
	{
		public static string GetExceptionInfo(Exception exception)
		{
			StringBuilder builder = new StringBuilder();
			GenerateExceptionInfo(builder, exception);
			return builder.ToString();
		}

		public static void GenerateExceptionInfo(StringBuilder builder, Exception exception)
		{
			for (Exception current = exception; current != null; current = current.InnerException)
			{
				builder.AppendLine(current.GetType().FullName + ": " + current.Message);
				if (current.StackTrace != null)
					builder.AppendLine(current.StackTrace);
			}
		}
	}
}
