using System;
using System.Windows.Threading;

namespace Devart.ReviewAssistant.View
{
    public static class DataBindHelper
    {
        /// <summary>
        /// Runs the action, then lets the dispatcher apply the bindings the action made before the
        /// caller goes on, so new elements hold their data when they are measured.
        /// </summary>
        public static void PerformWithInstantBinding(Action action)
        {
            action();
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.DataBind, new Action(() => { }));
        }
    }
}
