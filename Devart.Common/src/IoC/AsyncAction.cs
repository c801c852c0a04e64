using System;

namespace Devart.Common.IoC
{
	/// <summary>
	/// Defines actions executed both synchronously and asynchronously.
	/// </summary>
	public interface IAction
	{
		/// <summary>
		/// Determines whether this instance is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		Boolean Enabled { get; }

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		String Description { get; }

		/// <summary>
		/// Executes action with the specified arguments.
		/// </summary>
		/// <param name="args">The arguments.</param>
		/// <returns>
		/// true if the action was executed correctly, otherwise false.
		/// </returns>
		Boolean Execute(params Object[] args);
	}

	/// <summary>
	/// Define dynamic text actions.
	/// </summary>
	public interface IDynamicTextAction : IAction
	{
		/// <summary>
		/// Gets text.
		/// </summary>
		String Text { get; }
	}

	/// <summary>
	/// Defines latched actions.
	/// </summary>
	public interface ILatchedAction : IAction
	{
		/// <summary>
		/// Determines whether action is latched (e.g., pressed, multiline, shown).
		/// </summary>
		/// <value><c>true</c> if latched; otherwise, <c>false</c>.</value>
		Boolean Latched { get; }
	}

	/// <summary>
	/// Defines visible actions.
	/// </summary>
	public interface IVisibleAction : IAction
	{
		/// <summary>
		/// Determines whether this action is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		Boolean Visible { get; }
	}
}
