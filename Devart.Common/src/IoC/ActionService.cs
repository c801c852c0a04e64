using System;

namespace Devart.Common.IoC
{

/// <summary>
/// Provides a mechanism for resolving a specific action
/// instance from a container.
/// </summary>
public class ActionService : IActionService
{
	/// <summary>
	/// Own registrations are looked up first; the parent service is asked only for action types
	/// this container cannot resolve.
	/// </summary>
	private readonly IocServiceProvider _container;
	private readonly IActionService _parentService;

	/// <summary>
	/// Instantiates the <see cref="ActionService"/> class.
	/// </summary>
	/// <param name="svcProvider">A container that provides an infrastructure to locate,
	/// resolve and inject dependencies.</param>
	public ActionService(IServiceProvider svcProvider)
		: this(svcProvider, null)
	{
	}

	/// <summary>
	/// Instantiates the <see cref="ActionService"/> class.
	/// </summary>
	/// <param name="svcProvider">A container that provides an infrastructure to locate,
	/// resolve and inject dependencies.</param>
	/// <param name="actionSvc">A parent <see cref="IActionService"/> instance, in
	/// case of not having the requested action object.</param>
	public ActionService(IServiceProvider svcProvider, IActionService actionSvc)
	{
		this._parentService = actionSvc;
		// If svcProvider is an IocContainer, it becomes the container's parent, so its
		// registrations also answer CanResolve and Resolve here.
		this._container = new IocServiceProvider(svcProvider);
	}

	#region IActionService Members

	/// <summary>
	/// Provides access to actions that are within the scope of the service.
	/// </summary>
	/// <param name="actionType">The type of the requesting action object.</param>
	/// <returns>An action object.</returns>
	public IAction this[Type actionType]
	{
		get
		{
			return GetAction(actionType);
		}
	}

	/// <summary>
	/// Provides access to actions that are within the scope of the service.
	/// </summary>
	/// <param name="actionType">The type of the requesting action object.</param>
	/// <returns>An action object.</returns>
	public IAction GetAction(Type actionType)
	{
		// Checking before resolving lets a missing action fall through to the parent instead of
		// raising ComponentNotFoundException.
		if (_container.CanResolve(actionType))
		{
			return (IAction)_container.Resolve(actionType);
		}

		if (_parentService != null)
		{
			return _parentService.GetAction(actionType);
		}

		// Throws rather than returning null, so callers of GetAction never see null from this
		// class.
		throw new InvalidOperationException(string.Format("The requested action '{0}' can not be found.", actionType));
	}

	/// <summary>
	/// Provides access to actions that are within the scope of the service.
	/// </summary>
	/// <typeparam name="T">The type of the requesting action object.</typeparam>
	/// <returns>An action object.</returns>
	public T GetAction<T>() where T : IAction
	{
		return (T)GetAction(typeof(T));
	}

	/// <summary>
	/// Determines whether the service has an service object of the specified type.
	/// </summary>
	/// <param name="actionType">The type of the requesting action object.</param>
	/// <returns>true if this action service can provide the service; otherwise false.</returns>
	public bool HasAction(Type actionType)
	{
		return _container.CanResolve(actionType)
			|| (_parentService != null && _parentService.HasAction(actionType));
	}

	/// <summary>
	/// Determines whether the service has an service object of the specified type.
	/// </summary>
	/// <typeparam name="T">The type of the requesting action object.</typeparam>
	/// <returns>true if this action service can provide the service; otherwise false.</returns>
	public bool HasAction<T>() where T : IAction
	{
		return HasAction(typeof(T));
	}

	/// <summary>
	/// Registers an action type within the service.
	/// </summary>
	/// <typeparam name="TAction">The CLR type of the service to register.</typeparam>
	public void RegisterAction<TAction>() where TAction : IAction
	{
		RegisterAction(typeof(TAction));
	}

	/// <summary>
	/// Registers an action type within the service.
	/// </summary>
	/// <param name="actionType">The CLR type of the service to register.</param>
	public void RegisterAction(Type actionType)
	{
		// The type is its own implementor and is a singleton: the first GetAction creates it and
		// later calls return the same object. Registering a type twice throws ArgumentException.
		_container.Add(actionType, actionType, IocLifestyle.Singletone);
	}

	/// <summary>
	/// Registers an action instance within the service.
	/// </summary>
	/// <param name="actionType">The CLR type of the service to register.</param>
	/// <param name="action">The object to register.</param>
	public void RegisterAction(Type actionType, IAction action)
	{
		// The given instance is returned on every lookup. A duplicate registration throws
		// ArgumentException.
		_container.Add(actionType, action);
	}

	/// <summary>
	/// Registers an action implementor type within the service.
	/// </summary>
	/// <param name="actionType">The CLR type of the service to register.</param>
	/// <param name="actionInstanceType">The object CLR type which implementor the service type.</param>
	public void RegisterAction(Type actionType, Type actionInstanceType)
	{
		// Uses the container's default Singletone lifestyle.
		_container.Add(actionType, actionInstanceType);
	}

	/// <summary>
	/// Revokes action registration.
	/// </summary>
	/// <param name="actionType">The type of the action object to revoke.</param>
	public void UnregisterAction(Type actionType)
	{
		// Only this service's registration is removed; an action of that type held by the parent
		// stays reachable.
		_container.Remove(actionType);
	}

	/// <summary>
	/// Executes the action that is within the service.
	/// </summary>
	/// <param name="actionType">The type of the requesting action object.</param>
	/// <param name="args">The arguments passed to the action.</param>
	/// <returns>true if action successfully executed; otherwise false.</returns>
	public bool ExecuteAction(Type actionType, params object[] args)
	{
		// A missing action throws InvalidOperationException from GetAction; false comes from
		// Execute or from a parent that returns null.
		IAction action = GetAction(actionType);
		return (action != null && action.Execute(args));
	}

	/// <summary>
	/// Executes the action that is within the service.
	/// </summary>
	/// <typeparam name="T">The type of the requesting action object.</typeparam>
	/// <param name="args">The arguments passed to the action.</param>
	/// <returns>true if action successfully executed; otherwise false.</returns>
	public bool ExecuteAction<T>(params object[] args) where T : IAction
	{
		return ExecuteAction(typeof(T), args);
	}

	#endregion
}

}
