namespace Devart.Common.IoC
{
	/// <summary>
	/// Defines interface for resolving IoC registrations.
	/// </summary>
	public interface IIocResolver
	{
		/// <summary>
		/// Resolves instance of the IoC container registration.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="registration">The registration.</param>
		/// <returns>Instance object binded by the registration in the container.</returns>
		object Resolve(IocContainer container, IocRegistration registration);
	}
}
