using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A button that shows an image; its look is BaseImageButtonStyle in CommonStyles.
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register(
            "NormalImage", typeof(ImageSource), typeof(ImageButton), new FrameworkPropertyMetadata(null));

        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }
    }
}
