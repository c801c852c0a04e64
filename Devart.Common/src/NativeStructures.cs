/*
 * Declares three structs laid out sequentially, as C# structs are by default, for exchange with
 * native code: numbers as uint, pointers and handles as IntPtr, strings marshaled as ANSI char
 * pointers.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Represents native header structure.
/// </summary>
internal struct NativeHeader
{
	public uint HeaderSize;
	public uint EntryCount;
	public uint Revision;
	/// <summary>
	/// LPStr passes a pointer, not inline text.
	/// </summary>
	[MarshalAs(UnmanagedType.LPStr)]
	public string Label;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Location;
	/// <summary>
	/// IntPtr follows pointer width, so the native layout size differs between 32- and 64-bit
	/// processes.
	/// </summary>
	public IntPtr Handle;
}

/// <summary>
/// Represents native details structure.
/// </summary>
internal struct NativeDetails
{
	public uint Id;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Title;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Path;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Owner;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Version;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Comment;
	public uint Flags;
	public IntPtr Cookie;
	public uint Length;
	public IntPtr Data;
	public uint Status;
	public IntPtr Context;
}

/// <summary>
/// Represents native summary structure.
/// </summary>
internal struct NativeSummary
{
	public uint Major;
	public uint Minor;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Name;
	[MarshalAs(UnmanagedType.LPStr)]
	public string Description;
	public uint Kind;
	public IntPtr Token;
}
