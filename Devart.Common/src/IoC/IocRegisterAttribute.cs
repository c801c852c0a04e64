using System;

namespace Devart.Common.IoC
{

/// <summary>
/// Class representing a registration type
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class IocRegisterAttribute : Attribute
{
	/// <summary>
	/// Read by IocContainer.ScanAssembly. Each attribute registers the marked class as implementor
	/// of ComponentType. The lifestyle defaults to Singletone.
	/// </summary>
	readonly Type _componentType;
	readonly IocLifestyle _lifestyle;

	/// <summary>
	/// Initializes a new instance of the <see cref="IocRegisterAttribute"/> class.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	public IocRegisterAttribute(Type componentType)
		: this(componentType, IocLifestyle.Singletone)
	{ 
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="IocRegisterAttribute"/> class.
	/// </summary>
	/// <param name="componentType">Type of the component.</param>
	/// <param name="lifestyle">Lifestyle of the component.</param>
	public IocRegisterAttribute(Type componentType, IocLifestyle lifestyle)
	{
		_componentType = componentType;
		_lifestyle = lifestyle;
	}

	/// <summary>
	/// Gets the type of the component.
	/// </summary>
	/// <value>The type of the component.</value>
	public Type ComponentType
	{
		get { return _componentType; }
	}

	/// <summary>
	/// Gets the lifestyle of the component.
	/// </summary>
	/// <value>The lifestyle of the component.</value>
	public IocLifestyle Lifestyle
	{
		get { return _lifestyle; }
	}
}

}
