using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Devart.Common
{
	/// <summary>
	/// One entry found by <see cref="FastDirectoryEnumerator"/>.
	/// </summary>
	public sealed class FileData
	{
		public readonly string Name;

		internal FileData(string dir, WIN32_FIND_DATA findData)
		{
			Name = findData.cFileName;
		}
	}

	/// <summary>
	/// The find buffer FindFirstFile/FindNextFile fill in; a class so that it is passed by reference.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal class WIN32_FIND_DATA
	{
		public FileAttributes dwFileAttributes;
		public uint ftCreationTime_dwLowDateTime;
		public uint ftCreationTime_dwHighDateTime;
		public uint ftLastAccessTime_dwLowDateTime;
		public uint ftLastAccessTime_dwHighDateTime;
		public uint ftLastWriteTime_dwLowDateTime;
		public uint ftLastWriteTime_dwHighDateTime;
		public uint nFileSizeHigh;
		public uint nFileSizeLow;
		public int dwReserved0;
		public int dwReserved1;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string cFileName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
		public string cAlternateFileName;
	}
}
