/*
 * Handles a visibility change so that, when an element is hidden while the focused element shares
 * its parent, focus moves to the nearest visible ancestor that still has a visible child.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Devart.ReviewAssistant;

internal static class FocusRestorer
{
  public static void RestoreFocusWhenHidden(object sender, DependencyPropertyChangedEventArgs e)
  {
    // Only a change to hidden, where the new value is false, is handled.
    if (!e.NewValue.Equals(false))
      return;
    var focusedElement = Keyboard.FocusedElement as DependencyObject;
    if (focusedElement == null)
      return;
    var curParent = PanelLocator.GetParent(focusedElement) as UIElement;
    var senderParent = PanelLocator.GetParent((DependencyObject)sender);
    if (curParent != senderParent)
      return;
    while (curParent != null && curParent.IsVisible)
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(curParent); i++)
      {
        var otherChild = VisualTreeHelper.GetChild(curParent, i) as UIElement;
        if (otherChild != null && otherChild.IsVisible)
        {
          FocusHelper.Focus(curParent);
          return;
        }
      }
      curParent = PanelLocator.GetParent(curParent) as UIElement;
    }
  }
}
