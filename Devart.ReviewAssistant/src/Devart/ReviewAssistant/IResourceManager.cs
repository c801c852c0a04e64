using System.Windows.Media.Imaging;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Facts of the host IDE and its themed images.
    /// </summary>
    public interface IResourceManager
    {
        int GetResourcesSuffix();

        BitmapSource CreateBitmap(ImageData imageData, int currentImageBackground);

        string GetEnvironmentEdition();

        int GetVsVersion();
    }

    /// <summary>
    /// The 32-bit pixels of an image with its size and resolution.
    /// </summary>
    public class ImageData
    {
        public byte[] Pixels { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public double DpiX { get; set; }

        public double DpiY { get; set; }
    }
}
