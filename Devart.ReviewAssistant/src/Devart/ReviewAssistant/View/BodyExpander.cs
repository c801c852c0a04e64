using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// An expander whose body is made by its owner: IsExpandedChanging is raised before the body
    /// is shown or hidden, so the owner can make or drop it.
    /// </summary>
    public class BodyExpander : Expander
    {
        public static readonly RoutedEvent IsExpandedChangingEvent = EventManager.RegisterRoutedEvent(
            "IsExpandedChanging", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(BodyExpander));

        public event RoutedPropertyChangedEventHandler<bool> IsExpandedChanging
        {
            add { AddHandler(IsExpandedChangingEvent, value); }
            remove { RemoveHandler(IsExpandedChangingEvent, value); }
        }

        public object Body
        {
            get { return Content; }
            set { Content = value; }
        }

        protected override void OnExpanded()
        {
            RaiseEvent(new RoutedPropertyChangedEventArgs<bool>(false, true, IsExpandedChangingEvent));
            base.OnExpanded();
        }

        protected override void OnCollapsed()
        {
            RaiseEvent(new RoutedPropertyChangedEventArgs<bool>(true, false, IsExpandedChangingEvent));
            base.OnCollapsed();
        }
    }
}
