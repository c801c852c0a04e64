/*
 * Keeps a plain-text PasswordBox and an encoded, bindable Password property in step. Typing
 * encodes the box's text into Password, and a new Password value from a binding is decoded into
 * the box. The shared isUpdating flag stops each write from echoing back through the other
 * handler.
 */
using System.Windows;
using System.Windows.Controls;
using Devart.Common;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A password box whose Password is the encoded form (PasswordEncodeHelper), so it can be
    /// bound and kept as it is.
    /// </summary>
    public class EncodedPasswordBox : UserControl
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(
            "Password", typeof(string), typeof(EncodedPasswordBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        private readonly PasswordBox passwordBox = new PasswordBox();
        private bool isUpdating;

        public EncodedPasswordBox()
        {
            Content = passwordBox;
            // Each keystroke re-encodes the whole text; setting Password then raises
            // OnPasswordChanged, whose decode is skipped because isUpdating is still set.
            passwordBox.PasswordChanged += (sender, e) => Update(() => Password = PasswordEncodeHelper.EncodePassword(passwordBox.Password));
            GotKeyboardFocus += (sender, e) =>
            {
                // GotKeyboardFocus also bubbles up from the inner box, so only focus that lands on
                // this control itself is passed down to the box.
                if (e.NewFocus == this)
                    passwordBox.Focus();
            };
        }

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (EncodedPasswordBox)d;
            box.Update(() => box.passwordBox.Password = PasswordEncodeHelper.DecodePassword((string)e.NewValue));
        }

        /// <summary>
        /// Each side is updated from the other only once per change.
        /// </summary>
        private void Update(System.Action action)
        {
            if (isUpdating)
                return;
            isUpdating = true;
            try
            {
                action();
            }
            finally
            {
                // Cleared in finally, so a throwing encode or decode does not leave every later
                // change ignored.
                isUpdating = false;
            }
        }
    }
}
