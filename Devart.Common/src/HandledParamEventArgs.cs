using System;

namespace Devart.Common
{

/// <summary>
/// Provides utility methods to create instances of <see cref="HandledParamEventArgs&lt;TParam&gt;"/>.
/// </summary>
[CLSCompliant(true)]
public static class HandledParamEventArgs
{
	/// <summary>
	/// Instanciates a new instance of the <see cref="HandledParamEventArgs&lt;TParam&gt;"/> class.
	/// </summary>
	/// <typeparam name="TParam">
	/// The type of event argument.
	/// </typeparam>
	/// <param name="param">
	/// The event argument value.
	/// </param>
	/// <returns>
	/// An instance of <see cref="HandledParamEventArgs&lt;TParam&gt;"/> object which contains <paramref name="param"/>.
	/// </returns>
	public static HandledParamEventArgs<TParam> From<TParam>(TParam param)
	{
		// Lets the type argument be inferred from param.
		return new HandledParamEventArgs<TParam>(param);
	}
}

/// <summary>
/// Handled only carries the flag; whatever raises the event has to check it and stop calling
/// further handlers.
/// </summary>
[CLSCompliant(true)]
public class HandledParamEventArgs<TParam> : ParamEventArgs<TParam>
{
	private bool handled;

	#region Constructors

	/// <summary>
	/// Internal, so outside this assembly instances come only from HandledParamEventArgs.From.
	/// </summary>
	internal HandledParamEventArgs(TParam param)
		: base(param)
	{
	}

	#endregion

	#region Public properties

	/// <summary>
	/// Gets or sets a value indicating whether this event is handled and no other handlers are needed to execute.
	/// </summary>
	/// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
	public bool Handled
	{
		get { return handled; }
		set { handled = value; }
	}

	#endregion
}

}
