using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Microsoft.Win32;

#if !COREPLATFORM

namespace Devart.Common {

  /// <summary>
  /// A collection of helper methods for accessing to the registry.
  /// </summary>
  public static class RegistryHelper {
    #region Consts

    const int KEY_READ = 131097;
    const int KEY_WRITE = 131103;
    const int KEY_WOW64_64KEY = 0x100;
    const int KEY_WOW64_32KEY = 0x200;

    private static readonly UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    private static readonly UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);

    #endregion

    #region UnmanagedAPI
    #region Wrappers

    [System.Runtime.InteropServices.DllImport(
       "advapi32.dll",
       CharSet = System.Runtime.InteropServices.CharSet.Unicode,
       SetLastError = true)]
    static extern int RegCloseKey(
      UIntPtr hKey
      );

    [System.Runtime.InteropServices.DllImport(
       "advapi32.dll")]
    private static extern int RegEnumKeyEx(
      UIntPtr hKey,
      uint iSubKey,
      StringBuilder lpName,
      ref uint lpcbName,
      IntPtr reserved,
      IntPtr lpClass,
      IntPtr lpcbClass,
      out Int64 LastWriteTime
      );

    [System.Runtime.InteropServices.DllImport(
      "advapi32.dll",
      CharSet = System.Runtime.InteropServices.CharSet.Unicode,
      SetLastError = true)]
    private static extern int RegOpenKeyEx(
      UIntPtr hKey,
      string subKey,
      Int32 options,
      Int32 sam,
      out UIntPtr phkResult
      );

    [System.Runtime.InteropServices.DllImport(
      "advapi32.dll",
      EntryPoint = "RegQueryValueExW",
      CharSet = System.Runtime.InteropServices.CharSet.Unicode,
      SetLastError = true)]
    static extern int RegQueryValueEx(
      UIntPtr hKey,
      string lpValueName,
      int lpReserved,
      out uint lpType,
      System.Text.StringBuilder lpData,
      ref uint lpcbData);

    [System.Runtime.InteropServices.DllImport(
     "advapi32.dll",
     CharSet = System.Runtime.InteropServices.CharSet.Unicode,
     SetLastError = true)]
    static extern uint RegSetValueEx(
      UIntPtr hKey,
      string lpValueName,
      int Reserved,
      RegistryValueKind dwType,
      string lpData,
      uint cbData
      );
    #endregion
    #endregion

    /// <summary>
    /// Gets the string value from the HKLM64 registry.
    /// </summary>
    /// <param name="subKeyName">The name of the subKey or subKey path.</param>
    /// <param name="valueName">The name of the value to get.</param>
    /// <returns>A string representing the sub-key value on success; otherwise, an empty string.</returns>
    public static string GetHKLM64StringValue(
      string subKeyName,
      string valueName) {
      return GetLocalMachineHiveStringValue(HKEY_LOCAL_MACHINE, subKeyName, valueName, KEY_WOW64_64KEY);
    }

    /// <summary>
    /// Gets the string value from the HKLM32 registry.
    /// </summary>
    /// <param name="subKeyName">The name of the subKey or subKey path</param>
    /// <param name="valueName">The name of the value to get.</param>
    /// <returns>A string representing the sub-key value on success; otherwise, an empty string.</returns>
    public static string GetHKLM32StringValue(
      string subKeyName,
      string valueName) {
      return GetLocalMachineHiveStringValue(HKEY_LOCAL_MACHINE, subKeyName, valueName, KEY_WOW64_32KEY);
    }

    /// <summary>
    /// Sets the string value to the HKLM64 registry.
    /// </summary>
    /// <param name="subKeyName">The name of the subkey or subkey path.</param>
    /// <param name="valueName">The name of the value to set.</param>
    /// <param name="value">The value to set.</param>
    /// <returns>true on success; false on failure.</returns>
    public static bool SetHKLM64StringValue(
      string subKeyName,
      string valueName,
      string value) {
      return SetLocalMachineHiveStringValue(subKeyName, valueName, value, KEY_WOW64_64KEY);
    }

    /// <summary>
    /// Sets the string value to the HKLM32 registry.
    /// </summary>
    /// <param name="subKeyName">The name of the subkey or subkey path.</param>
    /// <param name="valueName">The name of the value to set.</param>
    /// <param name="value">The value to set.</param>
    /// <returns>true on success; false on failure.</returns>
    public static bool SetHKLM32StringValue(
      string subKeyName,
      string valueName,
      string value) {
      return SetLocalMachineHiveStringValue(subKeyName, valueName, value, KEY_WOW64_32KEY);
    }

    /// <summary>
    /// Gets the string value from the HKCU registry.
    /// </summary>
    /// <param name="subKeyName">The name of the subKey or subKey path</param>
    /// <param name="valueName">The name of the value to get.</param>
    /// <returns>A string representing the sub-key value on success; otherwise, an empty string.</returns>
    public static string GetHKCUStringValue(
      string subKeyName,
      string valueName) {
      return GetLocalMachineHiveStringValue(HKEY_CURRENT_USER, subKeyName, valueName, 0);
    }

    /// <summary>
    /// Combine two path to an absolute path with a slash symbol between.
    /// </summary>
    /// <param name="path1">The absolute path with slash.</param>
    /// <param name="path2">The relative path without slash.</param>
    public static string Combine(string path1, string path2) {
      char backSlash = '\\';
      if (String.IsNullOrEmpty(path1)) {
        return path2;
      }
      if (String.IsNullOrEmpty(path2)) {
        return path1;
      }
      bool isInPath1End = path1[path1.Length - 1] == backSlash;
      bool isInPath2Beg = path2[0] == backSlash;
      if (!isInPath1End && !isInPath2Beg) {
        return path1 + backSlash + path2;
      } else if (isInPath1End && isInPath2Beg) {
        return path1.Substring(0, path1.Length - 1) + path2;
      } else {
        return path1 + path2;
      }
    }

    #region Utility
    /// <summary>
    /// Loads the user value from the HKEY_CURRENT_USER hive.
    /// </summary>
    /// <param name="subKeyName">The name of the subKey.</param>
    /// <param name="valueName">The name of the value to load.</param>
    /// <returns>The loaded value on success; otherwise, null.</returns>
    public static object LoadUserValue(this string subKeyName, string valueName) {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.OpenSubKey(subKeyName, false);
        if (key != null) {
          return key.GetValue(valueName, null);
        }
      } catch {
      } finally {
        if (key != null) {
          key.Dispose();
        }
      }
      return null;
    }

    /// <summary>
    /// Saves the user value to the HKEY_CURRENT_USER hive.
    /// </summary>
    /// <param name="subKeyName">The name of the subKey.</param>
    /// <param name="valueName">The name of the value to save.</param>
    /// <param name="value">The value to save.</param>
    public static void SaveUserValue(string subKeyName, string valueName, object value) {
      RegistryKey key = null;
      try {
        key = Registry.CurrentUser.OpenSubKey(subKeyName, true);
        if (key == null) {
          key = Registry.CurrentUser.CreateSubKey(subKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        if (key != null) {
          key.SetValue(valueName, value);
        }
      } catch {
      } finally {
        if (key != null) {
          key.Dispose();
        }
      }
    }

    /// <summary>
    /// Checks whether the registry HKLM local machine subkey exist in the 32-bit view.
    /// </summary>
    /// <param name="setupKeyPath">Path to registry subkey.</param>
    /// <returns>True if subkey exist; otherwise, false</returns>
    public static bool IsSubKeyExist(string setupKeyPath) {
      UIntPtr keyPtr = UIntPtr.Zero;
      try {
        int openResult = RegOpenKeyEx(HKEY_LOCAL_MACHINE, setupKeyPath, 0, KEY_READ | KEY_WOW64_32KEY, out keyPtr);
        if (openResult == 0 && (keyPtr != UIntPtr.Zero)) {
          return true;
        } else {
          return false;
        }
      } finally {
        if (keyPtr != UIntPtr.Zero) {
          RegCloseKey(keyPtr);
        }
      }
    }

    /// <summary>
    /// Retrieves the array of names of all subkeys of the registry HLMK local machine subkey in the 32-bit view.
    /// </summary>
    /// <param name="keyPath">Path to the registry subkey.</param>
    /// <returns>Array of strings containing the names of all subkeys.</returns>
    public static string[] GetSubKeyNames(string keyPath) {
      UIntPtr keyPtr = UIntPtr.Zero;

      try {
        int openResult = RegOpenKeyEx(HKEY_LOCAL_MACHINE, keyPath, 0, KEY_READ | KEY_WOW64_32KEY, out keyPtr);
        if (openResult != 0 || keyPtr == UIntPtr.Zero) {
          return null;
        }

        List<string> retVal = new List<string>();

        uint index = 0;
        uint size = 256;
        StringBuilder name = new StringBuilder(256);
        long LastWriteTime;

        while (RegEnumKeyEx(
            keyPtr,
            index++,
            name,
            ref size,
            IntPtr.Zero,
            IntPtr.Zero,
            IntPtr.Zero,
            out LastWriteTime) == 0) {
          retVal.Add(name.ToString());
          size = 256;
        }

        return retVal.ToArray();

      } finally {
        if (keyPtr != UIntPtr.Zero) {
          RegCloseKey(keyPtr);
        }
      }
    }
    #endregion

    #region Implementation
    private static string GetLocalMachineHiveStringValue(UIntPtr hive, string subKeyName, string valueName, int advLookupMode) {
      UIntPtr localMachineUserServicesPtr = UIntPtr.Zero;
      string retval = string.Empty;
      try {
        System.Text.StringBuilder stringBuilder;
        int openResult = RegOpenKeyEx(hive, subKeyName, 0, KEY_READ | advLookupMode, out localMachineUserServicesPtr);
        if (openResult == 0) {
          UInt32 size = 4 * 1024;
          stringBuilder = new StringBuilder((int)size);
          uint keyType;
          if (RegQueryValueEx(localMachineUserServicesPtr, valueName, 0, out keyType, stringBuilder, ref size) == 0) {
            retval = stringBuilder.ToString();
          }
        }
      } finally {
        if (localMachineUserServicesPtr != UIntPtr.Zero) {
          RegCloseKey(localMachineUserServicesPtr);
        }
      }
      return retval;
    }

    private static bool SetLocalMachineHiveStringValue(string subKeyName, string valueName, string value, int advLookupMode) {
      UIntPtr localMachineUserServicesPtr = UIntPtr.Zero;
      bool retval = false;
      try {
        int openResult = RegOpenKeyEx(HKEY_LOCAL_MACHINE, subKeyName, 0, KEY_WRITE | advLookupMode, out localMachineUserServicesPtr);
        string sValue = value;
        UInt32 size = (UInt32)((sValue.Length + 1) * 2);
        if (openResult == 0 && RegSetValueEx(localMachineUserServicesPtr, valueName, 0, RegistryValueKind.String, sValue, size) == 0) {
          retval = true;
        }
      } finally {
        if (localMachineUserServicesPtr != UIntPtr.Zero) {
          RegCloseKey(localMachineUserServicesPtr);
        }
      }
      return retval;
    }
    #endregion
  }
}

#endif
