/*
 * Deletes a file, swallowing any exception File.Delete throws.
 */
using System.IO;

namespace Devart.ShellInstaller
{
  internal static class Installer
  {
    public static void SafeDelete(string path)
    {
      try
      {
        File.Delete(path);
      }
      catch
      {
      }
    }
  }
}
