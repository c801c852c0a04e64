/*
 * COM interop declaration that lists setup instances or looks one up for the current process or
 * for a path.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.VisualStudio.Setup.Configuration
{
	[ComImport]
	[Guid("26AAB78C-4A60-49D6-AF3B-3C35BC93365D")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ISetupConfiguration2 : ISetupConfiguration
	{
		/// <summary>
		/// Methods marked new re-declare base members so the member order matches the native
		/// vtable.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		new IEnumSetupInstances EnumInstances();
		[return: MarshalAs(UnmanagedType.Interface)]
		ISetupInstance GetInstanceForCurrentProcess();
		[return: MarshalAs(UnmanagedType.Interface)]
		ISetupInstance GetInstanceForPath([MarshalAs(UnmanagedType.LPWStr)] string path);
		[return: MarshalAs(UnmanagedType.Interface)]
		new IEnumSetupInstances EnumAllInstances();
	}

}
