using System;

namespace Devart.Common.IoC
{

/// <summary>
/// Class representing scope of instance resolution process for a given type.
/// </summary>
/// <remarks>
/// IocResolveScope must be allocated on a stack to take advantages of RAII.
/// </remarks>
public class IocResolveScope : IDisposable
{
	/// <summary>
	/// Adds the instance on construction and removes it on Dispose, so use it in a using block. The
	/// instance itself is not disposed.
	/// </summary>
	readonly IocContainer _container;
	readonly Type _serviceType;

	/// <summary>
	/// Initializes a new instance of the <see cref="IocResolveScope"/> class.
	/// </summary>
	/// <param name="container">The container in scope of which service instance
	/// should stay.</param>
	/// <param name="externalType">Type of the service.</param>
	/// <param name="externalInstance">The service instance.</param>
	public IocResolveScope(IocContainer container, Type externalType, object externalInstance)
	{
		_container = container;
		_serviceType = externalType;

		// Throws ArgumentException if the type is already registered, so two scopes for the same
		// type cannot be open on one container at once.
		container.Add(externalType, externalInstance);
	}

	#region IDisposable Members

	/// <summary>
	/// Releases scopes of its handled instances.
	/// </summary>
	public void Dispose()
	{
		_container.Remove(_serviceType);
	}

	#endregion
}

}
