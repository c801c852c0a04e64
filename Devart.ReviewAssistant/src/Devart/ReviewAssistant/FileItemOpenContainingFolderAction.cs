/*
 * Shows a selected file in Windows Explorer. It expects exactly one argument, a list of file item
 * view models, and takes the New side of the change built from that list. It checks the item's
 * repository and working directory, then opens Explorer with the file selected, or opens the
 * containing folder if only that exists; otherwise it shows an error message. Failed checks on the
 * argument or repository show a message and return false, while a wrong argument count throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Devart.Common;
using Devart.ReviewAssistant.Resources;

namespace Devart.ReviewAssistant
{
    public class FileItemOpenContainingFolderAction : ActionBase
    {
        public FileItemOpenContainingFolderAction()
        {
        }

        protected override bool GetEnabledInternal()
        {
            return true;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            // A null argument array or any count other than one is a caller error and throws
            // rather than showing a message.
            if (args == null || args.Length != 1)
                throw new ArgumentException();

            List<FileItemViewModel> fileItems = args[0] as List<FileItemViewModel>;
            if (fileItems == null)
                {
                    View.MessageWindow.Show(AssistantStrings.InvalidFileItemsArgument, View.MessageIconType.Error);
                    return false;
                }

            Change<FileItemViewModel> change = FileItemViewModel.GetViewModelsChange(fileItems);

            // Only the New side of the change is shown; a missing change or a missing New item
            // ends the action.
            if ((change == null) || (change.New == null))
            {
                View.MessageWindow.Show(AssistantStrings.ImpossibleShowFileInFolderOperation, View.MessageIconType.Error);
                return false;
            }

            FileItemViewModel fileSelectedToDiff = change.New;

            ReviewRepositoryViewModel repositoryViewModel = fileSelectedToDiff.ReviewRepositoryViewModel;
            if ((repositoryViewModel == null) || (repositoryViewModel.Editable == null))
            {
                View.MessageWindow.Show(AssistantStrings.DependedRepositoryNotSpecified, View.MessageIconType.Error);
                return false;
            }

            var repository = repositoryViewModel.Editable.Repository;
            if (repository == null)
            {
                View.MessageWindow.Show(AssistantStrings.DependedRepositoryNotSpecified, View.MessageIconType.Error);
                return false;
            }

            // An empty working directory is reported to the user, but the action still returns
            // true.
            if (string.IsNullOrWhiteSpace(repository.WorkingDirectory))
            {
                string message = string.Format(CultureInfo.InvariantCulture, Strings.WorkingDirectoryIsEmpty, repository.Description);
                View.MessageWindow.Show(message, View.MessageIconType.Error);
            }
            else if (File.Exists(fileSelectedToDiff.FullPath))
            {
                // The /select switch opens the folder with the file highlighted; quoting keeps
                // paths containing spaces intact.
                string argument = String.Format("/select, \"{0}\"", fileSelectedToDiff.FullPath);
                Process.Start("explorer", argument);
            }
            else if (PathHelper.DirectoryExists(fileSelectedToDiff.FullDirectory))
            {
                // The file is missing but its directory exists, so Explorer opens just the folder.
                Process.Start("explorer", string.Format("\"{0}\"", fileSelectedToDiff.FullDirectory));
            }
            else
            {
                string message = string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", Strings.FolderPathNotExist, fileSelectedToDiff.FullDirectory);
                View.MessageWindow.Show(message, View.MessageIconType.Error);
            }
            // True is also returned after the working-directory and missing-folder messages; false
            // is reserved for the earlier failed checks.
            return true;
        }
    }
}
