/*
 * Finds the parent of a process by taking a Toolhelp snapshot of all processes, scanning it for
 * the given process id, and opening the recorded parent id. A failure or exception yields null.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;

namespace Devart.Common {
  public static class ProcessHelper {

    public static Process GetParentProcess(Process process) {
      int ppid = 0;
      int pid = process.Id;
      IntPtr hHandle = IntPtr.Zero;
      try {
        hHandle = UnsafeNativeMethods.CreateToolhelp32Snapshot(NativeMethods.SnapshotFlags.Process, 0);
        if (hHandle == IntPtr.Zero) {
          return null;
        }

        NativeMethods.PROCESSENTRY32 pe32 = new NativeMethods.PROCESSENTRY32();
        // The entry size must be set before Process32First, or the enumeration call fails.
        pe32.dwSize = (uint)Marshal.SizeOf(typeof(NativeMethods.PROCESSENTRY32));
        if (!UnsafeNativeMethods.Process32First(hHandle, ref pe32)) {
          return null;
        }

        do {
          if (pid == pe32.th32ProcessID) {
            ppid = (int)pe32.th32ParentProcessID;
          }
        } while ((ppid == 0) && UnsafeNativeMethods.Process32Next(hHandle, ref pe32));

        if (ppid > 0) {
          // Throws if the parent has already exited; the catch turns that into null, and finally
          // still closes the snapshot handle.
          return Process.GetProcessById(ppid);
        }

        return null;
      }
      catch {
        return null;
      }
      finally {
        UnsafeNativeMethods.CloseHandle(hHandle);
      }

    }

  }
}
