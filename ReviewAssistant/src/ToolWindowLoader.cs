/*
 * Creates the board and options tool windows through the stored package, at most once each after
 * success. SetPackage supplies the package these calls use; a failed creation is swallowed and
 * retried on the next EnsureToolWindows call.
 */
using Devart.ReviewAssistant;
using Microsoft.VisualStudio.Shell;

internal static class ToolWindowLoader
{
    private static ReviewAssistantPackage package;
    private static bool boardToolWindowPrepared = false, optionToolWindowPrepared = false;

    public static void SetPackage(ReviewAssistantPackage source)
    {
        package = source;
    }

    public static void EnsureToolWindows()
    {
        if (!boardToolWindowPrepared)
        {
            try
            {
                package.FindToolWindow(typeof (BoardToolWindow), 0, true);
                // The flag is set only after the call returns, so a throwing attempt is repeated
                // later.
                boardToolWindowPrepared = true;
            }
            catch { }
        }

        if (!optionToolWindowPrepared)
        {
            try
            {
                package.FindToolWindow(typeof (OptionsToolWindow), 0, true);
                optionToolWindowPrepared = true;
            }
            catch { }
        }
    }
}
