using System.Windows;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The kind of a message, which picks its icon.
    /// </summary>
    public enum MessageIconType
    {
        Error,
        Warning,
        Info,
        Question,
        ConnectionError,
        ConnectionInformation,
        ConnectionRestricted
    }

    /// <summary>
    /// Shows the add-in's messages and questions. The details, when given, follow the message.
    /// </summary>
    public static class MessageWindow
    {
        private const string Caption = "Review Assistant";

        public static MessageBoxResult Show(string message, MessageIconType iconType)
        {
            return Show(message, iconType, null, MessageBoxButton.OK, 0);
        }

        public static MessageBoxResult Show(string message, MessageIconType iconType, string details)
        {
            return Show(message, iconType, details, MessageBoxButton.OK, 0);
        }

        public static MessageBoxResult Show(string message, MessageIconType iconType, MessageBoxButton buttons)
        {
            return Show(message, iconType, null, buttons, 0);
        }

        public static MessageBoxResult Show(string message, MessageIconType iconType, string details, MessageBoxButton buttons)
        {
            return Show(message, iconType, details, buttons, 0);
        }

        /// <param name="defaultButton">The index of the default button among the buttons shown.</param>
        public static MessageBoxResult Show(string message, MessageIconType iconType, string details, MessageBoxButton buttons, int defaultButton)
        {
            string text = string.IsNullOrEmpty(details) ? message : message + "\n\n" + details;
            return MessageBox.Show(text, Caption, buttons, GetImage(iconType), GetResults(buttons)[defaultButton]);
        }

        public static bool ShowPromptYesNo(string message)
        {
            return Show(message, MessageIconType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private static MessageBoxImage GetImage(MessageIconType iconType)
        {
            switch (iconType)
            {
                case MessageIconType.Error:
                case MessageIconType.ConnectionError:
                    return MessageBoxImage.Error;
                case MessageIconType.Warning:
                case MessageIconType.ConnectionRestricted:
                    return MessageBoxImage.Warning;
                case MessageIconType.Question:
                    return MessageBoxImage.Question;
                default:
                    return MessageBoxImage.Information;
            }
        }

        private static MessageBoxResult[] GetResults(MessageBoxButton buttons)
        {
            switch (buttons)
            {
                case MessageBoxButton.OKCancel:
                    return new[] { MessageBoxResult.OK, MessageBoxResult.Cancel };
                case MessageBoxButton.YesNo:
                    return new[] { MessageBoxResult.Yes, MessageBoxResult.No };
                case MessageBoxButton.YesNoCancel:
                    return new[] { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel };
                default:
                    return new[] { MessageBoxResult.OK };
            }
        }
    }
}
