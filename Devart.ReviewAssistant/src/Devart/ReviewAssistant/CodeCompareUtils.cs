using System;
using System.Collections.Generic;
using System.Windows.Media;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The user's answer when Code Compare is chosen as the diff tool but not integrated into the
    /// IDE.
    /// </summary>
    public enum OpenRevisionsChoice
    {
        Cancel,
        StandaloneDiff,
        WorkingCopy
    }

    /// <summary>
    /// Questions asked before revisions are compared in Code Compare.
    /// </summary>
    public static class CodeCompareUtils
    {
        public static OpenRevisionsChoice AskLaunchStandaloneVersion()
        {
            var items = new List<Tuple<string, ImageSource>>
            {
                Tuple.Create(Strings.CodeCompareOpenStandalone, (ImageSource)null),
                Tuple.Create(Strings.CodeCompareOpenWorkingCopy, (ImageSource)null),
                Tuple.Create(Strings.CodeCompareCancel, (ImageSource)null)
            };
            var dialog = new ChooseDialog(Strings.CodeCompare, Strings.CodeCompareNotIntegrated, items, 0, 2);
            DialogHelper.ShowDialog(dialog, false);

            // SelectedIndex stays -1 when the dialog is cancelled.
            switch (dialog.SelectedIndex)
            {
                case 0:
                    return OpenRevisionsChoice.StandaloneDiff;
                case 1:
                    return OpenRevisionsChoice.WorkingCopy;
                default:
                    return OpenRevisionsChoice.Cancel;
            }
        }

        public static void AskInstallation()
        {
            MessageWindow.Show(Strings.CodeCompareNotInstalled, MessageIconType.Info);
        }
    }
}
