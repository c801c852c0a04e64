/*
 * Action that opens the options tool window, optionally with a tab chosen by a System.Type passed
 * as the first argument. The action is always enabled and always reports success. The activation
 * parameters carry the selected tab type to the tool window manager.
 */
#region using
using Devart.ReviewAssistant.Common;

#endregion

namespace Devart.ReviewAssistant
{
    public class ShowOptionsAction : ActionBase
    {
        #region Constructors
        public ShowOptionsAction()
        {
        }
        #endregion

        #region ActionBase members
        protected override bool GetEnabledInternal()
        {
            return true;
        }
        protected override bool PerformActionInternal(params object[] args)
        {
            System.Type selectedTabType = null;

            if (args != null && args.Length > 0)
            {
                // A first argument that is not a Type becomes null through the as cast, so the
                // window opens with no specific tab requested.
                selectedTabType = args[0] as System.Type;
            }

            GlobalServiceProvider.GetService<IToolWindowManager>().ActivateToolWindow(ToolWindowType.Options, new TabWindowActivationParams(selectedTabType));
            return true;
        }
        #endregion
    }
}
