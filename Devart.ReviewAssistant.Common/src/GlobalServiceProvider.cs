using System;
using System.ComponentModel.Design;
using Devart.Common.IoC;

namespace Devart.ReviewAssistant.Common
{
	/// <summary>
	/// The process-wide service registry: one <see cref="IocServiceProvider"/> that the parts of the
	/// program add their services to and ask them from.
	/// </summary>
	public static class GlobalServiceProvider
	{
		private static readonly IocServiceProvider provider = new IocServiceProvider(null);

		public static T GetService<T>()
		{
			return (T)provider.GetService(typeof(T));
		}

		public static object GetService(Type serviceType)
		{
			return provider.GetService(serviceType);
		}

		/// <summary>
		/// Registers the service; a later registration of the same type replaces the earlier one.
		/// </summary>
		public static void AddService<T>(T service)
		{
			provider.RemoveService(typeof(T));
			provider.AddService(typeof(T), service);
		}

		/// <summary>
		/// Registers a callback that creates the service when it is first asked for.
		/// </summary>
		public static void AddService<T>(ServiceCreatorCallback callback)
		{
			provider.RemoveService(typeof(T));
			provider.AddService(typeof(T), callback);
		}
	}
}
