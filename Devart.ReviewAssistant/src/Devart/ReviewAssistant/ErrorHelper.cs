/*
 * Turns operation results and view model errors into message windows. ShowConnectionError maps a
 * result status to an icon and shows the result's brief text, with its message as the detail. The
 * ShowError overloads show either a localized warning headline or a caller-given error text. The
 * single-error and list overloads both lead into the warning overload, so any number of errors
 * appears in one window.
 */
using System.Collections.Generic;
using System.Text;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    public class ErrorHelper
    {
        public ErrorHelper()
        {
        }

        /// <summary>
        /// Chooses the message icon from the result status. A silent error shows nothing, and
        /// statuses not listed are shown as connection errors.
        /// </summary>
        public static void ShowConnectionError(OperationResult operationResult)
        {
            // The brief text is read before the switch, so it is fetched even for a silent error
            // that then shows nothing.
            string briefText = operationResult.GetBriefText();
            MessageIconType messageBoxImage;

            switch (operationResult.Status)
            {
                // An Ok status still opens a window, with the information icon.
                case OperationResultStatus.Ok:
                    messageBoxImage = MessageIconType.ConnectionInformation;
                    break;
                case OperationResultStatus.AccessDenied:
                case OperationResultStatus.UsersLimitExceededOnLogin:
                case OperationResultStatus.UsersLimitExceededOnAdd:
                case OperationResultStatus.ProjectsLimitExceeded:
                    messageBoxImage = MessageIconType.ConnectionRestricted;
                    break;
                case OperationResultStatus.ServerError:
                    messageBoxImage = MessageIconType.ConnectionError;
                    break;
                case OperationResultStatus.SilentError:
                    return;

                default:
                    messageBoxImage = MessageIconType.ConnectionError;
                    break;
            }

            MessageWindow.Show(briefText, messageBoxImage, operationResult.Message);
        }

        public static void ShowError(string additionalInfo)
        {
            // The headline is a localized string, and the given text goes into the window's detail
            // part, shown with a warning icon.
            MessageWindow.Show(Localizer.GetString(76), MessageIconType.Warning, additionalInfo);
        }

        public static void ShowError(string message, string additionalInfo)
        {
            MessageWindow.Show(message, MessageIconType.Error, additionalInfo);
        }

        public static void ShowError(EntityViewModelError error)
        {
            // Wrapping the single error in an array routes it through ShowErrors, so it appears as
            // a warning under the localized headline.
            ShowErrors(new []{error});
        }

        /// <summary>
        /// Shows all messages one per line in a single warning window; an empty list shows nothing.
        /// </summary>
        public static void ShowErrors(IList<EntityViewModelError> errors)
        {
            // A null list throws here when Count is read.
            if (errors.Count > 0)
            {
                StringBuilder msgText = new StringBuilder();
                foreach (EntityViewModelError error in errors)
                {
                    msgText.AppendLine(error.Message);
                }
                ShowError(msgText.ToString());
            }
        }
    }
}
