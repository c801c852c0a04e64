/*
 * Outcomes of an installer run; Ok, the first member, has the value zero.
 */
namespace Devart.ShellInstaller
{
  internal enum InstallerResult
  {
    Ok,
    InstallationFailed,
    DownloadCanceled,
    DownloadFailed
  }
}
