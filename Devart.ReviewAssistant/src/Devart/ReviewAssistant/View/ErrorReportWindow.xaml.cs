using System.Windows;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Shows an error report; Send closes it with true, after which the caller sends the report
    /// with the user's additional text.
    /// </summary>
    public partial class ErrorReportWindow : Window
    {
        public ErrorReportWindow()
        {
            InitializeComponent();
        }

        public string ErrorContent
        {
            get { return errorTextBox.Text; }
            set { errorTextBox.Text = value; }
        }

        public string AdditionalInfo
        {
            get { return additionalInfoTextBox.Text; }
        }

        public bool NeedRestart
        {
            get { return restartCheckBox.IsChecked == true; }
        }

        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
