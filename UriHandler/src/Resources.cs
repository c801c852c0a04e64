/// <summary>
/// Texts of the launcher's message boxes.
/// </summary>
static class Resources
{
    public const string UriHandlerReviewAssistant = "Review Assistant";
    public const string UriHandlerInvalidUri = "The review link is not valid.";
    /// <summary>
    /// The angle-bracketed parts are placeholders for the reader, not format items, so the text is
    /// shown as it stands.
    /// </summary>
    public const string UriHandlerScheme = "A review link looks like devartreview://server/review?project=<project>&review=<number>.";
    /// <summary>
    /// Speaks of waiting, which fits the shared lock UriHandlerMutexName that launchers take one
    /// after another.
    /// </summary>
    public const string UriHandlerMutexText = "Another review link is still being opened. Click OK to keep waiting, or Cancel to stop.";
}
