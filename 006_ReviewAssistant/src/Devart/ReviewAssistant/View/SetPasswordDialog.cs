using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View {
  /// <summary>
  /// Asks for the password of a Review Assistant account that has none yet (the server answered
  /// that the password is not set).
  /// </summary>
  public class SetPasswordDialog: Window {
    private readonly PasswordBox passwordBox;

    public SetPasswordDialog() {
      Title = "Set Password";
      SizeToContent = SizeToContent.WidthAndHeight;
      ResizeMode = ResizeMode.NoResize;

      passwordBox = new PasswordBox { Width = 260, Margin = new Thickness(0, 4, 0, 8) };

      var okButton = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(0, 0, 6, 0) };
      okButton.Click += delegate { DialogResult = true; };
      var cancelButton = new Button { Content = "Cancel", IsCancel = true, Width = 80 };

      var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
      buttons.Children.Add(okButton);
      buttons.Children.Add(cancelButton);

      var panel = new StackPanel { Margin = new Thickness(10) };
      panel.Children.Add(new TextBlock { Text = "The password of your Review Assistant account is not set. Enter a new password:" });
      panel.Children.Add(passwordBox);
      panel.Children.Add(buttons);
      Content = panel;
    }

    public string Password {
      get { return passwordBox.Password; }
    }
  }
}
