using System;

namespace Devart.Common
{
	/// <summary>
	/// Represents the method that will handle the event with specified params.
	/// </summary>
	/// <typeparam name="TParam">Type of param.</typeparam>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event argument.</param>
	[CLSCompliant(true)]
	public delegate void ParamEventHandler<TParam>(Object sender, ParamEventArgs<TParam> e);

	/// <summary>
	/// Represents the method that will handle the event with specified params.
	/// </summary>
	/// <typeparam name="TParam1">Type of first param.</typeparam>
	/// <typeparam name="TParam2">Type of second param.</typeparam>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event argument.</param>
	[CLSCompliant(true)]
	public delegate void ParamEventHandler<TParam1, TParam2>(Object sender, ParamEventArgs<TParam1, TParam2> e);
}
