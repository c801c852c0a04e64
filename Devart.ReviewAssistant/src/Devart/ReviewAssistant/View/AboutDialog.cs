using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The product's name, version and maker. The window's own look comes with the add-in's
    /// views.
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            ProductInfo product = ProductInfo.Instance;
            Title = "About " + product.ProductName;
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = new TextBlock
            {
                Text = string.Format("{0} {1}\n{2}", product.ProductName, product.ProductVersion, product.CompanyName),
                Margin = new Thickness(12)
            };
        }
    }
}
