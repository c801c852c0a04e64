/*
 * Declares Win32 constants, enums and struct layouts in NativeMethods, the user32, kernel32,
 * advapi32, gdi32 and psapi entry points in UnsafeNativeMethods, and the GetDeviceCaps indexes.
 * The structs are passed to the entry points by ref or out, so their field order and sizes must
 * match the Win32 definitions exactly. Several structs must have their size field set by the
 * caller before the call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.Win32.SafeHandles;

namespace Devart.Common
{
	/// <summary>
	/// Win32 constants and structures used by the native calls of <see cref="UnsafeNativeMethods"/>.
	/// </summary>
	public static class NativeMethods
	{
		public const uint GENERIC_READ = 0x80000000u;
		public const uint FILE_SHARE_READ = 0x00000001u;
		public const uint FILE_SHARE_WRITE = 0x00000002u;
		public const uint FILE_SHARE_DELETE = 0x00000004u;
		public const uint OPEN_EXISTING = 3u;
		/// <summary>
		/// CreateFile needs this flag to return a handle to a directory rather than to a file.
		/// </summary>
		public const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000u;
		public const int WM_DRAWCLIPBOARD = 0x0308;
		public const int WM_CHANGECBCHAIN = 0x030D;
		/// <summary>
		/// Passed as the parent window to create a message-only window, which receives messages but
		/// is never shown.
		/// </summary>
		public static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

		[Flags]
		public enum SnapshotFlags : uint
		{
			/// <summary>
			/// Used with CreateToolhelp32Snapshot to include every running process in the snapshot.
			/// </summary>
			Process = 0x00000002,
		}

		public enum COMPUTER_NAME_FORMAT
		{
			/// <summary>
			/// The members keep the Win32 order starting at 0, because the native call receives the
			/// ordinal; reordering them would ask for a different name.
			/// </summary>
			ComputerNameNetBIOS,
			ComputerNameDnsHostname,
			ComputerNameDnsDomain,
			ComputerNameDnsFullyQualified,
			ComputerNamePhysicalNetBIOS,
			ComputerNamePhysicalDnsHostname,
			ComputerNamePhysicalDnsDomain,
			ComputerNamePhysicalDnsFullyQualified,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			/// <summary>
			/// GetWindowRect fills this in screen coordinates, and right and bottom lie just
			/// outside the window: left 100 and right 900 give a width of 800.
			/// </summary>
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct PROCESSENTRY32
		{
			/// <summary>
			/// Must be set to Marshal.SizeOf of this struct before Process32First, or the call
			/// fails.
			/// </summary>
			public uint dwSize;
			public uint cntUsage;
			public uint th32ProcessID;
			/// <summary>
			/// An IntPtr, so the struct's size differs between 32-bit and 64-bit processes; dwSize
			/// must therefore be computed at run time, not fixed.
			/// </summary>
			public IntPtr th32DefaultHeapID;
			public uint th32ModuleID;
			public uint cntThreads;
			public uint th32ParentProcessID;
			public int pcPriClassBase;
			public uint dwFlags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szExeFile;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct BY_HANDLE_FILE_INFORMATION
		{
			public uint FileAttributes;
			public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
			/// <summary>
			/// The volume serial together with the two index halves identifies a file: high 1 and
			/// low 5 combine as (1 &lt;&lt; 32) | 5 = 4294967301.
			/// </summary>
			public uint VolumeSerialNumber;
			public uint FileSizeHigh;
			public uint FileSizeLow;
			public uint NumberOfLinks;
			public uint FileIndexHigh;
			public uint FileIndexLow;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct WIN32_FIND_DATA
		{
			/// <summary>
			/// This nested struct is the one FindFirstFile below takes; it is a separate type from
			/// the top-level WIN32_FIND_DATA class.
			/// </summary>
			public uint dwFileAttributes;
			public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
			public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			public uint dwReserved0;
			public uint dwReserved1;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
			public string cAlternateFileName;
		}

		public enum TOKEN_INFORMATION_CLASS
		{
			/// <summary>
			/// The values are explicit because they must equal the Win32 class numbers, which do
			/// not start at 0.
			/// </summary>
			TokenElevationType = 18,
			TokenElevation = 20,
		}

		public enum TOKEN_ELEVATION_TYPE
		{
			/// <summary>
			/// The next two members follow implicitly as Full = 2 and Limited = 3.
			/// </summary>
			TokenElevationTypeDefault = 1,
			TokenElevationTypeFull,
			TokenElevationTypeLimited,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct TOKEN_ELEVATION
		{
			/// <summary>
			/// GetTokenInformation writes this into a raw buffer of Marshal.SizeOf bytes; a nonzero
			/// value means the token is elevated.
			/// </summary>
			public uint TokenIsElevated;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SYSTEMINFO
		{
			/// <summary>
			/// Under WOW64, GetSystemInfo reports the emulated architecture here, while
			/// GetNativeSystemInfo reports the real one.
			/// </summary>
			public ushort wProcessorArchitecture;
			public ushort wReserved;
			public uint dwPageSize;
			public IntPtr lpMinimumApplicationAddress;
			public IntPtr lpMaximumApplicationAddress;
			public UIntPtr dwActiveProcessorMask;
			public uint dwNumberOfProcessors;
			public uint dwProcessorType;
			public uint dwAllocationGranularity;
			public ushort wProcessorLevel;
			public ushort wProcessorRevision;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MEMORYSTATUSEX
		{
			/// <summary>
			/// Must be set to the struct's size, 64 bytes (two 4-byte fields plus seven 8-byte
			/// fields), before GlobalMemoryStatusEx is called.
			/// </summary>
			public uint dwLength;
			public uint dwMemoryLoad;
			public ulong ullTotalPhys;
			public ulong ullAvailPhys;
			public ulong ullTotalPageFile;
			public ulong ullAvailPageFile;
			public ulong ullTotalVirtual;
			public ulong ullAvailVirtual;
			public ulong ullAvailExtendedVirtual;
		}

		/// <summary>
		/// The 32-bit layout; GlobalMemoryStatusEx replaces it on every system since Windows 2000.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MEMORYSTATUS
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			/// <summary>
			/// Each size is a 32-bit value, so amounts above 4 GB do not fit.
			/// </summary>
			public uint dwTotalPhys;
			public uint dwAvailPhys;
			public uint dwTotalPageFile;
			public uint dwAvailPageFile;
			public uint dwTotalVirtual;
			public uint dwAvailVirtual;
		}
	}

	/// <summary>
	/// Win32 entry points of user32, kernel32, advapi32 and psapi; they exist on Windows only.
	/// </summary>
	public static class UnsafeNativeMethods
	{
		/// <summary>
		/// The delegate is marshaled as a function pointer, so the caller must keep it referenced
		/// for as long as the window uses it.
		/// </summary>
		public delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Return true to continue enumerating windows and false to stop.
		/// </summary>
		public delegate bool EnumThreadWindowsCallback(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool IsWindowUnicode(IntPtr hWnd);

		/// <summary>
		/// The int overloads truncate pointers in a 64-bit process. The Ptr variants below are
		/// exported by 64-bit user32 only, so a caller chooses between the two by IntPtr.Size.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SetWindowLongW(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongW(IntPtr hWnd, int nIndex, WndProc wndProc);

		[DllImport("user32.dll")]
		public static extern int SetWindowLongA(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongA(IntPtr hWnd, int nIndex, WndProc wndProc);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int nIndex, WndProc wndProc);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int nIndex, WndProc wndProc);

		/// <summary>
		/// The A and W variants of this and the calls above let a caller match the character set
		/// that IsWindowUnicode reports for the window.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int CallWindowProcW(IntPtr lpPrevWndFunc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern int CallWindowProcA(IntPtr lpPrevWndFunc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Gives the system's default handling of a message that a window procedure does not handle
		/// itself.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int DefWindowProcW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern int DefWindowProcA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern bool AllowSetForegroundWindow(uint dwProcessId);

		/// <summary>
		/// The high bit, 0x8000, is set while the key is down, which makes the short negative.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern short GetAsyncKeyState(int vKey);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool IsIconic(IntPtr hWnd);

		/// <summary>
		/// AppCloseListener calls this with SW_RESTORE before SetForegroundWindow, so a minimized
		/// main window comes back first.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool EnumThreadWindows(int dwThreadId, EnumThreadWindowsCallback lpfn, IntPtr lParam);

		/// <summary>
		/// nMaxCount is the buffer's capacity in characters, including the terminator. The call
		/// returns the number of characters copied, or 0 on failure.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref NativeMethods.RECT lpRect);

		/// <summary>
		/// The timeout is in milliseconds. The call returns false when no instance of the pipe
		/// becomes free in time or the pipe does not exist.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool WaitNamedPipe(string name, int timeout);

		/// <summary>
		/// On failure this returns INVALID_HANDLE_VALUE (-1), not zero. A successful handle must be
		/// closed with CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr CreateToolhelp32Snapshot(NativeMethods.SnapshotFlags dwFlags, uint th32ProcessID);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		public static extern bool Process32First(IntPtr hSnapshot, ref NativeMethods.PROCESSENTRY32 lppe);

		/// <summary>
		/// Returns false once the last process in the snapshot has been read.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		public static extern bool Process32Next(IntPtr hSnapshot, ref NativeMethods.PROCESSENTRY32 lppe);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);

		/// <summary>
		/// Check IsInvalid on the result; the handle closes when the SafeFileHandle is disposed.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GetFileInformationByHandle(SafeFileHandle hFile, out NativeMethods.BY_HANDLE_FILE_INFORMATION lpFileInformation);

		/// <summary>
		/// Returns -1 on failure; a valid handle must be closed with FindClose, not CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr FindFirstFile(string lpFileName, out NativeMethods.WIN32_FIND_DATA lpFindFileData);

		[DllImport("kernel32.dll")]
		public static extern bool FindClose(IntPtr hFindFile);

		/// <summary>
		/// lpnSize holds the buffer capacity on input. On success it returns the number of
		/// characters written, without the terminator; when the buffer is too small the call fails
		/// and lpnSize returns the size needed.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool GetComputerNameEx(NativeMethods.COMPUTER_NAME_FORMAT nameType, StringBuilder lpBuffer, ref uint lpnSize);

		/// <summary>
		/// Returns the next viewer in the chain. The window must pass WM_DRAWCLIPBOARD on to that
		/// viewer and leave the chain with ChangeClipboardChain before it is destroyed.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

		[DllImport("user32.dll")]
		public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		/// <summary>
		/// A device context from GetDC must be released with ReleaseDC using the same window
		/// handle.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// With LOGPIXELSX this returns the dots per inch: 144 against the base 96 gives a scale of
		/// 1.5.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		/// <summary>
		/// Returns a pseudo-handle for the current process, which does not need to be closed.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool TerminateProcess(IntPtr hProcess, uint uExitCode);

		/// <summary>
		/// The token handle returned here must be closed with CloseHandle.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool GetTokenInformation(IntPtr tokenHandle, NativeMethods.TOKEN_INFORMATION_CLASS tokenInformationClass, IntPtr tokenInformation, uint tokenInformationLength, out uint returnLength);

		/// <summary>
		/// Sets wow64Process to true when a 32-bit process runs on 64-bit Windows.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool IsWow64Process(IntPtr hProcess, ref bool wow64Process);

		[DllImport("kernel32.dll")]
		public static extern void GetNativeSystemInfo(ref NativeMethods.SYSTEMINFO lpSystemInfo);

		[DllImport("kernel32.dll")]
		public static extern void GetSystemInfo(ref NativeMethods.SYSTEMINFO lpSystemInfo);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GlobalMemoryStatusEx(ref NativeMethods.MEMORYSTATUSEX lpBuffer);

		[DllImport("kernel32.dll")]
		public static extern void GlobalMemoryStatus(ref NativeMethods.MEMORYSTATUS lpBuffer);

		/// <summary>
		/// size is in bytes, not a count: an array of 1024 ids is passed as 4096. bytesReturned / 4
		/// gives the number of ids filled, and a result equal to size may mean the array was too
		/// small.
		/// </summary>
		[DllImport("psapi.dll", SetLastError = true)]
		public static extern bool EnumProcesses(uint[] processIds, uint size, out uint bytesReturned);
	}

	/// <summary>
	/// Indexes of the device facts that GetDeviceCaps reads.
	/// </summary>
	public enum DeviceCaps
	{
		/// <summary>
		/// The horizontal dots per inch; LOGPIXELSY gives the vertical.
		/// </summary>
		LOGPIXELSX = 88,
		LOGPIXELSY = 90
	}
}
