using System;
using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The result of a check for a newer version. When one is offered, the dialog result is true
    /// if the user chose to download it. The window's own look comes with the add-in's views.
    /// </summary>
    public partial class UpdaterWindow : Window
    {
        public UpdaterWindow()
            : this("You are using the latest version.")
        {
        }

        public UpdaterWindow(string errorMessage)
        {
            Title = ProductInfo.Instance.ProductName;
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = new TextBlock { Text = errorMessage, Margin = new Thickness(12) };
        }

        /// <param name="isFallback">True for a version found only among the minor releases.</param>
        public UpdaterWindow(Version version, bool isFallback)
            : this(string.Format("{0} {1} is available{2}.", ProductInfo.Instance.ProductName, version, isFallback ? " as a minor release" : string.Empty))
        {
            var download = new Button { Content = "Download", IsDefault = true, Margin = new Thickness(12, 0, 12, 12) };
            download.Click += (sender, e) => DialogResult = true;
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = ((TextBlock)Content).Text, Margin = new Thickness(12) });
            panel.Children.Add(download);
            Content = panel;
        }
    }
}
