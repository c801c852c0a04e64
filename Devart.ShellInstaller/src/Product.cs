/*
 * One product to download and install: its source link, its installer path, its sizes and its
 * download state.
 */
namespace Devart.ShellInstaller
{
  internal class Product
  {
    public string DownloadLink { get; set; }

    public string InstallerPath { get; set; }

    public string InstallerTempPath
    {
      // Appends ".tmp" to the installer path, so setup.exe becomes setup.exe.tmp.
      get { return InstallerPath + ".tmp"; }
    }

    public long InstallerSize { get; set; }

    public long MegaBytesRequired { get; set; }

    public ProductState State { get; set; }
  }
}
