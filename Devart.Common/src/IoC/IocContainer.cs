using System;
using System.Reflection;
using System.Collections.Generic;

namespace Devart.Common.IoC
{

/// <summary>
/// Lightweight IoC container with support for inheritance, constructor injection
/// and contexts.
/// </summary>
public class IocContainer : IDisposable
{
	/// <summary>
	/// Lookups that miss here fall back to parent.
	/// </summary>
	protected IocContainer parent;
	private readonly Dictionary<Type, IocRegistration> registrations =
		new Dictionary<Type, IocRegistration>();
	private readonly object syncRoot = new object();

	private bool disposed;

	/// <summary>
	/// Types currently being resolved. While T is resolving, CanResolve(T) is false here, so a
	/// constructor that needs T is skipped or T comes from the parent instead of recursing forever.
	/// </summary>
	private List<Type> resolveStack = new List<Type>();

	/// <summary>
	/// Initializes a new instance of the <see cref="IocContainer"/> class.
	/// </summary>
	public IocContainer()
		: this(null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="IocContainer"/> class.
	/// </summary>
	/// <param name="parent">Parend container instance that will be used for resolving
	/// dependencies missing within current container.</param>
	public IocContainer(IocContainer parent)
	{
		this.parent = parent;
		// Registers itself so components can take IocContainer as a constructor parameter; Dispose
		// skips this entry.
		Add(typeof(IocContainer), this);
	}

	~IocContainer()
	{
		Dispose(false);
	}

	/// <summary>
	/// Sets the parent.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <exception cref="InvalidOperationException">If parent is already set</exception>
	/// <remarks>
	/// This method is a part of VS Designer infrastructure and should not be used in
	/// normal code.
	/// </remarks>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public void SetParent(IocContainer parent)
	{
		if (this.parent != null)
			throw new InvalidOperationException("SetParent can only be called if the parent was not specified in the constructor");

		this.parent = parent;
	}

	/// <summary>
	/// Adds to registrations.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	/// <param name="implementorType">Type of the implementor.</param>
	public void Add(Type componentType, Type implementorType)
	{
		// Defaults to a singleton lifestyle.
		Add(componentType, implementorType, IocLifestyle.Singletone);
	}

	/// <summary>
	/// Adds to registrations.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	/// <param name="implementorType">Type of the implementor.</param>
	/// <param name="lifestyle">The lifestyle.</param>
	public void Add(Type componentType, Type implementorType, IocLifestyle lifestyle)
	{
		if (implementorType == null)
			throw new ArgumentNullException("implementorType");

		AddCore(componentType, implementorType, null,
			CreateDefaultResolver(), lifestyle);
	}

	/// <summary>
	/// Adds to registrations.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	/// <param name="resolver">The resolver.</param>
	/// <param name="lifestyle">The lifestyle.</param>
	public void Add(Type componentType, IIocResolver resolver, IocLifestyle lifestyle)
	{
		if (resolver == null)
			throw new ArgumentNullException("resolver");

		AddCore(componentType, null, null, resolver, lifestyle);
	}

	/// <summary>
	/// Adds to registrations.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	/// <param name="implementor">The implementor.</param>
	public void Add(Type componentType, object implementor)
	{
		if (implementor == null)
			throw new ArgumentNullException("implementor");

		AddCore(componentType, null, implementor,
			CreateDefaultResolver(), IocLifestyle.Singletone);
	}

	/// <summary>
	/// Removes registration for a given component type.
	/// </summary>
	/// <param name="componentType">Type of a component.</param>
	public void Remove(Type componentType)
	{
		if (componentType == null)
			throw new ArgumentNullException("componentType");

		// After disposal, Remove and AddCore silently do nothing.
		if (disposed)
			return;

		registrations.Remove(componentType);
	}

	/// <summary>
	/// Clears all the registrations.
	/// </summary>
	public void Clear()
	{
		registrations.Clear();
	}

	/// <summary>
	/// Determines whether the Locator instance contains registration for
	/// the type represented by <paramref name="componentType"/> parameter.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	/// <returns>true if type can be resolved; otherwise false.</returns>
	public virtual bool CanResolve(Type componentType)
	{
		// This check takes no lock; only Resolve holds syncRoot.
		if (componentType == null)
			throw new ArgumentNullException("componentType");

		if (registrations.ContainsKey(componentType)
			&& !resolveStack.Contains(componentType))
		{
			return true;
		}

		if (parent != null && parent.CanResolve(componentType))
			return true;

		return false;
	}

	/// <summary>
	/// Resolves component of a given type.
	/// </summary>
	/// <typeparam name="T">Type to resolve.</typeparam>
	/// <returns>Instance of a given type.</returns>
	public T Resolve<T>()
	{
		return (T)Resolve(typeof(T));
	}

	/// <summary>
	/// Resolves component of a given type.
	/// </summary>
	/// <typeparam name="T">Type to resolve.</typeparam>
	/// <returns>Instance of a given type or default value for a type</returns>
	public T TryResolve<T>()
	{
		return (T)TryResolve(typeof(T));
	}

	/// <summary>
	/// Resolves component of a given type.
	/// </summary>
	/// <param name="componentType">Type to resolve.</param>
	/// <returns>Instance of a given type.</returns>
	public object Resolve(Type componentType)
	{
		// The lock covers the whole resolution, including component constructors. Nested resolves
		// on the same thread re-enter it, and a parent resolve takes the parent's own lock.
		lock (syncRoot)
		{
			if (componentType == null)
				throw new ArgumentNullException("componentType");

			object obj = ResolveCore(componentType);
			if (obj == null)
				throw new ComponentNotFoundException(componentType);

			return obj;
		}
	}

	/// <summary>
	/// Resolves component of a given type.
	/// </summary>
	/// <param name="componentType">Type to resolve.</param>
	/// <returns>Instance of a given type.</returns>
	public object TryResolve(Type componentType)
	{
		// CanResolve passing does not guarantee success: Resolve can still throw
		// ComponentNotResolvableException when no constructor fits.
		if (!CanResolve(componentType))
			return null;

		return Resolve(componentType);
	}

	/// <summary>
	/// Scans provided assembly file for all components marked with <see cref="IocRegisterAttribute"/> attibutes
	/// and adds registration to a container
	/// </summary>
	/// <param name="assembly">Assembly instance.</param>
	/// <param name="exportedOnly">Get only exported types, or all types from assembly.</param>
	public void ScanAssembly(Assembly assembly, bool exportedOnly)
	{
		Type[] types;
		if (exportedOnly)
			types = assembly.GetExportedTypes();
		else
			types = assembly.GetTypes();

		foreach (Type type in types)
		{
			IocRegisterAttribute[] attrs = (IocRegisterAttribute[])
				type.GetCustomAttributes(typeof(IocRegisterAttribute), false);

			// One class may register under several component types. A type that is already
			// registered throws ArgumentException and stops the scan partway.
			foreach (IocRegisterAttribute attr in attrs)
				Add(attr.ComponentType, type, attr.Lifestyle);
		}
	}

	/// <summary>
	/// Resolves the core.
	/// </summary>
	/// <param name="componentType">Type of the service.</param>
	/// <returns>Service instance.</returns>
	protected virtual object ResolveCore(Type componentType)
	{
		if (registrations.ContainsKey(componentType)
			&& !resolveStack.Contains(componentType))
		{
			// The type stays on resolveStack only while its resolver runs, which blocks
			// self-recursion.
			resolveStack.Add(componentType);

			try
			{
				IocRegistration registration = registrations[componentType];
				return registration.Resolver.Resolve(this, registration);
			}
			finally
			{
				resolveStack.Remove(componentType);
			}
		}

		// The parent throws ComponentNotFoundException when it has nothing, so null is returned
		// only from a container with no parent.
		if (parent != null)
			return parent.Resolve(componentType);

		return null;
	}

	/// <summary>
	/// Creates the default resolver instance.
	/// </summary>
	/// <returns>Default resolver instance.</returns>
	protected virtual IIocResolver CreateDefaultResolver()
	{
		return new DefaultIocResolver(this);
	}

	/// <summary>
	/// Adds to registrations core.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	/// <param name="implementorType">Type of the implementor.</param>
	/// <param name="instance">The instance.</param>
	/// <param name="resolver">The resolver.</param>
	/// <param name="lifestyle">The lifestyle.</param>
	protected void AddCore(Type componentType, Type implementorType, object instance,
		IIocResolver resolver, IocLifestyle lifestyle)
	{
		if (componentType == null)
			throw new ArgumentNullException("componentType");

		if (resolver == null)
			throw new ArgumentNullException("resolver");

		// Each component type may be registered only once per container; replacing a registration
		// needs a Remove first.
		if (registrations.ContainsKey(componentType))
			throw new ArgumentException("componentType already registered", "componentType");

		if (disposed)
			return;

		registrations.Add(componentType, new IocRegistration
		{
			ComponentType = componentType,
			ImplementorType = implementorType,
			Lifestyle = lifestyle,
			Resolver = resolver,
			Instance = instance
		});
	}

	/// <summary>
	/// Cleanup
	/// </summary>
	/// <param name="disposing"></param>
	protected virtual void Dispose(bool disposing)
	{
		// Dispose disposes every IDisposable instance held in a registration, including instances
		// supplied from outside through Add, but never this container. The finalizer path only
		// sets disposed and does not touch other objects.
		if (disposed)
			return;

		disposed = true;

		if (disposing)
		{
			foreach (IocRegistration registration in registrations.Values)
			{
				if (registration.Instance is IDisposable && registration.Instance != this)
					((IDisposable)registration.Instance).Dispose();
			}

			registrations.Clear();
		}
	}

	#region IDisposable Members

	/// <summary>
	/// Performs cleanup of all registrations
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
	}

	#endregion
}

}
