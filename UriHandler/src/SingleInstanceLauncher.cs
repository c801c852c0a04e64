static partial class SingleInstanceLauncher
{
    /// <summary>
    /// The lock every launcher takes before sending, so links open one after another; Global so
    /// that launchers of all sessions share it.
    /// </summary>
    private const string UriHandlerMutexName = @"Global\DevartReviewAssistantUriHandler";

    /// <summary>
    /// The argument that only activates the running program instead of opening a link.
    /// </summary>
    private const string UriHandlerActivateAction = "activate";
}
