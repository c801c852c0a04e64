/*
 * Searches the WPF visual tree in both directions. FindChild walks down in pre-order, and the two
 * extension methods pass it a predicate: one that accepts anything, or the caller's own. GetParent
 * walks up, asking PanelLocator for each next ancestor until one of the requested type turns up or
 * the chain ends.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Searches of the visual tree.
    /// </summary>
    public static class VisualTreeHelpers
    {
        /// <summary>
        /// The first descendant of the type that matches, depth first.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, Func<T, bool> match) where T : DependencyObject
        {
            // A null root has no descendants, so the search ends with null before VisualTreeHelper
            // is asked.
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                var element = child as T;
                // A matching child wins over its own descendants, and an unmatched child's whole
                // subtree is searched before the next sibling. Only children are tested, never the
                // starting element.
                if (element != null && match(element))
                    return element;
                T found = FindChild(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static T GetDescendantByType<T>(this DependencyObject element) where T : DependencyObject
        {
            // The predicate accepts every element, so the first descendant of type T in pre-order
            // is returned.
            return FindChild<T>(element, x => true);
        }

        public static T GetDescendantBy<T>(this DependencyObject element, Func<T, bool> match) where T : DependencyObject
        {
            return FindChild(element, match);
        }

        /// <summary>
        /// The nearest ancestor of the type, the element itself excluded.
        /// </summary>
        public static T GetParent<T>(this DependencyObject element) where T : DependencyObject
        {
            // The climb starts at the element's parent, so the element itself is never returned
            // even when it is a T; a null parent ends the climb.
            for (DependencyObject parent = PanelLocator.GetParent(element); parent != null; parent = PanelLocator.GetParent(parent))
            {
                var found = parent as T;
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
