using System;

namespace Devart.Common
{
	/// <summary>
	/// Creates the weak wrappers of event handlers and finds them again on removal.
	/// </summary>
	internal static class WeakHandlerFactory
	{
		public static THandler Create<THandler, TArgs>(Type wrapperType, Delegate handler, UnregisterCallback<THandler> unregister)
			where THandler : class
			where TArgs : EventArgs
		{
			var holder = (IHandlerHolder<THandler>)Activator.CreateInstance(wrapperType, handler, unregister);
			return holder.Handler;
		}

		/// <summary>
		/// Sets result to the wrapper in source that was made for value, or leaves it as it is.
		/// </summary>
		public static void Remove<THandler, TArgs>(THandler source, THandler value, ref THandler result)
			where THandler : class
			where TArgs : EventArgs
		{
			var sourceDelegate = source as Delegate;
			var valueDelegate = value as Delegate;
			if (sourceDelegate == null || valueDelegate == null)
				return;
			foreach (Delegate item in sourceDelegate.GetInvocationList())
			{
				var holder = item.Target as IHandlerHolder<THandler>;
				if (holder != null && ReferenceEquals(holder.TargetRef.Target, valueDelegate.Target))
				{
					result = holder.Handler;
					return;
				}
			}
		}
	}
}
