namespace Devart.Common.IoC
{
	/// <summary>
	/// Defines lifestyles for objects registered in the container.
	/// </summary>
	public enum IocLifestyle
	{
		/// <summary>
		/// The object will have one instance in the container.
		/// </summary>
		Singletone,
		/// <summary>
		/// Every object resolved by the container will be a new instance.
		/// </summary>
		Transient,
	}
}
