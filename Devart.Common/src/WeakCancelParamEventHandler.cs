using System;

namespace Devart.Common
{
	/// <summary>
	/// Contains methods used to support weak events.
	/// </summary>
	public static class WeakCancelParamEventHandler
	{
		/// <summary>
		/// Creates new weak instance of event handler.
		/// </summary>
		/// <typeparam name="TParam">Type of event param.</typeparam>
		/// <param name="eventHandler">Source event handler to create weak wrapper for it.</param>
		/// <param name="unregister">Unregister delegate called when weak event handler should be removed.</param>
		/// <returns>The new weak instance of <paramref name="eventHandler"/>.</returns>
		public static CancelParamEventHandler<TParam> MakeWeak<TParam>(this CancelParamEventHandler<TParam> eventHandler, UnregisterCallback<CancelParamEventHandler<TParam>> unregister)
		{
			// The wrapper type is closed over the declaring type of the handler method at run
			// time. Its invoker takes the subscriber as a typed first argument, and that type is
			// not known statically.
			return WeakHandlerFactory.Create<CancelParamEventHandler<TParam>, CancelParamEventArgs<TParam>>(typeof(WeakCancelParamEventHandler<,>).MakeGenericType(eventHandler.Method.DeclaringType, typeof(TParam)), eventHandler, unregister);
		}

		/// <summary>
		/// Actually removes weak event handler.
		/// </summary>
		/// <typeparam name="TParam">Type of event param.</typeparam>
		/// <param name="sourceHandler">The source event handler.</param>
		/// <param name="value">The event handler which will be removed.</param>
		/// <returns>The source event handler after removing specific event.</returns>
		public static CancelParamEventHandler<TParam> Unregister<TParam>(CancelParamEventHandler<TParam> sourceHandler, CancelParamEventHandler<TParam> value)
		{
			// Remove takes value by reference and may replace it, so the method returns what
			// Remove leaves there, not the argument as passed.
			WeakHandlerFactory.Remove<CancelParamEventHandler<TParam>, CancelParamEventArgs<TParam>>(sourceHandler, value, ref value);
			return value;
		}
	}

	/// <summary>
	/// Represents weak event with <see cref="CancelParamEventHandler{TParam}"/>.
	/// </summary>
	/// <typeparam name="T">Type of event handler object.</typeparam>
	/// <typeparam name="TParam">Type of event param.</typeparam>
	public class WeakCancelParamEventHandler<T, TParam> : WeakEventHandlerBase<T, CancelParamEventHandler<TParam>, CancelParamEventArgs<TParam>>
		where T : class
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakCancelParamEventHandler{T,TParam}"/> class.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		/// <param name="unregister">Unregister delegate called when weak event handler should be removed.</param>
		public WeakCancelParamEventHandler(CancelParamEventHandler<TParam> eventHandler, UnregisterCallback<CancelParamEventHandler<TParam>> unregister)
			: base(eventHandler, unregister) { }
		
		/// <summary>
		/// Gets the invoke delegate.
		/// </summary>
		/// <returns>The invoke delegate.</returns>
		protected override CancelParamEventHandler<TParam> GetInvokeDelegate()
		{
			// The delegate points at this wrapper's Invoke, not at the subscriber, so whoever
			// stores it keeps only the wrapper alive.
			return new CancelParamEventHandler<TParam>(Invoke);
		}
	}
}
