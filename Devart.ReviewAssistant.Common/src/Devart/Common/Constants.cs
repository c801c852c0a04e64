namespace Devart.Common
{
  internal static class Constants
  {
    public const string VsNameTemplate = "Microsoft Visual Studio ";

    /// <summary>
    /// CLSID of the coclass SetupConfiguration of the Visual Studio setup API.
    /// </summary>
    public const string SetupConfigurationClsid = "177F0C4A-1CD3-4DE7-A32C-71DBBBE9FA36";
  }
}
