namespace Devart.Common
{
	/// <summary>
	/// Represents weak event with <see cref="ParamEventArgs{TParam}"/>.
	/// </summary>
	/// <typeparam name="TParam">Type of event argument param.</typeparam>
	public class WeakParamEvent<TParam> : WeakEvent<ParamEventHandler<TParam>, ParamEventArgs<TParam>>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakParamEvent{TParam}"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public WeakParamEvent(object sender)
			: base(sender) { }
	}

	/// <summary>
	/// Represents weak event with <see cref="ParamEventArgs{TParam1,TParam2}"/>.
	/// </summary>
	/// <typeparam name="TParam1">Type of event argument param1.</typeparam>
	/// <typeparam name="TParam2">Type of event argument param2.</typeparam>
	public class WeakParamEvent<TParam1, TParam2> : WeakEvent<ParamEventHandler<TParam1, TParam2>, ParamEventArgs<TParam1, TParam2>>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakParamEvent{TParam1,TParam2}"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public WeakParamEvent(object sender)
			: base(sender) { }
	}
}
