/*
 * Routed event arguments carrying a writable Cancel flag that handlers along the route can set.
 */
using System.Windows;

namespace Devart.ReviewAssistant.View
{
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        private bool _cancel;

        public CancelRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }
}
