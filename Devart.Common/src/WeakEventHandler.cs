using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.Common
{
	/// <summary>
	/// Provides static methods used to create or actually remove weak event handler.
	/// </summary>
	[CLSCompliant(true)]
	public static class WeakEventHandler
	{
		/// <summary>
		/// Creates new weak event handler wrapper.
		/// </summary>
		/// <typeparam name="TArgs"><see cref="EventArgs"/> type for the specified event handler.</typeparam>
		/// <param name="eventHandler">Event handler to wrap.</param>
		/// <param name="unregister">Delegate for unregister wrapper object from weak event.</param>
		/// <returns>The new wrapper object with the same signature as <paramref name="eventHandler"/>.</returns>
		public static EventHandler<TArgs> MakeWeak<TArgs>(this EventHandler<TArgs> eventHandler, UnregisterCallback<EventHandler<TArgs>> unregister)
			where TArgs : EventArgs
		{
			// The wrapper type is closed over the declaring type of the handler method at run
			// time, since its invoker takes the subscriber as a typed first argument.
			return WeakHandlerFactory.Create<EventHandler<TArgs>, TArgs>(typeof(WeakEventHandler<,>).MakeGenericType(eventHandler.Method.DeclaringType, typeof(TArgs)), eventHandler, unregister);
		}
		/// <summary>
		/// Unregisters wrapper from the source handler.
		/// </summary>
		/// <typeparam name="TArgs"><see cref="EventArgs"/> type for the specified event handler.</typeparam>
		/// <param name="sourceHandler">Source event handler with registered wrapper object.</param>
		/// <param name="value">Wrapper object which was created by <see cref="WeakEventHandler.MakeWeak{TArgs}"/> and must be unregistered from <paramref name="sourceHandler"/>.</param>
		/// <returns>Processed source <paramref name="sourceHandler"/>.</returns>
		public static EventHandler<TArgs> Unregister<TArgs>(EventHandler<TArgs> sourceHandler, EventHandler<TArgs> value)
			where TArgs : EventArgs
		{
			// Remove receives value by reference and may replace it; the returned value is what it
			// leaves there.
			WeakHandlerFactory.Remove<EventHandler<TArgs>, TArgs>(sourceHandler, value, ref value);
			return value;
		}

		/// <summary>
		/// Makes the specified event handler weak.
		/// </summary>
		/// <param name="eventHandler">The event handler to make weak.</param>
		/// <param name="unregister">The unregister event handler.</param>
		/// <returns>
		/// Created wrapped object with the same fields as <paramref name="eventHandler"/> but with weak reference on target object and method.
		/// </returns>
		public static EventHandler MakeWeak(this EventHandler eventHandler, UnregisterCallback<EventHandler> unregister)
		{
			// Same as the generic overload, for the non-generic EventHandler.
			return WeakHandlerFactory.Create<EventHandler, EventArgs>(typeof(WeakEventHandler<>).MakeGenericType(eventHandler.Method.DeclaringType), eventHandler, unregister);
		}

		/// <summary>
		/// Unregisters wrapper from the source handler.
		/// </summary>
		/// <param name="sourceHandler">Source event handler with registered wrapper object.</param>
		/// <param name="value">Wrapper object which was created by <see cref="WeakEventHandler.MakeWeak"/> and must be unregistered from <paramref name="sourceHandler"/>.</param>
		/// <returns>Processed source <paramref name="sourceHandler"/>.</returns>
		public static EventHandler Unregister(EventHandler sourceHandler, EventHandler value)
		{
			WeakHandlerFactory.Remove<EventHandler, EventArgs>(sourceHandler, value, ref value);
			return value;
		}
	}

	/// <summary>
	/// Represents weak event handler with <see cref="EventArgs"/>.
	/// </summary>
	/// <typeparam name="TClass">Type of target object in event handler.</typeparam>
	[CLSCompliant(true)]
	public sealed class WeakEventHandler<TClass> : WeakEventHandlerBase<TClass, EventHandler, EventArgs>
		where TClass : class
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEventHandler{TClass}"/> class.
		/// </summary>
		/// <param name="eventHandler">Source event handler.</param>
		/// <param name="unregister">Delegate called when weak wrapper should be unregistered from actual handler.</param>
		public WeakEventHandler(EventHandler eventHandler, UnregisterCallback<EventHandler> unregister)
			: base(eventHandler, unregister) { }

		/// <summary>
		/// Gets the delegate to invoke event handler.
		/// </summary>
		/// <returns>Invoke delegate for specified target.</returns>
		protected override EventHandler GetInvokeDelegate()
		{
			// Points at this wrapper, not at the subscriber, so the event source that stores it
			// keeps only the wrapper alive.
			return new EventHandler(Invoke);
		}
	}

	/// <summary>
	/// Represents weak event handler with specified <see cref="TArgs"/> event arguments.
	/// </summary>
	/// <typeparam name="TClass">Type of target object in event handler.</typeparam>
	/// <typeparam name="TArgs">Event parameters for this event handler.</typeparam>
	[CLSCompliant(true)]
	public sealed class WeakEventHandler<TClass, TArgs> : WeakEventHandlerBase<TClass, EventHandler<TArgs>, TArgs>
		where TClass : class
		where TArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEventHandler&lt;TClass,TArgs&gt;"/> class.
		/// </summary>
		/// <param name="eventHandler">Source event handler.</param>
		/// <param name="unregister">Delegate called when weak wrapper should be unregistered from actual handler.</param>
		public WeakEventHandler(EventHandler<TArgs> eventHandler, UnregisterCallback<EventHandler<TArgs>> unregister)
			: base(eventHandler, unregister) { }

		/// <summary>
		/// Gets the delegate to invoke event handler.
		/// </summary>
		/// <returns>Invoke delegate for specified target.</returns>
		protected override EventHandler<TArgs> GetInvokeDelegate()
		{
			return new EventHandler<TArgs>(Invoke);
		}
	}

	/// <summary>
	/// Represents base class for all WeakEventHandler-s.
	/// </summary>
	/// <typeparam name="TClass">Type of target object.</typeparam>
	/// <typeparam name="THandler">Type of event handler.</typeparam>
	/// <typeparam name="TArgs">Type of event argument.</typeparam>
	[CLSCompliant(true)]
	public abstract class WeakEventHandlerBase<TClass, THandler, TArgs> : IWeakTarget, IHandlerHolder<THandler>
		where TClass : class
		where THandler : class
		where TArgs : EventArgs
	{
		#region Fields
		/// <summary>
		/// Unregister callback for this object.
		/// </summary>
		protected UnregisterCallback<THandler> _unregister;

		/// <summary>
		/// Invoke handler delegate to call event handlers.
		/// </summary>
		private readonly THandler invokeHandler;

		/// <summary>
		/// Weak reference to handler target.
		/// </summary>
		private WeakReference targetRef;

		/// <summary>
		/// Method handler of target class.
		/// </summary>
		private WeakEventHandlerInvoker method;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEventHandlerBase&lt;TClass,THandler,TArgs&gt;"/> class.
		/// </summary>
		/// <param name="eventHandler">The source handler delegate.</param>
		/// <param name="unregister">The unregister callback.</param>
		public WeakEventHandlerBase(Delegate eventHandler, UnregisterCallback<THandler> unregister)
		{
			// Only the target is held weakly; eventHandler is not stored, because it references
			// the target strongly.
			targetRef = new WeakReference(eventHandler.Target);
			// Open-instance delegate with a null target: the subscriber is supplied per call. The
			// handler must be an instance method whose declaring type fits TClass, or
			// CreateDelegate throws.
			method = (WeakEventHandlerInvoker)Delegate.CreateDelegate(typeof(WeakEventHandlerInvoker), null, eventHandler.Method);
			// This virtual call runs from the base constructor before the derived constructor
			// body, so overrides must not rely on derived fields. The delegate is created once, so
			// every conversion returns the same instance.
			invokeHandler = GetInvokeDelegate();
			_unregister = unregister;
		}

		/// <summary>
		/// Checks that <typeparamref name="THandler"/> is derived from <see cref="Delegate"/>.
		/// </summary>
		static WeakEventHandlerBase()
		{
			// THandler cannot be constrained to Delegate, so this check runs once per closed type.
			// The exception surfaces wrapped in a TypeInitializationException.
			if (!typeof(THandler).IsSubclassOf(typeof(Delegate)))
				throw new InvalidOperationException(typeof(THandler).Name + " should be derived from the Delegate class.");
		}
		#endregion

		#region Handler public instance params
		/// <summary>
		/// Gets the target ref.
		/// </summary>
		/// <value>The target ref.</value>
		public WeakReference TargetRef { get { return targetRef; } }
		#endregion

		#region Handler public instance methods
		/// <summary>
		/// Gets the handler.
		/// </summary>
		/// <value>The handler.</value>
		THandler IHandlerHolder<THandler>.Handler { get { return invokeHandler; } }

		/// <summary>
		/// Convert WeakEventHandlerBase object to invokeHandler delegate.
		/// </summary>
		/// <param name="weh">Weak handler to convert.</param>
		/// <returns>InvokeHandler delegate for this object.</returns>
		public static implicit operator THandler(WeakEventHandlerBase<TClass, THandler, TArgs> weh)
		{
			// Returns the cached delegate, so the instance used to subscribe can also unsubscribe.
			// A null wrapper throws NullReferenceException.
			return weh.invokeHandler;
		}
		#endregion

		#region Explicit Handler interface implementation
		/// <summary>
		/// Unregisters event handler if necessary.
		/// </summary>
		void IWeakTarget.Detach()
		{
			// The field is cleared before the callback, so a repeated Detach does not unregister
			// again, even one made from inside the callback.
			var unregister = _unregister;
			_unregister = null;
			if (unregister != null)
				unregister(invokeHandler);
		}
		#endregion

		#region Handler non-public instance methods

		/// <summary>
		/// Gets the invoke delegate.
		/// </summary>
		/// <returns>The invoke delegate.</returns>
		protected abstract THandler GetInvokeDelegate();

		/// <summary>
		/// Invokes the event handler.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The event args.</param>
		protected void Invoke(Object sender, TArgs e)
		{
			// The strong local keeps the target alive from the null test through the call. A
			// collected target makes the call a no-op; nothing here detaches the wrapper.
			var target = (TClass)targetRef.Target;
			if (target != null)
				method(target, sender, e);
		}
		#endregion

		#region Nested type: WeakEventHandlerInvoker
		/// <summary>
		/// Represents delegate for call method from specified target.
		/// </summary>
		private delegate void WeakEventHandlerInvoker(TClass target, Object sender, TArgs e);
		#endregion
	}
}
