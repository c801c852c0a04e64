/*
 * Focuses an element either at once or after pending layout through the dispatcher, and offers two
 * attached bool properties for text boxes. Setting a property to true hooks a shared static
 * handler to the box's event, and false unhooks it. Keyboard focus then selects the whole text. A
 * click into an unfocused box focuses and selects it and swallows the click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Moves the keyboard focus, and makes text boxes select their text when they get it.
    /// </summary>
    public static class FocusHelper
    {
        public static readonly DependencyProperty SelectOnKeyboardFocusProperty = DependencyProperty.RegisterAttached(
            "SelectOnKeyboardFocus", typeof(bool), typeof(FocusHelper), new PropertyMetadata(false, OnSelectOnKeyboardFocusChanged));

        public static readonly DependencyProperty SelectOnMouseFocusProperty = DependencyProperty.RegisterAttached(
            "SelectOnMouseFocus", typeof(bool), typeof(FocusHelper), new PropertyMetadata(false, OnSelectOnMouseFocusChanged));

        public static void Focus(UIElement element)
        {
            Focus(element, false);
        }

        /// <param name="delayed">True to focus once the pending layout is done, for an element
        /// that is not shown yet.</param>
        public static void Focus(UIElement element, bool delayed)
        {
            if (element == null)
                return;
            if (delayed)
            {
                // Loaded priority runs after queued layout and render work, so the element can
                // take focus by then; the queued call re-enters with delayed set to false.
                element.Dispatcher.BeginInvoke(new Action(() => Focus(element, false)), DispatcherPriority.Loaded);
                return;
            }
            // Sets the logical focus in the element's focus scope; Keyboard.Focus then makes it
            // the keyboard target as well.
            element.Focus();
            Keyboard.Focus(element);
        }

        /// <summary>
        /// The Get and Set accessor pair lets XAML use the attached property on a TextBox.
        /// </summary>
        public static void SetSelectOnKeyboardFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectOnKeyboardFocusProperty, value);
        }

        public static bool GetSelectOnKeyboardFocus(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectOnKeyboardFocusProperty);
        }

        public static void SetSelectOnMouseFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectOnMouseFocusProperty, value);
        }

        public static bool GetSelectOnMouseFocus(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectOnMouseFocusProperty);
        }

        private static void OnSelectOnKeyboardFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast throws if either property is attached to anything other than a TextBox.
            var textBox = (TextBox)d;
            // The callback runs only when the value actually changes, so setting true twice does
            // not add the handler twice.
            if ((bool)e.NewValue)
                textBox.GotKeyboardFocus += SelectAll;
            else
                textBox.GotKeyboardFocus -= SelectAll;
        }

        private static void OnSelectOnMouseFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (TextBox)d;
            if ((bool)e.NewValue)
                textBox.PreviewMouseLeftButtonDown += FocusOnMouseDown;
            else
                textBox.PreviewMouseLeftButtonDown -= FocusOnMouseDown;
        }

        private static void SelectAll(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// The first click only focuses the box, so the selection it makes is kept.
        /// </summary>
        private static void FocusOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Once the box holds focus, clicks pass through so the caret can be placed as usual.
            if (!textBox.IsKeyboardFocusWithin)
            {
                // Marking the click handled keeps the TextBox from placing the caret, which would
                // clear the selection made just below.
                e.Handled = true;
                textBox.Focus();
                textBox.SelectAll();
            }
        }
    }
}
