/*
 * Connection form where Return walks focus from URL to authentication to login to password, then
 * runs the view model's ApplyCommand. Each handler marks the key handled so no other element
 * reacts to the same Return.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.VersionControl;

namespace Devart.ReviewAssistant.View
{
    public partial class ConnectionControl
    {
        public ConnectionControl()
        {
            InitializeComponent();
            global::c.ConnectionDialog.ConfigureToggle(authenticationComboBox);
        }

        private void UrlTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                e.Handled = true;
                FocusHelper.Focus(authenticationComboBox);
            }
        }

        private void cbAuthentication_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                e.Handled = true;
                // When the authentication choice hides the login box, Return on the combo box
                // applies at once instead of moving to fields the user cannot see.
                if(loginTextBox.IsVisible)
                    FocusHelper.Focus(loginTextBox);
                else
                    ExecuteApplyCommand();
            }
        }

        private void LoginTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                e.Handled = true;
                FocusHelper.Focus(passwordBox);
            }
        }

        private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                e.Handled = true;
                ExecuteApplyCommand();
            }
        }

        private void ExecuteApplyCommand()
        {
            // Nothing happens if the DataContext is not a ConnectionViewModel or has no
            // ApplyCommand. Execute is called with a null parameter.
            var viewModel = DataContext as ConnectionViewModel;
            if(viewModel != null && viewModel.ApplyCommand != null)
                viewModel.ApplyCommand.Execute(null);
        }
    }
}
