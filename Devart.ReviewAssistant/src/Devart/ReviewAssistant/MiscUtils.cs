using System.Diagnostics;

namespace Devart.ReviewAssistant
{
    public static class MiscUtils
    {
        /// <summary>
        /// Opens the address in the user's browser.
        /// </summary>
        public static void OpenLink(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
