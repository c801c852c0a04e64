/*
 * Base for actions that sends any exception from the subclass's enabled check or execution to the
 * registered failure handler and reports false instead of throwing.
 */
using System;
using Devart.Common.IoC;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
	[System.CLSCompliant(true)]
	public abstract class ActionBase : IAction
	{
		public bool Enabled
		{
			get
			{
				try
				{
					// A subclass exception is handled here and the getter then falls through to
					// false.
					return this.GetEnabledInternal();
				}
				catch (Exception ex)
				{
					GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
				}
				return false;
			}
		}

		public string Description
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// The arguments reach PerformActionInternal unchanged. A thrown exception yields false,
		/// the same as a declined action.
		/// </summary>
		public bool Execute(params object[] args)
		{
			try
			{
				return this.PerformActionInternal(args);
			}
			catch (Exception ex)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
			}
			return false;
		}

		protected abstract bool GetEnabledInternal();
		protected abstract bool PerformActionInternal(params object[] args);
	}
}
