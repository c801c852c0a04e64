/*
 * Enumerates files, and optionally directories, under a path by calling the Win32 FindFirstFile
 * and FindNextFile functions directly and producing a FileData per entry. EnumerateFiles checks
 * its arguments, makes the path absolute and returns a lazy FileEnumerable, and each GetEnumerator
 * call starts a fresh FileEnumerator. For AllDirectories the enumerator walks depth first, keeping
 * a stack of DirectoryFrame objects for the parents it has to return to. FindHandle owns the
 * native search handle and releases it through FindClose.
 */
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using Microsoft.Win32.SafeHandles;

namespace Devart.Common
{
public static class FastDirectoryEnumerator
{
	public static IEnumerable<FileData> EnumerateFiles(string path)
	{
		return EnumerateFiles(path, "*", SearchOption.TopDirectoryOnly);
	}

	public static IEnumerable<FileData> EnumerateFiles(string path, string searchPattern)
	{
		return EnumerateFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
	}

	public static IEnumerable<FileData> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}

		if (searchPattern == null)
		{
			throw new ArgumentNullException("searchPattern");
		}

		if (searchOption != SearchOption.TopDirectoryOnly && searchOption != SearchOption.AllDirectories)
		{
			throw new ArgumentOutOfRangeException("searchOption");
		}

		path = Path.GetFullPath(path);
		// Nothing touches the disk here; the search starts on the first MoveNext of an enumerator.
		return new FileEnumerable(path, searchPattern, searchOption);
	}

	public static FileData[] GetFiles(string path, string searchPattern, SearchOption searchOption)
	{
		IEnumerable<FileData> files = EnumerateFiles(path, searchPattern, searchOption);
		List<FileData> list = new List<FileData>(files);
		FileData[] result = new FileData[list.Count];
		list.CopyTo(result);
		return result;
	}

	/// <summary>
	/// Returns false for a path that does not exist. It enumerates with getDirs true so that a
	/// subdirectory counts as content, and it skips the "." and ".." entries that a Win32 search
	/// returns, so a folder holding only those two is reported as empty.
	/// </summary>
	internal static bool IsDirectoryEmpty(string path)
	{
		bool isEmpty = false;

		if (Directory.Exists(path))
		{
			isEmpty = true;
			IEnumerator<FileData> enumerator = new FileEnumerator(path, "*", SearchOption.TopDirectoryOnly, true);
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Name == "." || enumerator.Current.Name == "..")
				{
					continue;
				}

				isEmpty = false;
				break;
			}
		}

		return isEmpty;
	}

	#region Inner classes

	sealed class FileEnumerable : IEnumerable<FileData>
	{
		readonly string _path;
		readonly string _searchPattern;
		readonly SearchOption _searchOption;

		public FileEnumerable(string path, string searchPattern, SearchOption searchOption)
		{
			this._path = path;
			this._searchPattern = searchPattern;
			this._searchOption = searchOption;
		}

		public IEnumerator<FileData> GetEnumerator()
		{
			// Passes getDirs false, so callers of EnumerateFiles get only files.
			return new FileEnumerator(_path, _searchPattern, _searchOption, false);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	[SuppressUnmanagedCodeSecurity]
	sealed class FileEnumerator : IEnumerator<FileData>, IDisposable
	{
		string _path;
		string _searchPattern;
		SearchOption _searchOption;
		Stack<DirectoryFrame> _directories;
		DirectoryFrame _directoryData;
		FindHandle _findHandle;
		/// <summary>
		/// One buffer is reused by every native call; Current copies it into a new FileData
		/// together with the directory being searched.
		/// </summary>
		WIN32_FIND_DATA _data = new WIN32_FIND_DATA();
		bool _getDirs;

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		static extern FindHandle FindFirstFile(string lpFileName, [In, Out] WIN32_FIND_DATA lpFindFileData);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		static extern bool FindNextFile(FindHandle hFindFile, [In, Out, MarshalAs(UnmanagedType.LPStruct)] WIN32_FIND_DATA lpFindFileData);

		public FileEnumerator(string path, string searchPattern, SearchOption searchOption, bool getDirs)
		{
			this._path = path;
			this._searchPattern = searchPattern;
			this._searchOption = searchOption;
			this._directoryData = new DirectoryFrame(path);
			this._getDirs = getDirs;

			if (_searchOption == SearchOption.AllDirectories)
			{
				_directories = new Stack<DirectoryFrame>();
			}
		}

		public FileData Current
		{
			get
			{
				return new FileData(_path, _data);
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		public void Dispose()
		{
			if (_findHandle != null)
				_findHandle.Dispose();
		}

		public bool MoveNext()
		{
			bool isFound = false;

			// A frame whose subdirectories list is already set has had its files enumerated, so
			// when the walk climbs back to it no new search starts and control goes straight to
			// its next subdirectory.
			if (_directoryData.subdirectories == null)
			{
				if (_findHandle == null)
				{
					new FileIOPermission(FileIOPermissionAccess.PathDiscovery, _path).Demand();
					string wildcardPath = Path.Combine(
						_path, _searchPattern);

					_findHandle = FindFirstFile(wildcardPath, _data);
					// An invalid handle, as for no match or a missing directory, ends this
					// directory's file pass.
					isFound = !_findHandle.IsInvalid;
				}
				else
				{
					isFound = FindNextFile(_findHandle, _data);
				}
			}

			if (isFound)
			{
				if ((_data.dwFileAttributes & FileAttributes.Directory) == FileAttributes.Directory
					&& _getDirs == false)
				{
					// Skips a directory entry by reading the next one; _findHandle is already set,
					// so the call goes to FindNextFile.
					return MoveNext();
				}
			}
			else if (_searchOption == SearchOption.AllDirectories)
			{
				if (_directoryData.subdirectories == null)
				{
					// Subdirectories are listed without searchPattern, so every one is visited
					// whatever the pattern. Because they go onto a stack, they are taken in
					// reverse order of this array. For A with B and C, C is searched first; the
					// walk then pops A, finds nothing new there and goes on to B. After B and A
					// run out, MoveNext returns false.
					string[] subDirs = Directory.GetDirectories(_path);
					_directoryData.subdirectories = new Stack<string>(subDirs);
				}

				if (_directoryData.subdirectories.Count > 0)
				{
					string subDirName = _directoryData.subdirectories.Pop();
					_directories.Push(_directoryData);
					_path = subDirName;
					_findHandle = null;
					_directoryData = new DirectoryFrame(_path);

					return MoveNext();
				}
				else if (_directories.Count > 0)
				{
					// Climbing back to the parent closes the handle of the finished child search.
					_directoryData = _directories.Pop();
					_path = _directoryData.directoryPath;

					if (_findHandle != null)
					{
						_findHandle.Close();
						_findHandle = null;
					}

					return MoveNext();
				}
			}

			return isFound;
		}

		public void Reset()
		{
			_findHandle = null;
		}

		internal sealed class DirectoryFrame
		{
			public readonly string directoryPath;
			public Stack<string> subdirectories;

			public DirectoryFrame(string directoryPath)
			{
				this.directoryPath = directoryPath;
			}
		}
	}

	/// <summary>
	/// A handle of 0 or -1 counts as invalid, which covers the INVALID_HANDLE_VALUE that
	/// FindFirstFile returns when nothing matches.
	/// </summary>
	sealed class FindHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		[DllImport("kernel32.dll")]
		[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
		static extern bool FindClose(IntPtr hFindFile);

		internal FindHandle() : base(true) { }

		protected override bool ReleaseHandle()
		{
			return FindClose(handle);
		}
	}

	#endregion
}

}
