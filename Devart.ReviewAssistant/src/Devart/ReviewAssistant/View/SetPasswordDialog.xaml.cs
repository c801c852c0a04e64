using System.Windows;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Asks for the password of an account that has none; closes with true once both entries
    /// match. Password is the encoded form, as the connection options keep it.
    /// </summary>
    public partial class SetPasswordDialog : Window
    {
        public SetPasswordDialog()
        {
            InitializeComponent();
            FocusHelper.Focus(passwordBox, true);
        }

        public string Password
        {
            get { return passwordBox.Password; }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (passwordBox.Password != confirmPasswordBox.Password)
            {
                mismatchText.Visibility = Visibility.Visible;
                return;
            }
            DialogResult = true;
        }
    }
}
