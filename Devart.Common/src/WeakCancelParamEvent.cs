namespace Devart.Common
{
	/// <summary>
	/// Represents weak event with <see cref="CancelParamEventArgs{TParam}"/>.
	/// </summary>
	/// <typeparam name="TParam">Type of event param.</typeparam>
	public class WeakCancelParamEvent<TParam> : WeakEvent<CancelParamEventHandler<TParam>, CancelParamEventArgs<TParam>>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakCancelParamEvent{TParam}"/> class.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public WeakCancelParamEvent(object sender)
			: base(sender) { }
	}
}
