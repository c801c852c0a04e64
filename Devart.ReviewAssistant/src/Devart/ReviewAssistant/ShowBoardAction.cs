/*
 * Opens the board tool window: the action reports itself always enabled, and when performed it
 * looks up the tool window manager from the global service provider and asks it to activate the
 * board window.
 */
#region using
using Devart.ReviewAssistant.Common;

#endregion

namespace Devart.ReviewAssistant
{
    public class ShowBoardAction : ActionBase
    {
        #region Constructors
        public ShowBoardAction()
        {
        }
        #endregion

        #region ActionBase members
        /// <summary>
        /// Always enabled; opening the board window needs no selection or context.
        /// </summary>
        protected override bool GetEnabledInternal()
        {
            return true;
        }
        protected override bool PerformActionInternal(params object[] args)
        {
            GlobalServiceProvider.GetService<IToolWindowManager>().ActivateToolWindow(ToolWindowType.Board);
            // Returns true once activation has been requested, whatever arguments were passed.
            return true;
        }
        #endregion
    }
}
