using System;
using System.ComponentModel.Design;

namespace Devart.Common.IoC
{

/// <summary>
/// Impolements service resolution mechanism in <see cref="IocServiceProvider"/>.
/// </summary>
/// <remarks>
/// It is implemented as singletone to avoid wasting of memory.
/// </remarks>
public class IocServiceResolver : IIocResolver
{
	IocServiceResolver()
	{
	}

	/// <summary>
	/// Keeps no state, so one shared object serves every registration.
	/// </summary>
	static readonly IocServiceResolver _instance = new IocServiceResolver();

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static IocServiceResolver Instance
	{
		get { return _instance; }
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
		if (registration.ComponentType == typeof(IServiceProvider)
			|| registration.ComponentType == typeof(IServiceContainer)
			|| registration.ComponentType == container.GetType())
		{
			return this;
		}

		// we avoid invoking ServiceCreatorCallback on each resolve
		// but instead call it once for a given service type and then return previously created instance
		object instance = registration.Instance;
		// The callback runs once with this container, and its result replaces it in the
		// registration. A null result is stored as well, and the container's Resolve then reports
		// the type as not found.
		if (instance is ServiceCreatorCallback)
		{
			instance = ((ServiceCreatorCallback)instance).Invoke(
				container as IServiceContainer, registration.ComponentType);

			registration.Instance = instance;
		}

		return instance;
	}

	#endregion
}

}
