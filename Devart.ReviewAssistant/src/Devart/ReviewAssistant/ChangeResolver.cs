using System.ComponentModel;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Saves the board's unsaved changes before the store reloads by itself, since a reload drops
    /// them; when they can't be saved, the reload waits.
    /// </summary>
    public static class ChangeResolver
    {
        private static bool initialized;

        public static void Initialize()
        {
            if (initialized)
                return;
            initialized = true;
            Storage.Instance.AutoUpdating += OnAutoUpdating;
        }

        private static void OnAutoUpdating(object sender, CancelEventArgs e)
        {
            if (!Storage.Instance.CheckAndResolveChanges(true))
                e.Cancel = true;
        }
    }
}
