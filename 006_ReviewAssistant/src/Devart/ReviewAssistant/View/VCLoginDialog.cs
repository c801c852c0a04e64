using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Devart.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;

namespace Devart.ReviewAssistant.View {
  /// <summary>
  /// Asks for the credentials of a repository when its client needs them (VCLoginViewModel edits
  /// the given log-on info in place).
  /// </summary>
  public class VCLoginDialog: Window {
    private readonly VCLoginViewModel viewModel;
    private readonly PasswordBox passwordBox;

    private VCLoginDialog(VCLoginViewModel viewModel, string error) {
      this.viewModel = viewModel;
      DataContext = viewModel;
      SetBinding(TitleProperty, "Title");
      SizeToContent = SizeToContent.WidthAndHeight;
      ResizeMode = ResizeMode.NoResize;

      var panel = new StackPanel { Margin = new Thickness(10), MinWidth = 280 };
      if (!string.IsNullOrEmpty(error)) {
        panel.Children.Add(new TextBlock { Text = error, TextWrapping = TextWrapping.Wrap, MaxWidth = 360, Margin = new Thickness(0, 0, 0, 8) });
      }

      var modes = new ComboBox();
      modes.SetBinding(ItemsControl.ItemsSourceProperty, "AuthentiationModes");
      modes.SetBinding(Selector.SelectedItemProperty, "SelectedAuthentication");
      panel.Children.Add(modes);

      var credentials = new StackPanel();
      credentials.SetBinding(VisibilityProperty, new Binding("ShowLoginAndPassword") { Converter = new BooleanToVisibilityConverter() });
      credentials.Children.Add(new TextBlock { Text = "User name:", Margin = new Thickness(0, 8, 0, 2) });
      var userBox = new TextBox();
      userBox.SetBinding(TextBox.TextProperty, "User");
      credentials.Children.Add(userBox);
      credentials.Children.Add(new TextBlock { Text = "Password:", Margin = new Thickness(0, 8, 0, 2) });
      passwordBox = new PasswordBox();
      credentials.Children.Add(passwordBox);
      var saveBox = new CheckBox { Content = "Save password", Margin = new Thickness(0, 8, 0, 0) };
      saveBox.SetBinding(ToggleButton.IsCheckedProperty, "AllowSavePassword");
      credentials.Children.Add(saveBox);
      panel.Children.Add(credentials);

      var okButton = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(0, 0, 6, 0) };
      okButton.Click += delegate {
        // The view model takes the password in its encoded form.
        this.viewModel.Password = PasswordEncodeHelper.EncodePassword(passwordBox.Password);
        DialogResult = true;
      };
      var cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 80 };
      var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
      buttons.Children.Add(okButton);
      buttons.Children.Add(cancelButton);
      panel.Children.Add(buttons);

      Content = panel;
    }

    /// <summary>
    /// Returns false when the user cancels; the log-on info then keeps what was typed so far.
    /// </summary>
    public static bool ShowDialog(RepositoryInfo repositoryInfo, VCLogOnInfo logOnInfo, string error) {
      var mode = logOnInfo.UseWindowsAuthentication ? AuthenticationMode.WindowsAuthentication : AuthenticationMode.BasicAuthentication;
      var dialog = new VCLoginDialog(new VCLoginViewModel(repositoryInfo, logOnInfo, mode), error);
      dialog.passwordBox.Password = logOnInfo.Password ?? string.Empty;
      return DialogHelper.ShowDialog(dialog) == true;
    }
  }
}
