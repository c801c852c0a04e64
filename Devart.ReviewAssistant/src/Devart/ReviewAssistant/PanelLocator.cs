using System.Windows;
using System.Windows.Media;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Finds elements in the visual tree.
    /// </summary>
    public static class PanelLocator
    {
        /// <summary>
        /// The first descendant of the type, depth first.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindChild<T>(parent, null);
        }

        /// <summary>
        /// The first descendant of the type with the name, depth first; any name when null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var element = child as T;
                if (element != null && (name == null || (child is FrameworkElement && ((FrameworkElement)child).Name == name)))
                    return element;
                T found = FindChild<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static T GetFirstVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindChild<T>(parent);
        }

        public static T FindChildFrameworkElement<T>(DependencyObject parent) where T : FrameworkElement
        {
            return FindChild<T>(parent);
        }

        public static T FindParentFrameworkElement<T>(DependencyObject child) where T : FrameworkElement
        {
            for (DependencyObject parent = GetParent(child); parent != null; parent = GetParent(parent))
            {
                var element = parent as T;
                if (element != null)
                    return element;
            }
            return null;
        }

        /// <summary>
        /// The visual parent, or the logical one for an element outside the visual tree.
        /// </summary>
        public static DependencyObject GetParent(DependencyObject child)
        {
            if (child == null)
                return null;
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(child);
                if (parent != null)
                    return parent;
            }
            return LogicalTreeHelper.GetParent(child);
        }
    }
}
