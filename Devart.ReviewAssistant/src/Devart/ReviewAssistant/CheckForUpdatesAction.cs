namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Looks for a newer version at the user's request.
    /// </summary>
    public class CheckForUpdatesAction : ActionBase
    {
        protected override bool GetEnabledInternal()
        {
            return !Updater.IsChecking;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            Updater.CheckUpdate(true);
            return true;
        }
    }
}
