using System;

namespace Devart.Common.IoC
{
/// <summary>
/// Structure for holding component registration information
/// </summary>
public class IocRegistration
{
	/// <summary>
	/// Resolvers write back into Instance. DefaultIocResolver stores a singleton there, and for
	/// service callbacks Instance first holds a ServiceCreatorCallback that IocServiceResolver
	/// replaces with the created service.
	/// </summary>
	Type _componentType;
	IocLifestyle _lifestyle;
	IIocResolver _resolver;
	Type _implementorType;
	object _instance;

	/// <summary>
	/// Gets or sets the type of the component.
	/// </summary>
	/// <value>The type of the component.</value>
	public Type ComponentType
	{
		get { return _componentType; }
		set { _componentType = value; }
	}

	/// <summary>
	/// Gets or sets the lifestyle of the component.
	/// </summary>
	/// <value>The lifestyle of the component.</value>
	public IocLifestyle Lifestyle
	{
		get { return _lifestyle; }
		set { _lifestyle = value; }
	}

	/// <summary>
	/// Gets or sets the resolver of the component.
	/// </summary>
	/// <value>The resolver of the component.</value>
	public IIocResolver Resolver
	{
		get { return _resolver; }
		set { _resolver = value; }
	}

	/// <summary>
	/// Gets or sets the implementor of the component.
	/// </summary>
	/// <value>The implementor of the component.</value>
	public Type ImplementorType
	{
		get { return _implementorType; }
		set { _implementorType = value; }
	}

	/// <summary>
	/// Gets or sets the instance of the component.
	/// </summary>
	/// <value>The instance of the component.</value>
	public object Instance
	{
		get { return _instance; }
		set { _instance = value; }
	}
}

}
