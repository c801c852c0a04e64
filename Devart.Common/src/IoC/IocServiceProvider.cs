using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

namespace Devart.Common.IoC
{

/// <summary>
/// Class representing container service that implements IServiceProvider.
/// </summary>
[Guid("D2F7B53C-68B9-4c45-8485-9C1838CB6F0B")]
public class IocServiceProvider : IocContainer, IServiceContainer
{
	/// <summary>
	/// Set only for a parent that is not an IocContainer; such a parent is asked through GetService
	/// after local registrations and the IocContainer parent chain.
	/// </summary>
	private IServiceProvider _parentProvider;

	/// <summary>
	/// Initializes a new instance of the <see cref="IocServiceProvider"/> class.
	/// </summary>
	/// <param name="parentProvider">The parent provider.</param>
	public IocServiceProvider(IServiceProvider parentProvider)
		: base(parentProvider as IocContainer)
	{
		// An IocContainer parent is already chained through the base constructor, so it is not
		// stored here as well, which would query it twice.
		if (!(parentProvider is IocContainer))
			_parentProvider = parentProvider;

		// GetService for these types returns this provider. The base constructor has already
		// registered it under IocContainer.
		Add(typeof(IServiceProvider), this);
		Add(typeof(IServiceContainer), this);
		Add(typeof(IocServiceProvider), this);
	}

	private IServiceContainer GetParentContainer()
	{
		IServiceContainer container = _parentProvider != null
			? (IServiceContainer)_parentProvider.GetService(typeof(IServiceContainer))
			: null;

		// Prefers the container the parent provider exposes as a service, then the parent itself
		// if it implements IServiceContainer.
		return container ?? _parentProvider as IServiceContainer;
	}

	/// <summary>
	/// Sets the parent.
	/// </summary>
	/// <param name="parentProvider">The parent.</param>
	/// <remarks>
	/// This method is a part of VS Designer infrastructure and should not be used in
	/// normal code.
	/// </remarks>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public void SetParent(IServiceProvider parentProvider)
	{
		if (_parentProvider != null || parent != null)
			throw new InvalidOperationException("SetParent can only be called if the parent was not specified in the constructor");

		if (parentProvider is IocContainer)
			SetParent((IocContainer)parentProvider);
		else
			_parentProvider = parentProvider;
	}

	/// <summary>
	/// Determines whether the Locator instance contains registration for
	/// the type represented by <paramref name="serviceType"/> parameter.
	/// </summary>
	/// <param name="serviceType">Type of the component.</param>
	/// <returns>true if type can be resolved; otherwise false.</returns>
	public override bool CanResolve(Type serviceType)
	{
		bool canResolve = base.CanResolve(serviceType);

		// For a non-container parent, any non-null service from GetService counts as resolvable.
		if (!canResolve && _parentProvider != null)
			return _parentProvider.GetService(serviceType) != null;

		return canResolve;
	}

	/// <summary>
	/// Resolves the core.
	/// </summary>
	/// <param name="serviceType">Type of the service.</param>
	/// <returns>Service instance.</returns>
	override protected object ResolveCore(Type serviceType)
	{
		object service = base.ResolveCore(serviceType);

		if (service == null && _parentProvider != null)
			service = _parentProvider.GetService(serviceType);

		return service;
	}

	#region IServiceProvider Members

	/// <summary>
	/// Gets the service object of the specified type.
	/// </summary>
	/// <param name="serviceType">The type.</param>
	/// <returns>Instance of service; or null if the service is not available.</returns>
	public object GetService(Type serviceType)
	{
		// Returns null for unknown types, as IServiceProvider expects, instead of throwing
		// ComponentNotFoundException.
		return TryResolve(serviceType);
	}

	#endregion

	#region IServiceContainer Members

	public void AddService(Type serviceType, ServiceCreatorCallback callback,
		bool promote)
	{
		// With promote and a parent container, the call is forwarded and nothing is registered
		// here; argument checks are then left to the parent.
		if (promote && GetParentContainer() != null)
		{
			GetParentContainer().AddService(serviceType, callback, promote);
			return;
		}

		if (serviceType == null)
			throw new ArgumentNullException("serviceType");

		if (callback == null)
			throw new ArgumentNullException("callback");

		// The callback is stored as the instance and is invoked on the first resolve by
		// IocServiceResolver.
		AddCore(serviceType, null, callback,
			IocServiceResolver.Instance, IocLifestyle.Singletone);
	}

	public void AddService(Type serviceType, ServiceCreatorCallback callback)
	{
		AddService(serviceType, callback, false);
	}

	public void AddService(Type serviceType, object serviceInstance, bool promote)
	{
		if (promote && GetParentContainer() != null)
		{
			GetParentContainer().AddService(serviceType, serviceInstance, promote);
			return;
		}

		if (serviceType == null)
			throw new ArgumentNullException("serviceType");

		if (serviceInstance == null)
			throw new ArgumentNullException("serviceInstance");

		// Registered as a singleton instance; a duplicate service type throws ArgumentException.
		Add(serviceType, serviceInstance);
	}

	public void AddService(Type serviceType, object serviceInstance)
	{
		AddService(serviceType, serviceInstance, false);
	}

	public void RemoveService(Type serviceType, bool promote)
	{
		if (promote && GetParentContainer() != null)
		{
			GetParentContainer().RemoveService(serviceType, promote);
			return;
		}

		if (serviceType == null)
			throw new ArgumentNullException("serviceType");

		Remove(serviceType);
	}

	public void RemoveService(Type serviceType)
	{
		RemoveService(serviceType, false);
	}

	#endregion
}

}
