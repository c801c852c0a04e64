/*
 * Hosts the reports view as a tool window with id 2 and this class's GUID string.
 * InitializeControl returns the single control kept by ReportsCore, not a new one.
 */
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Devart.ReviewAssistant.Reports;

namespace Devart.ReviewAssistant
{
    [Guid("ef84cc43-919c-4c23-8a99-8d5172049d7d")]
    public sealed class ReportsToolWindow : ReviewAssistantToolWindow
    {
        public ReportsToolWindow()
            : base(Strings.ReportsWindowCaption, 2, typeof(ReportsToolWindow).GUID.ToString(), null)
        {
        }

        /// <summary>
        /// Returns whether a reports dialog is open, whatever the value of perform.
        /// </summary>
        protected override bool Cancel(bool perform)
        {
            return ReportsCore.IsDialogOpen();
        }

        protected override Control InitializeControl()
        {
            return ReportsCore.ReportsControl;
        }
    }
}
