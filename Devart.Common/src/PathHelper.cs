/*
 * Path string utilities for Windows-style paths: resolving and relativizing by segments, building
 * canonical forms through trimming, lowercasing and trailing-separator rules, and searching a
 * ';'-separated directory list. Most methods pass their inputs through TrimPath or TrimPathParam
 * first, so null and surrounding whitespace are handled before any splitting. The resolving and
 * comparing methods never check that paths exist, while DirectoryExists and GetActualPathName
 * query the disk.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace Devart.Common {
  public static class PathHelper {
    public const string OneLevelUpPrefix = "..";

    /// <summary>
    /// Only a rooted path whose syntax DirectoryInfo accepts gives true. Bad characters, over-long
    /// or unsupported paths, and null (ArgumentNullException derives from ArgumentException) all
    /// give false. The directory need not exist.
    /// </summary>
    public static bool IsValidRootDirectory(string path) {
      try {
        new DirectoryInfo(path);
        return Path.IsPathRooted(path);
      }
      catch (ArgumentException) {
      }
      catch (PathTooLongException) {
      }
      catch (NotSupportedException) {
      }
      return false;
    }

    /// <summary>
    /// Resolves by segments. Example: "C:\a\b" with "..\c\d.txt" puts "C:\" in the buffer and
    /// splits the rest into [a, b] and [.., c, d.txt]; the ".." drops b, giving "C:\a\c\d.txt".
    /// Null inputs act as empty, and a rooted relativePath is returned as is.
    /// </summary>
    public static string GetAbsolutePath(string directoryPath, string relativePath) {
      TrimPathParam(ref directoryPath);
      TrimPathParam(ref relativePath);

      if (Path.IsPathRooted(relativePath))
        return relativePath;

      StringBuilder buffer = new StringBuilder();
      if (directoryPath.Length > 0)
        buffer.Append(Path.GetPathRoot(directoryPath));

      directoryPath = directoryPath.TrimEnd(Path.DirectorySeparatorChar);
      // TrimEnd can shorten a root such as C:\ to C:, which is shorter than the root held in
      // buffer, so Math.Min keeps Remove in range.
      directoryPath = directoryPath.Remove(0, Math.Min(buffer.Length, directoryPath.Length)).TrimStart(Path.DirectorySeparatorChar);
      relativePath = relativePath.Trim(Path.DirectorySeparatorChar);

      char[] separator = { '\\', '/' };
      string[] dirs = directoryPath.Split(separator, StringSplitOptions.RemoveEmptyEntries);
      string[] fnames = relativePath.Split(separator, StringSplitOptions.RemoveEmptyEntries);
      
      // Trailing separators are stripped from the root so that each later append adds exactly one
      // separator.
      while (buffer.Length > 0 && buffer[buffer.Length - 1] == Path.DirectorySeparatorChar)
        buffer.Length--;

      // Each leading ".." drops one directory segment. A "." is consumed but ends the scan without
      // dropping one. More ".." than segments makes upCount negative, so the loop below adds
      // nothing and only the root remains.
      int upCount = dirs.Length;
      int upPrefix = 0;
      foreach (string part in fnames) {
        if (part == ".") {
          upPrefix++;
          break;
        }
        else if (part == OneLevelUpPrefix)
          upPrefix++;
        else
          break;
        upCount--;
      }

      for (int i = 0; i < upCount; i++) {
        if (buffer.Length > 0)
          buffer.Append(Path.DirectorySeparatorChar);
        buffer.Append(dirs[i]);
      }

      for (int i = upPrefix; i < fnames.Length; i++) {
        if (buffer.Length > 0)
          buffer.Append(Path.DirectorySeparatorChar);
        buffer.Append(fnames[i]);
      }

      return buffer.ToString();
    }

    /// <summary>
    /// Gives false for empty input or for anything TrySetUri cannot parse as absolute URIs;
    /// otherwise it is a URI prefix test.
    /// </summary>
    public static bool IsPathInDirectory(string filePath, string directory) {
      if (string.IsNullOrEmpty(filePath))
        return false;

      Uri directoryUri;
      Uri fileUri;
      return TrySetUri(directory, filePath, out directoryUri, out fileUri) && directoryUri.IsBaseOf(fileUri);
    }

    /// <summary>
    /// Both sides are trimmed and lowercased, and the temp path ends with a separator, so this is a
    /// plain prefix match with nothing like ".." resolved.
    /// </summary>
    public static bool IsInTempDirectory(string path) {
      string tempPath = Path.GetTempPath();
      path = GetCanonicalFilePath(path, true);
      tempPath = GetCanonicalDirectoryPath(tempPath, true);

      if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(tempPath))
        return false;

      return path.StartsWith(tempPath);
    }

    public static bool IsEmptyDirectory(string directoryPath) {
      return FastDirectoryEnumerator.IsDirectoryEmpty(directoryPath);
    }

    public static string GetCanonicalFilePath(string path) {
      return GetCanonicalPath(path, false, false);
    }

    public static string GetCanonicalFilePath(string path, bool toLowerCase) {
      return GetCanonicalPath(path, false, toLowerCase);
    }

    public static string GetCanonicalDirectoryPath(string path) {
      return GetCanonicalPath(path, true, false);
    }

    public static string GetCanonicalDirectoryPath(string path, bool toLowerCase) {
      return GetCanonicalPath(path, true, toLowerCase);
    }

    public static string TrimPath(string path) {
      if (path == null)
        return null;
      return path.Trim(' ', '\t', '\r', '\n');
    }

    /// <summary>
    /// Segments are compared case-insensitively. Example: "C:\a\b" and "C:\a\c\f.txt" share C: and
    /// a, so one ".." for b precedes c and f.txt, giving "..\c\f.txt". UNC paths, and paths with no
    /// shared first segment such as another drive, come back without a relative form.
    /// </summary>
    public static string GetRelativePath(string directoryPath, string filePath) {
      TrimPathParam(ref directoryPath);
      TrimPathParam(ref filePath);

      if ((filePath.Length > 2) && (filePath.Substring(0, 2) == @"\\"))
        return filePath;

      directoryPath = directoryPath.Trim(Path.DirectorySeparatorChar);
      filePath = filePath.Trim(Path.DirectorySeparatorChar);

      string[] directoryDirs = directoryPath.Split(Path.DirectorySeparatorChar);
      string[] fileDirs = filePath.Split(Path.DirectorySeparatorChar);
      int matchCount = 0;
      int minCount = Math.Min(directoryDirs.Length, fileDirs.Length);

      for (int i = 0; i < minCount; i++) {
        if (directoryDirs[i].ToLowerInvariant() != fileDirs[i].ToLowerInvariant())
          break;
        matchCount++;
      }

      if (matchCount == 0)
        return filePath;

      string relativePath = string.Empty;

      for (int i = matchCount; i < directoryDirs.Length; i++) {
        if (i > matchCount)
          relativePath += Path.DirectorySeparatorChar;
        relativePath += OneLevelUpPrefix;
      }

      for (int i = matchCount; i < fileDirs.Length; i++) {
        if (relativePath.Length > 0)
          relativePath += Path.DirectorySeparatorChar;
        relativePath += fileDirs[i];
      }

      return relativePath;
    }

    /// <summary>
    /// "C:\a\b\" gives "b"; a path without separators is returned trimmed but whole; null gives an
    /// empty string.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults")]
    public static string GetLastPart(string path) {
      if (path == null)
        return string.Empty;

      path = TrimPath(path);
      string trimmedPath = path.TrimEnd(Path.DirectorySeparatorChar);
      int separatorIndex = trimmedPath.LastIndexOf(Path.DirectorySeparatorChar);
      if (separatorIndex >= 0)
        trimmedPath = trimmedPath.Substring(separatorIndex + 1, trimmedPath.Length - separatorIndex - 1);
      return trimmedPath;
    }

    /// <summary>
    /// A fileName found from the current directory wins. Otherwise the method returns the first
    /// existing combination from the ';'-separated list, without normalizing it, or null if none
    /// exists.
    /// </summary>
    public static string GetFullPath(string fileName, string pathVariable) {
      if (File.Exists(fileName))
        return Path.GetFullPath(fileName);
      if (!string.IsNullOrEmpty(pathVariable)) {
        string[] paths = pathVariable.Split(';');
        foreach (string item in paths) {
          string path = TrimPath(item);
          if (path.Length > 0) {
            string res = Path.Combine(path, fileName);
            if (File.Exists(res))
              return res;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Compares trimmed, lowercased strings only; "..", slash direction and relative forms are not
    /// normalized.
    /// </summary>
    public static bool FilesAreEqual(string path1, string path2) {
      return GetCanonicalPath(path1, false, true) == GetCanonicalPath(path2, false, true);
    }

    public static bool PathsAreEqual(string path1, string path2) {
      return GetPathWithoutBs(path1) == GetPathWithoutBs(path2);
    }

    public static void SetCanonicalFolderPath(ref string folderPath) {
      if (string.IsNullOrEmpty(folderPath))
        return;
      if (folderPath[folderPath.Length - 1] == '\\')
        folderPath = folderPath.Substring(0, folderPath.Length - 1);
    }

    /// <summary>
    /// Beyond Directory.Exists, the directory is opened by handle, since backup semantics allow
    /// directory handles. If the attribute bit tested as a reparse point is set, the target must
    /// also be listable via FindFirstFile, otherwise the result is false. A handle that cannot be
    /// opened still gives true.
    /// </summary>
    public static bool DirectoryExists(string path) {
      if (!Directory.Exists(path))
        return false;

      using (SafeFileHandle dirHandle = UnsafeNativeMethods.CreateFile(path, NativeMethods.GENERIC_READ,
                                                              NativeMethods.FILE_SHARE_DELETE | NativeMethods.FILE_SHARE_WRITE | NativeMethods.FILE_SHARE_READ,
                                                              IntPtr.Zero, NativeMethods.OPEN_EXISTING,
                                                              NativeMethods.FILE_FLAG_BACKUP_SEMANTICS | 0x00200000u, IntPtr.Zero)) {

        if (!dirHandle.IsInvalid) {
          NativeMethods.BY_HANDLE_FILE_INFORMATION fi;
          UnsafeNativeMethods.GetFileInformationByHandle(dirHandle, out fi);
          bool isReparsePoint = (fi.FileAttributes & 0x400u) != 0;
          if (isReparsePoint) {
            NativeMethods.WIN32_FIND_DATA dir_fd;
            IntPtr hFind = UnsafeNativeMethods.FindFirstFile(Path.Combine(path, "*"), out dir_fd); 
            if (hFind == new IntPtr(-1))
              return false;
            UnsafeNativeMethods.FindClose(hFind);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Walks from the leaf up to the root, taking each name's on-disk casing from its parent's
    /// listing; the root itself is uppercased. Example: c:\data\file.txt gives File.txt, then
    /// Data\File.txt, then C:\Data\File.txt. Paths that do not exist are returned unchanged.
    /// </summary>
    public static string GetActualPathName(string path) {
      if (!File.Exists(path) && !Directory.Exists(path)) {
        return path;
      }

      string result = string.Empty;
      while (!string.IsNullOrEmpty(path)) {
        DirectoryInfo di = new DirectoryInfo(path);
        string name = null;
        path = null;

        if (di.Parent == null) {
          name = di.FullName.ToUpperInvariant();
        }
        else {
          try {
            FileSystemInfo[] infos = di.Parent.GetFileSystemInfos(di.Name);
            if (infos.Length > 0)
              name = infos[0].Name;
          }
          catch (UnauthorizedAccessException) {
            // ignore - we will try see files in other ways
          }

          // A lookup that finds nothing or is denied uses the full path as the name and leaves
          // path null. That ends the walk, with the rooted name as the prefix.
          if (name == null)
            name = di.FullName;
          else
            path = di.Parent.FullName;
        }

        result = Path.Combine(name, result);
      }
      return result;
    }

    private static string GetPathWithoutBs(string path) {
      if (string.IsNullOrEmpty(path)) {
        path = string.Empty;
      }
      else {
        path = TrimPath(path).ToLowerInvariant();
        if (path.IndexOf(@"\\?\") == 0)
          path = path.Substring(2);
        if (path.Length > 0 && path[path.Length - 1] == Path.DirectorySeparatorChar) {
          path = path.Substring(0, path.Length - 1);
        }
      }
      return path;
    }

    private static string GetCanonicalPath(string path, bool asDirectoryPath, bool toLowerCase) {
      if (path == null)
        return string.Empty;

      path = TrimPath(path);

      if (asDirectoryPath && path.Length > 0 && path[path.Length - 1] != Path.DirectorySeparatorChar)
        path += Path.DirectorySeparatorChar;
      if (!toLowerCase)
        return path;

      return path.ToLowerInvariant();
    }

    /// <summary>
    /// Returns false for empty input, for a file path without separators when the directory has
    /// one, or for strings that are not absolute URIs, such as relative paths. In those cases both
    /// outs are null.
    /// </summary>
    private static bool TrySetUri(string directory, string filePath, out Uri directoryUri, out Uri fileUri) {
      directoryUri = null;
      fileUri = null;
      
      if (string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(filePath))
        return false;

      filePath = TrimPath(filePath);
      if (filePath.Length > 0 && filePath[filePath.Length - 1] == Path.VolumeSeparatorChar)
        filePath += Path.DirectorySeparatorChar;

      if ((directory.IndexOf(Path.DirectorySeparatorChar) >= 0) && (filePath.IndexOf(Path.DirectorySeparatorChar) < 0))
        return false;        

      try {
        // The trailing separator lets IsBaseOf treat the directory as a folder base.
        directory = GetCanonicalDirectoryPath(directory);
        
        directoryUri = new Uri(directory);
        fileUri = new Uri(filePath);
        return true;
      }
      catch (UriFormatException) {
        directoryUri = null;
        fileUri = null;
      }

      return false;
    }

    private static void TrimPathParam(ref string path) {
      if (path == null) {
        path = string.Empty;
        return;
      }
      path = TrimPath(path);
    }
  }
}
