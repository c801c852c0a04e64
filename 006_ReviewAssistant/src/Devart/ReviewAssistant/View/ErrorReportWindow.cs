using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View {
  /// <summary>
  /// Shows the report of an add-in failure (VsOperationFailedProvider): the user may add a note
  /// and send it (dialog result true), and may ask for the IDE to restart.
  /// </summary>
  public class ErrorReportWindow: Window {
    private readonly TextBox errorBox;
    private readonly TextBox infoBox;
    private readonly CheckBox restartBox;

    public ErrorReportWindow() {
      Title = "Review Assistant Error";
      Width = 560;
      Height = 460;
      WindowStartupLocation = WindowStartupLocation.CenterOwner;

      errorBox = new TextBox { IsReadOnly = true, TextWrapping = TextWrapping.Wrap, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
      infoBox = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, Height = 60 };
      restartBox = new CheckBox { Content = "Restart the IDE", Margin = new Thickness(0, 6, 0, 6) };

      var sendButton = new Button { Content = "Send Report", IsDefault = true, Width = 100, Margin = new Thickness(0, 0, 6, 0) };
      sendButton.Click += delegate { DialogResult = true; };
      var closeButton = new Button { Content = "Close", IsCancel = true, Width = 100 };

      var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
      buttons.Children.Add(sendButton);
      buttons.Children.Add(closeButton);

      var bottom = new StackPanel();
      bottom.Children.Add(new TextBlock { Text = "What were you doing when the error occurred?", Margin = new Thickness(0, 6, 0, 2) });
      bottom.Children.Add(infoBox);
      bottom.Children.Add(restartBox);
      bottom.Children.Add(buttons);

      var panel = new DockPanel { Margin = new Thickness(10) };
      DockPanel.SetDock(bottom, Dock.Bottom);
      panel.Children.Add(bottom);
      panel.Children.Add(errorBox);
      Content = panel;
    }

    public string ErrorContent {
      get { return errorBox.Text; }
      set { errorBox.Text = value; }
    }

    public string AddinitionalInfo {
      get { return infoBox.Text; }
    }

    public bool NeedRestart {
      get { return restartBox.IsChecked == true; }
    }
  }
}
