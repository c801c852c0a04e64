/*
 * Opens the reports tool window: the action reports itself always enabled, and when performed it
 * looks up the tool window manager from the global service provider and asks it to activate the
 * reports window.
 */
#region using
using Devart.ReviewAssistant.Common;

#endregion

namespace Devart.ReviewAssistant
{
    public class ShowReportsAction : ActionBase
    {
        #region Constructors
        public ShowReportsAction()
        {
        }
        #endregion

        #region ActionBase members
        /// <summary>
        /// Always enabled; opening the reports window needs no selection or context.
        /// </summary>
        protected override bool GetEnabledInternal()
        {
            return true;
        }
        protected override bool PerformActionInternal(params object[] args)
        {
            GlobalServiceProvider.GetService<IToolWindowManager>().ActivateToolWindow(ToolWindowType.Reports);
            // Returns true once activation has been requested, whatever arguments were passed.
            return true;
        }
        #endregion
    }
}
