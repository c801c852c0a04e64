namespace Devart.ReviewAssistant
{
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;

  /// <summary>
  /// Checks of the IDE the package runs in.
  /// </summary>
  internal static class VsUtils
  {
    /// <summary>
    /// True when the package is set up in this IDE; editors of hosts where it is not (or not yet)
    /// get no comment markers.
    /// </summary>
    public static bool IsSupportedIDE
    {
      get { return ReviewAssistantPackage.IsInitialized; }
    }

    /// <summary>
    /// True when the IDE runs without its UI (command-line mode, e.g. a build from the command
    /// line).
    /// </summary>
    public static bool IsHiddenMode(Package package)
    {
      var shell = ((System.IServiceProvider)package).GetService(typeof(SVsShell)) as IVsShell;
      object value;
      return shell != null
        && shell.GetProperty((int)__VSSPROPID.VSSPROPID_IsInCommandLineMode, out value) == 0
        && value is bool
        && (bool)value;
    }
  }
}
