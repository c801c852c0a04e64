using System;
using System.Reflection;

namespace Devart.Common.IoC
{
/// <summary>
/// Default resolver that creates component instances through constructor injection.
/// </summary>
public class DefaultIocResolver : IIocResolver
{
	readonly IocContainer _container;

	/// <summary>
	/// The selected constructor is cached per resolver. CreateDefaultResolver gives each
	/// registration its own resolver, so the cache belongs to one registration.
	/// </summary>
	ConstructorInfo _resolvedCtor;
	ParameterInfo[] _resolvedParams;

	/// <summary>
	/// Initializes a new instance of the <see cref="DefaultIocResolver"/> class.
	/// </summary>
	/// <param name="container">The IoC container instance that uses this resolver.</param>
	public DefaultIocResolver(IocContainer container)
	{
		_container = container;
	}

	private bool CanSatisfyDependency(ParameterInfo[] parameters)
	{
		foreach (ParameterInfo param in parameters)
		{
			if (!_container.CanResolve(param.ParameterType))
				return false;
		}

		return true;
	}

	#region IIocResolver Members

	/// <summary>
	/// Resolves component instance from a container.
	/// </summary>
	/// <param name="container">A container from which to get component instance.</param>
	/// <param name="registration">Registration information used for resolution.</param>
	/// <returns>Instance of a requests service.</returns>
	public object Resolve(IocContainer container, IocRegistration registration)
	{
		if (registration.Instance != null)
			return registration.Instance;

		// The constructor is selected once and reused on later resolves.
		if (_resolvedCtor == null && registration.ImplementorType != null)
			_resolvedCtor = ResolveCtor(registration.ImplementorType, out _resolvedParams);

		if (_resolvedCtor == null)
			throw new ComponentNotResolvableException(registration.ComponentType);

		object[] ctorParams = new object[_resolvedParams.Length];

		int i;
		try
		{
			for (i = 0; i < ctorParams.Length; i++)
				ctorParams[i] = container.Resolve(_resolvedParams[i].ParameterType);
		}
		catch (ComponentNotFoundException)
		{
			// we should restart resolving of constructor
			_resolvedCtor = null;
			return Resolve(container, registration);
		}

		object instance = _resolvedCtor.Invoke(ctorParams);
		// Storing the singleton makes the Instance check at the top return it on every later call.
		if (registration.Lifestyle == IocLifestyle.Singletone)
			registration.Instance = instance;

		return instance;
	}

	/// <summary>
	/// Selects the constructor to invoke in instance.
	/// </summary>
	/// <param name="type">The type to create.</param>
	/// <returns>Constructor to invoke.</returns>
	private ConstructorInfo ResolveCtor(Type type, out ParameterInfo[] resolvedCtorParams)
	{
		ConstructorInfo bestConstructor = null;

		ParameterInfo[] parameters;
		ConstructorInfo[] constructors = type.GetConstructors(
			BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

		resolvedCtorParams = new ParameterInfo[0];

		foreach (ConstructorInfo ctor in constructors)
		{
			parameters = ctor.GetParameters();
			// Chooses the constructor with the most parameters whose types can all be resolved; on
			// a tie the later one in GetConstructors order wins. Non-public constructors count
			// too, and a parameterless one always qualifies.
			if (parameters.Length >= resolvedCtorParams.Length || bestConstructor == null)
			{
				if (CanSatisfyDependency(parameters))
				{
					resolvedCtorParams = parameters;
					bestConstructor = ctor;
				}
			}
		}

		return bestConstructor;
	}

	#endregion
}

}
