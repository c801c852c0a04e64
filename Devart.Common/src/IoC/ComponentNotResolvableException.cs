using System;

namespace Devart.Common.IoC
{

/// <summary>
/// Exception that is thrown when failed to resolve given type from a container
/// </summary>
public class ComponentNotResolvableException : IocException
{
	/// <summary>
	/// Thrown by DefaultIocResolver when a registration has no instance and no constructor whose
	/// parameter types can all be resolved.
	/// </summary>
	readonly Type _componentType;

	/// <summary>
	/// Initializes a new instance of the <see cref="ComponentNotResolvableException"/> class.
	/// </summary>
	/// <param name="componentType">Type of the resolved component.</param>
	public ComponentNotResolvableException(Type componentType)
		: base("Failed to resolve component of type " + componentType + ".")
	{
		_componentType = componentType;
	}

	/// <summary>
	/// Gets the type of the component that failed to resolve.
	/// </summary>
	/// <value>The type of the component.</value>
	public Type ComponentType
	{
		get { return _componentType; }
	}
}

}
