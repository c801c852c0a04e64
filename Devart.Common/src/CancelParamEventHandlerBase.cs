using System;

namespace Devart.Common
{
	/// <summary>
	/// Provides utility methods to create instances of <see cref="CancelParamEventArgs{TParam}"/>.
	/// </summary>
	[CLSCompliant(true)]
	public static class CancelParamEventArgs
	{
		public static CancelParamEventArgs<TParam> From<TParam>(TParam param)
		{
			return new CancelParamEventArgs<TParam>(param);
		}
	}

	/// <summary>
	/// Event argument with a parameter and a flag with which a handler cancels the action.
	/// </summary>
	[CLSCompliant(true)]
	public class CancelParamEventArgs<TParam> : ParamEventArgs<TParam>
	{
		public CancelParamEventArgs(TParam param)
			: base(param)
		{
		}

		public bool Cancel { get; set; }
	}
}
