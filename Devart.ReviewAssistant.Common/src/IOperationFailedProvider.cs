/*
 * Contract for tracing or handling exceptions, optionally with the caller's name.
 */
using System;

namespace Devart.ReviewAssistant.Common
{
	public interface IOperationFailedProvider
	{
		void TraceException(Exception exception);
		void HandleException(Exception exception);
		void HandleException(Exception exception, string caller);
	}
}
