using System.Windows;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Asks for the log-on to a repository; the entries go straight into the log-on info.
    /// </summary>
    public partial class VCLoginDialog : Window
    {
        private VCLoginDialog(VCLoginViewModel viewModel, string previousLogOnError)
        {
            InitializeComponent();
            DataContext = viewModel;
            errorText.Text = previousLogOnError;
            errorText.Visibility = string.IsNullOrEmpty(previousLogOnError) ? Visibility.Collapsed : Visibility.Visible;
            FocusHelper.Focus(userTextBox, true);
        }

        /// <summary>
        /// Shows the dialog; false when the user cancelled it.
        /// </summary>
        public static bool ShowDialog(RepositoryInfo repositoryInfo, VCLogOnInfo logOnInfo, string previousLogOnError)
        {
            var mode = logOnInfo.UseWindowsAuthentication ? AuthenticationMode.WindowsAuthentication : AuthenticationMode.BasicAuthentication;
            var dialog = new VCLoginDialog(new VCLoginViewModel(repositoryInfo, logOnInfo, mode), previousLogOnError);
            return DialogHelper.ShowDialog(dialog) == true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
