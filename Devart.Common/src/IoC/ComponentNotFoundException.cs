using System;

namespace Devart.Common.IoC
{

/// <summary>
/// The exception that is thrown when locator explicitly does not register any actions
/// of the given type in its context
/// </summary>
public class ComponentNotFoundException : IocException
{
	/// <summary>
	/// Thrown by IocContainer.Resolve when neither this container nor any parent yields an
	/// instance. DefaultIocResolver catches it to retry constructor selection.
	/// </summary>
	readonly Type _componentType;

	/// <summary>
	/// Initializes a new instance of the <see cref="ComponentNotFoundException"/> class.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	public ComponentNotFoundException(Type componentType)
		: base("Component of type " + componentType +" was not found")
	{
		_componentType = componentType;
	}

	/// <summary>
	/// Gets the type of the component.
	/// </summary>
	/// <value>The type of the component.</value>
	public Type ComponentType
	{
		get { return _componentType; }
	}
}

}
