using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Tells the user about something that happened outside what they were doing.
    /// </summary>
    public class NotifyMessageService
    {
        private static readonly NotifyMessageService instance = new NotifyMessageService();

        private NotifyMessageService()
        {
        }

        public static NotifyMessageService Instance
        {
            get { return instance; }
        }

        public void ShowNotification(string message, bool isError)
        {
            MessageWindow.Show(message, isError ? MessageIconType.Error : MessageIconType.Info);
        }
    }
}
