using System.Windows.Media;
using Microsoft.VisualStudio.Text.Tagging;

/// <summary>
/// A text marker tag.
/// </summary>
internal sealed class ReviewMarkerTag : TextMarkerTag
{
    /// <summary>
    /// Hex strings are ARGB with full alpha; the normal and fixed colours feed the marker border
    /// pens.
    /// </summary>
    public static readonly Color normalCommentColor = (Color)ColorConverter.ConvertFromString("#FFFFA500");
    public static readonly Color accentColor = (Color)ColorConverter.ConvertFromString("#FFFFFF00");
    public static readonly Color fixedCommentColor = (Color)ColorConverter.ConvertFromString("#FF00FF00");

    /// <summary>
    /// Constructs a new <see cref="TextMarkerTag"/>.
    /// </summary>
    /// <param name="markerType">Marker format definition name.</param>
    public ReviewMarkerTag(string markerType) : base(markerType) { }
}
