using System;

namespace Devart.Common.IoC
{
	/// <summary>
	/// Defines methods for action management.
	/// </summary>
	public interface IActionService
	{
		/// <summary>
		/// Gets the action instance by the type. Only one instance of the action exists in service.
		/// </summary>
		/// <param name="actionType">Type of the action.</param>
		/// <returns>The action.</returns>
		IAction this[Type actionType] { get; }

		/// <summary>
		/// Registers action by its type.
		/// </summary>
		/// <typeparam name="TAction">The type of the action.</typeparam>
		void RegisterAction<TAction>() where TAction : IAction;

		/// <summary>
		/// Registers action by its type.
		/// </summary>
		/// <param name="actionType">Type of the action.</param>
		void RegisterAction(Type actionType);

		/// <summary>
		/// Registers specified action of type.
		/// </summary>
		/// <param name="actionType">The type of action.</param>
		/// <param name="action">The action.</param>
		void RegisterAction(Type actionType, IAction action);

		/// <summary>
		/// Registers new action by type.
		/// If actionType is a service type, the action instance will implement the interface type provided.
		/// </summary>
		/// <param name="actionType">The type of action.</param>
		/// <param name="actionInstanceType">Type of the action instance.</param>
		void RegisterAction(Type actionType, Type actionInstanceType);

		/// <summary>
		/// Unregisters the action with the specified type.
		/// </summary>
		/// <param name="actionType">Type of the action.</param>
		void UnregisterAction(Type actionType);

		/// <summary>
		/// Determines whether service contains the action with the specified type.
		/// </summary>
		/// <param name="actionType">The type of the action.</param>
		/// <returns>true when service contains an action, otherwise false</returns>
		Boolean HasAction(Type actionType);

		/// <summary>
		/// Determines whether service contains the action with the specified type.
		/// </summary>
		/// <typeparam name="T">The type of the action.</typeparam>
		/// <returns>true when service contains an action, otherwise false</returns>
		Boolean HasAction<T>() where T : IAction;

		/// <summary>
		/// Gets action instance by action type.
		/// </summary>
		/// <param name="actionType">Type of the action.</param>
		/// <returns>Action if it is registered, otherwise null.</returns>
		IAction GetAction(Type actionType);

		/// <summary>
		/// Gets action instance by action type.
		/// </summary>
		/// <typeparam name="T">The type of the action.</typeparam>
		/// <returns>Action if it is registered, otherwise default value.</returns>
		T GetAction<T>() where T : IAction;

		/// <summary>
		/// Executes action of the specified type.
		/// </summary>
		/// <param name="actionType">Action type.</param>
		/// <param name="args">The arguments.</param>
		/// <returns>true if the action was executed correctly, otherwise false.</returns>
		Boolean ExecuteAction(Type actionType, params Object[] args);

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <typeparam name="T">The type of the action.</typeparam>
		/// <param name="args">The arguments.</param>
		/// <returns>true if the action was executed correctly, otherwise false.</returns>
		Boolean ExecuteAction<T>(params Object[] args) where T : IAction;
	}
}
