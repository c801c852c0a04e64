/*
 * Edits the shared connection options, filling the fields from the global option instances. On
 * Connect the options are written inside an update bracket, the storage is asked to reload, and
 * the window disables itself until the storage raises Updated. If that event changes the common
 * category, the matching project filter is selected and the window closes. Otherwise the options
 * are restored from the snapshot taken at construction. Closing is refused while the window is
 * disabled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;

namespace ConnectionDialogs
{
    /// <summary>
    /// View for editing connection options
    /// </summary>
    internal sealed partial class ConnectionWindow : Window
    {
        private readonly ConnectionOptions initialSettings;

        public ConnectionWindow()
        {
            this.InitializeComponent();

            ConnectionOptions options = ReviewAssistantOptions.Instance.ConnectionOptions;
            this.ServerUrlBox.Text = options.ServerUrl;
            this.UserNameBox.Text = options.UserName;
            this.PasswordBox.Password = options.Password;

            FilterOptions filterOptions = ReviewAssistantOptions.Instance.FilterOptions;
            this.ProjectNameBox.Text = filterOptions.ProjectName ?? string.Empty;

            ConfigureToggle(this.AuthModeToggle);
            this.AuthModeToggle.IsChecked = options.UseWindowsAuthentication;
            this.AuthModeToggle.SelectionChanged += this.AuthModeToggle_SelectionChanged;
            this.CredentialsPanel.Visibility = options.UseWindowsAuthentication ? Visibility.Collapsed : Visibility.Visible;

            // Snapshot that Storage_OnUpdated assigns back when the reload does not change the
            // common category.
            this.initialSettings = (ConnectionOptions)ReviewAssistantOptions.Instance.ConnectionOptions.Clone();
        }

        public static void ConfigureToggle(ToggleComboBox comboBox)
        {
            // Basic authentication is the unchecked state and Windows authentication the checked
            // one, matching how IsChecked is read as UseWindowsAuthentication.
            comboBox.FalseText = AuthenticationMode.BasicAuthentication.GetEnumDescription();
            comboBox.TrueText = AuthenticationMode.WindowsAuthentication.GetEnumDescription();
            comboBox.TrueFirst = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Escape closes and Return connects, both marked handled; Window_Closing still refuses
            // the close while a connect is pending.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                this.Close();
            }
            else if (e.Key == Key.Return)
            {
                e.Handled = true;
                this.Connect();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Connect()
        {
            // The trimmed URL is written back to the box so the saved value and the displayed one
            // agree.
            this.ServerUrlBox.Text = this.ServerUrlBox.Text.Trim();

            ConnectionOptions options = ReviewAssistantOptions.Instance.ConnectionOptions;
            // EndUpdate runs in finally so the update bracket closes even if a setter or Update
            // throws.
            options.BeginUpdate();
            try
            {
                options.ServerUrl = this.ServerUrlBox.Text;
                options.UseWindowsAuthentication = this.AuthModeToggle.IsChecked;
                options.UserName = this.UserNameBox.Text;
                options.Password = this.PasswordBox.Password;
                options.Update();
            }
            finally
            {
                options.EndUpdate();
            }

            // The handler is attached before the reload is requested and removed in
            // Storage_OnUpdated, so each Connect waits for a single Updated event.
            Storage.Instance.Updated.AddHandler(this, this.Storage_OnUpdated);
            Storage.Instance.GetData(true);

            // Disabling blocks input and, through Window_Closing, closing until the storage
            // reports back.
            this.IsEnabled = false;
        }

        private void Storage_OnUpdated(object sender, StorageChangeEventArgs e)
        {
            Storage.Instance.Updated.RemoveHandler(this, this.Storage_OnUpdated);
            this.IsEnabled = true;

            if (e.IsCategoryChanged(Storage.CommonCategory))
            {
                foreach (var project in Storage.Instance.Projects.Items)
                {
                    // Case-insensitive match on the typed name; the first match sets the filter,
                    // and no match leaves the existing filter untouched.
                    if (string.Equals(project.Name, this.ProjectNameBox.Text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter = new ProjectFilter(project.Id);
                        break;
                    }
                }

                this.Close();
            }
            else
            {
                // The window is already enabled again, so the user can correct the fields and
                // connect once more.
                ReviewAssistantOptions.Instance.ConnectionOptions.Assign(this.initialSettings);
            }
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            this.Connect();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !this.IsEnabled;
        }

        private void AuthModeToggle_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.CredentialsPanel.Visibility = this.AuthModeToggle.IsChecked ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
