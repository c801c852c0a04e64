using System;

/// <summary>
/// Defines weak event handler which holds weak reference to its target.
/// </summary>
internal interface IWeakTarget
{
	/// <summary>
	/// Gets the target ref.
	/// </summary>
	WeakReference TargetRef { get; }

	/// <summary>
	/// Unregisters event handler if necessary.
	/// </summary>
	void Detach();
}

/// <summary>
/// Defines weak event handler which exposes its invoke delegate.
/// </summary>
/// <typeparam name="THandler">Type of event handler.</typeparam>
internal interface IHandlerHolder<THandler> : IWeakTarget
	where THandler : class
{
	/// <summary>
	/// Gets the handler.
	/// </summary>
	THandler Handler { get; }
}
