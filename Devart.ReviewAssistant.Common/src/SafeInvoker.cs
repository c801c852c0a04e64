/*
 * Runs delegates on the dispatcher captured by SetCurrentThreadAsMain, which must run first on the
 * main thread. Every exception, whether from the delegate or from dispatching, is turned into a
 * Failed event instead of being allowed to propagate.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using Devart.Common;

namespace Devart.ReviewAssistant.Common
{
	public static class SafeInvoker
	{
		/// <summary>
		/// Raised on exception.
		/// </summary>
		public static event ParamEventHandler<Exception> Failed;

		private static Dispatcher _mainDispatcher;

		public static object Invoke(Delegate method, params object[] args)
		{
			return Invoke(DispatcherPriority.Normal, method, args);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception type is unkown.")]
		public static object Invoke(DispatcherPriority priority, Delegate method, params object[] args)
		{
			try
			{
				// Blocks until the dispatcher thread has run the delegate, then returns its
				// result, or null if anything failed.
				return _mainDispatcher.Invoke(priority, new Func<object>(() =>
				{
					try
					{
						return method.DynamicInvoke(args);
					}
					catch (Exception e)
					{
						// DynamicInvoke wraps the delegate's own exception in a
						// TargetInvocationException, and that wrapper is what Failed receives.
						OnFailed(e);
					}

					return null;
				}));
			}
			catch (Exception e)
			{
				OnFailed(e);
			}

			return null;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception type is unkown.")]
		public static void BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args)
		{
			try
			{
				// Queues the call and returns at once; a failure inside the delegate is reported
				// later, on the dispatcher thread.
				_mainDispatcher.BeginInvoke(priority, new Action(() =>
				{
					try
					{
						method.DynamicInvoke(args);
					}
					catch (Exception e)
					{
						OnFailed(e);
					}
				}));
			}
			catch (Exception e)
			{
				OnFailed(e);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetCurrentThreadAsMain()
		{
			_mainDispatcher = Dispatcher.CurrentDispatcher;
		}

		private static void OnFailed(Exception e)
		{
			if (Failed != null)
				Failed(null, ParamEventArgs.From(e));
		}
	}
}
