using System;

namespace Devart.Common
{
	/// <summary>
	/// Contains methods used to support weak events.
	/// </summary>
	[CLSCompliant(true)]
	public static class WeakParamEventHandler
	{
		/// <summary>
		/// Creates new weak instance of event handler.
		/// </summary>
		/// <typeparam name="TParam">Type of event argument param.</typeparam>
		/// <param name="eventHandler">Source event handler to create weak wrapper for it.</param>
		/// <param name="unregister">Unregister delegate called when weak event handler should be removed.</param>
		/// <returns>The new weak instance of <paramref name="eventHandler"/>.</returns>
		public static ParamEventHandler<TParam> MakeWeak<TParam>(this ParamEventHandler<TParam> eventHandler, UnregisterCallback<ParamEventHandler<TParam>> unregister)
		{
			// The wrapper is closed over the declaring type of the handler method and TParam,
			// since its invoker takes the subscriber as a typed first argument.
			return WeakHandlerFactory.Create<ParamEventHandler<TParam>, ParamEventArgs<TParam>>(typeof(WeakParamEventHandler<,>).MakeGenericType(eventHandler.Method.DeclaringType, typeof(TParam)), eventHandler, unregister);
		}

		/// <summary>
		/// Creates new weak instance of event handler.
		/// </summary>
		/// <typeparam name="TParam1">Type of event argument param1.</typeparam>
		/// <typeparam name="TParam2">Type of event argument param2.</typeparam>
		/// <param name="eventHandler">Source event handler to create weak wrapper for it.</param>
		/// <param name="unregister">Unregister delegate called when weak event handler should be removed.</param>
		/// <returns>The new weak instance of <paramref name="eventHandler"/>.</returns>
		public static ParamEventHandler<TParam1, TParam2> MakeWeak<TParam1, TParam2>(this ParamEventHandler<TParam1, TParam2> eventHandler, UnregisterCallback<ParamEventHandler<TParam1, TParam2>> unregister)
		{
			// Same as above with both parameter types. The type argument order must match
			// WeakParamEventHandler<T, TParam1, TParam2>.
			return WeakHandlerFactory.Create<ParamEventHandler<TParam1, TParam2>, ParamEventArgs<TParam1, TParam2>>(typeof(WeakParamEventHandler<,,>).MakeGenericType(eventHandler.Method.DeclaringType, typeof(TParam1), typeof(TParam2)), eventHandler, unregister);
		}

		/// <summary>
		/// Actually removes weak event handler.
		/// </summary>
		/// <typeparam name="TParam">Type of event argument param.</typeparam>
		/// <param name="sourceHandler">The source event handler.</param>
		/// <param name="value">The event handler which will be removed.</param>
		/// <returns>The source event handler after removing specific event.</returns>
		public static ParamEventHandler<TParam> Unregister<TParam>(ParamEventHandler<TParam> sourceHandler, ParamEventHandler<TParam> value)
		{
			// Remove takes value by reference and may replace it; the method returns what it
			// leaves there, not the argument as passed.
			WeakHandlerFactory.Remove<ParamEventHandler<TParam>, ParamEventArgs<TParam>>(sourceHandler, value, ref value);
			return value;
		}

		/// <summary>
		/// Actually removes weak event handler.
		/// </summary>
		/// <typeparam name="TParam1">Type of event argument param1.</typeparam>
		/// <typeparam name="TParam2">Type of event argument param2.</typeparam>
		/// <param name="sourceHandler">The source event handler.</param>
		/// <param name="value">The event handler which will be removed.</param>
		/// <returns>The source event handler after removing specific event.</returns>
		public static ParamEventHandler<TParam1, TParam2> Unregister<TParam1, TParam2>(ParamEventHandler<TParam1, TParam2> sourceHandler, ParamEventHandler<TParam1, TParam2> value)
		{
			// Same contract as the single-parameter Unregister.
			WeakHandlerFactory.Remove<ParamEventHandler<TParam1, TParam2>, ParamEventArgs<TParam1, TParam2>>(sourceHandler, value, ref value);
			return value;
		}
	}

	/// <summary>
	/// Represents weak event handler with <see cref="ParamEventHandler{TParam}"/>.
	/// </summary>
	/// <typeparam name="T">Type of event handler object.</typeparam>
	/// <typeparam name="TParam">Type of event params.</typeparam>
	[CLSCompliant(true)]
	public sealed class WeakParamEventHandler<T, TParam> : WeakEventHandlerBase<T, ParamEventHandler<TParam>, ParamEventArgs<TParam>>
		where T : class
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakParamEventHandler{T,TParam}"/> class.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		/// <param name="unregister">Unregister delegate called when weak event handler should be removed.</param>
		public WeakParamEventHandler(ParamEventHandler<TParam> eventHandler, UnregisterCallback<ParamEventHandler<TParam>> unregister)
			: base(eventHandler, unregister) { }

		/// <summary>
		/// Gets the invoke delegate.
		/// </summary>
		/// <returns>The invoke delegate.</returns>
		protected override ParamEventHandler<TParam> GetInvokeDelegate()
		{
			// The delegate targets this wrapper's Invoke, so holding it keeps the wrapper alive
			// but not the subscriber.
			return new ParamEventHandler<TParam>(Invoke);
		}
	}

	/// <summary>
	/// Represents weak event handler with <see cref="ParamEventHandler{TParam}"/>.
	/// </summary>
	/// <typeparam name="T">Type of event handler object.</typeparam>
	/// <typeparam name="TParam1">Type of event argument param1.</typeparam>
	/// <typeparam name="TParam2">Type of event argument param2.</typeparam>
	[CLSCompliant(true)]
	public sealed class WeakParamEventHandler<T, TParam1, TParam2> : WeakEventHandlerBase<T, ParamEventHandler<TParam1, TParam2>, ParamEventArgs<TParam1, TParam2>>
		where T : class
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakParamEventHandler{T,TParam1,TParam2}"/> class.
		/// </summary>
		/// <param name="eventHandler">The event handler.</param>
		/// <param name="unregister">Unregister delegate called when weak event handler should be removed.</param>
		public WeakParamEventHandler(ParamEventHandler<TParam1, TParam2> eventHandler, UnregisterCallback<ParamEventHandler<TParam1, TParam2>> unregister)
			: base(eventHandler, unregister) { }

		/// <summary>
		/// Gets the invoke delegate.
		/// </summary>
		/// <returns>The invoke delegate.</returns>
		protected override ParamEventHandler<TParam1, TParam2> GetInvokeDelegate()
		{
			// Invoke fits here because ParamEventHandler<TParam1, TParam2> has the base class's
			// (sender, args) shape.
			return new ParamEventHandler<TParam1, TParam2>(Invoke);
		}
	}
}
