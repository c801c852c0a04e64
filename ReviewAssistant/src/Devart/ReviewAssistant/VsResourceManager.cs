/*
 * Supplies host-specific resources: the Visual Studio version and edition, and bitmaps recolored
 * for the current theme background. Instance creates a shared object on first access.
 */
namespace Devart.ReviewAssistant
{
	using System;
	using Devart.ReviewAssistant.Common;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using Devart.ReviewAssistant.View;

	public class VsResourceManager: IResourceManager
	{
		private static VsResourceManager instance;

		public VsResourceManager()
		{
		}

		public static VsResourceManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VsResourceManager();
				}

				return instance;
			}
		}

		/// <summary>
		/// Versions above 11 map to 11, so 12 and later reuse the 11 resources, while 10 stays 10.
		/// </summary>
		public int GetResourcesSuffix()
		{
			int vsVersion = VsDocumentUtils.GetVSVersion();
			if (vsVersion > 11)
			{
				vsVersion = 11;
			}

			return vsVersion;
		}

		public BitmapSource CreateBitmap(ImageData imageData, int currentImageBackground)
		{
			// Works on a copy, so theming never alters imageData.Pixels; if theming throws, the
			// failure is reported and the unthemed copy is still returned.
			byte[] buffer = new byte[imageData.Pixels.Length];
			imageData.Pixels.CopyTo(buffer, 0);

			try
			{
				VsDocumentUtils.ThemeDIBits((uint)buffer.Length, buffer, (uint)imageData.Width, (uint)imageData.Height, true, (uint)currentImageBackground);
			}
			catch(Exception ex)
			{
				GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex, "CreateBitmap");
			}

			// The stride is four bytes per Bgra32 pixel, so a 16-pixel row takes 64 bytes.
			return BitmapSource.Create(imageData.Width, imageData.Height, imageData.DpiX, imageData.DpiY,
				PixelFormats.Bgra32, null, buffer, imageData.Width * 4);
		}

		public string GetEnvironmentEdition()
		{
			return VsDocumentUtils.GetVSEdition();
		}

		public int GetVsVersion()
		{
			return VsDocumentUtils.GetVSVersion();
		}
	}
}
