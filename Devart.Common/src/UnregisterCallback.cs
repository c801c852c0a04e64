using System;

namespace Devart.Common
{
	/// <summary>
	/// Represents the method that will handle the event with specified params.
	/// </summary>
	/// <typeparam name="THandler">Type of event handler.</typeparam>
	/// <param name="eventHandler">Handler to unregister.</param>
	[CLSCompliant(true)]
	public delegate void UnregisterCallback<THandler>(THandler eventHandler) where THandler : class;
}
