/*
 * Dialog for the server connection settings. It fills its fields from the shared options, and on
 * Connect or Enter writes them back and requests a storage refresh, staying disabled until the
 * refresh reports back. On success it applies a matching project filter and closes; otherwise it
 * restores the options from a clone taken when it opened. Closing is refused while the dialog is
 * disabled.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;

namespace c
{
  /// <summary>
  /// Interaction logic for ConnectionSettingsWindow.xaml
  /// </summary>
  internal sealed partial class ConnectionDialog : Window
  {
    /// <summary>
    /// Copy of the connection options taken when the dialog opens, used to roll back after a failed
    /// refresh.
    /// </summary>
    private readonly ConnectionOptions connectionOptions = null;

    public ConnectionDialog()
    {
      InitializeComponent();

      ConnectionOptions connection = ReviewAssistantOptions.Instance.ConnectionOptions;

      serverUrlBox.Text = connection.ServerUrl;
      userNameBox.Text = connection.UserName;
      passwordBox.Password = connection.Password;

      FilterOptions filter = ReviewAssistantOptions.Instance.FilterOptions;

      projectNameBox.Text = filter.ProjectName ?? string.Empty;

      ConfigureToggle(windowsAuthToggle);
      windowsAuthToggle.IsChecked = connection.UseWindowsAuthentication;
      windowsAuthToggle.SelectionChanged
        += delegate
        {
          // Credential fields are shown only while Windows authentication is off.
          credentialsPanel.Visibility = windowsAuthToggle.IsChecked
                                          ? Visibility.Collapsed
                                          : Visibility.Visible;
        };

      credentialsPanel.Visibility = connection.UseWindowsAuthentication
                                      ? Visibility.Collapsed
                                      : Visibility.Visible;

      // clone Connection Options
      connectionOptions = (ConnectionOptions)ReviewAssistantOptions.Instance.ConnectionOptions.Clone();
    }

    public static void ConfigureToggle(ToggleComboBox comboBox)
    {
      comboBox.FalseText = ResourceLoader.CaptionNo;
      comboBox.TrueText = ResourceLoader.CaptionYes;
      comboBox.TrueFirst = true;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      // Escape closes the dialog, unless Window_Closing cancels the close during a pending
      // refresh.
      if (e.Key == Key.Escape)
      {
        e.Handled = true;
        Close();
      }
      else if (e.Key == Key.Return)
      {
        e.Handled = true;
        SaveTeamFoundationServer();
      }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void SaveTeamFoundationServer()
    {
      // The trimmed URL is written back into the box, so the trimmed value is what gets saved.
      serverUrlBox.Text = serverUrlBox.Text.Trim();

      ConnectionOptions connection = ReviewAssistantOptions.Instance.ConnectionOptions;
      // EndUpdate in the finally block runs even if one of the setters throws.
      connection.BeginUpdate();
      try
      {
        connection.ServerUrl = serverUrlBox.Text;
        connection.UseWindowsAuthentication = windowsAuthToggle.IsChecked;
        connection.UserName = userNameBox.Text;
        connection.Password = passwordBox.Password;

        connection.Update();
      }
      finally
      {
        connection.EndUpdate();
      }

      // The handler is added before the refresh starts, and StorageUpdate removes it on the first
      // notification.
      Storage.Instance.Updated.AddHandler(this, StorageUpdate);
      Storage.Instance.GetData(true);

      // Stays disabled until StorageUpdate runs, which also makes Window_Closing refuse to close.
      IsEnabled = false;
    }

    private void StorageUpdate(object sender, StorageChangeEventArgs e)
    {
      Storage.Instance.Updated.RemoveHandler(this, StorageUpdate);

      IsEnabled = true;

      // A change in the common category is taken as a successful connection.
      if (e.IsCategoryChanged(Storage.CommonCategory))
      {
        foreach (Project project in Storage.Instance.Projects.Items)
        {
          // The first name matching case-insensitively in the current culture sets the filter;
          // with no match the filter is left as it was.
          if (string.Equals(project.Name, this.projectNameBox.Text, StringComparison.CurrentCultureIgnoreCase))
          {
            FilterOptions filterOptions = ReviewAssistantOptions.Instance.FilterOptions;
            filterOptions.ProjectFilter = new ProjectFilter(project.Id);

            break;
          }
        }

        Close();
      }
      else
      {
        // Rolls the settings back, and the dialog stays open so they can be corrected.
        ReviewAssistantOptions.Instance.ConnectionOptions.Assign(connectionOptions);
      }
    }

    private void ConnectButton_Click(object sender, RoutedEventArgs e)
    {
      SaveTeamFoundationServer();
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Blocks closing while a refresh is pending.
      e.Cancel = !IsEnabled;
    }
  }
}
