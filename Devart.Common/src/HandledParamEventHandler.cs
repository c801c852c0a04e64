using System;

namespace Devart.Common
{
	/// <summary>
	/// Represents the method that will handle the event with <see cref="HandledParamEventArgs{TParam}"/>.
	/// </summary>
	/// <typeparam name="TParam">Type of args.</typeparam>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event argument.</param>
	[CLSCompliant(true)]
	public delegate void HandledParamEventHandler<TParam>(Object sender, HandledParamEventArgs<TParam> e);
}
