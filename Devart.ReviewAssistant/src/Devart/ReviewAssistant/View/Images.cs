using System.Windows;
using System.Windows.Media;
using Devart.ReviewAssistant.Common;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The keys of the add-in's images. The images themselves are in Themes/Generic.xaml, so a
    /// resource reference finds them from any element; they are blank placeholders.
    /// </summary>
    public static class Images
    {
        public static readonly ComponentResourceKey CommentNormalKey = new ComponentResourceKey(typeof(Images), "CommentNormal");
        public static readonly ComponentResourceKey CommentNormalFixedKey = new ComponentResourceKey(typeof(Images), "CommentNormalFixed");
        public static readonly ComponentResourceKey CommentNormalClosedKey = new ComponentResourceKey(typeof(Images), "CommentNormalClosed");
        public static readonly ComponentResourceKey CommentBugKey = new ComponentResourceKey(typeof(Images), "CommentBug");
        public static readonly ComponentResourceKey CommentBugFixedKey = new ComponentResourceKey(typeof(Images), "CommentBugFixed");
        public static readonly ComponentResourceKey CommentBugClosedKey = new ComponentResourceKey(typeof(Images), "CommentBugClosed");
        public static readonly ComponentResourceKey ReviewerAcceptKey = new ComponentResourceKey(typeof(Images), "ReviewerAccept");
        public static readonly ComponentResourceKey ReviewerRejectKey = new ComponentResourceKey(typeof(Images), "ReviewerReject");
        public static readonly ComponentResourceKey MarkerNormalKey = new ComponentResourceKey(typeof(Images), "MarkerNormal");
        public static readonly ComponentResourceKey MarkerFixedKey = new ComponentResourceKey(typeof(Images), "MarkerFixed");
        public static readonly ComponentResourceKey MarkerDefectKey = new ComponentResourceKey(typeof(Images), "MarkerDefect");
        public static readonly ComponentResourceKey MarkerMultiKey = new ComponentResourceKey(typeof(Images), "MarkerMulti");
        public static readonly ComponentResourceKey MarkerMultiFixedKey = new ComponentResourceKey(typeof(Images), "MarkerMultiFixed");
        public static readonly ComponentResourceKey MarkerMultiDefectKey = new ComponentResourceKey(typeof(Images), "MarkerMultiDefect");

        /// <summary>
        /// The images shown on the board, which the IDE themes against the toolbar's background.
        /// </summary>
        private static readonly ComponentResourceKey[] DynamicImageKeys =
        {
            CommentNormalKey, CommentNormalFixedKey, CommentNormalClosedKey, CommentBugKey, CommentBugFixedKey, CommentBugClosedKey,
            ReviewerAcceptKey, ReviewerRejectKey
        };

        /// <summary>
        /// Puts the board's images, themed against the background, into the tool windows' theme
        /// dictionary, where they take the place of the plain ones.
        /// </summary>
        public static void UpdateDynamicImages(Color background)
        {
            var resourceManager = GlobalServiceProvider.GetService<IResourceManager>();
            // The IDE takes the background as a COLORREF (0x00BBGGRR).
            int colorRef = background.R | (background.G << 8) | (background.B << 16);
            foreach (ComponentResourceKey key in DynamicImageKeys)
            {
                // The placeholders are blank 16x16 images.
                var image = new ImageData { Pixels = new byte[16 * 16 * 4], Width = 16, Height = 16, DpiX = 96, DpiY = 96 };
                ThemedControl.ResourceManager.ResourceDictionary[key] = resourceManager.CreateBitmap(image, colorRef);
            }
        }
    }
}
