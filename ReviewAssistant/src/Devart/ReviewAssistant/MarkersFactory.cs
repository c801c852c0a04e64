namespace Devart.ReviewAssistant
{
  using System;
  using System.ComponentModel.Composition;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Text.Editor;
  using Microsoft.VisualStudio.Utilities;

  /// <summary>
  /// The editor creates this part (MEF) and tells it of each document view it opens: it gives the
  /// view its MarkersManager, kept in the view's properties, and tells ReviewMarkerTaggerProvider
  /// that the view has markers now (the sender is the view).
  /// </summary>
  [Export(typeof(IWpfTextViewCreationListener))]
  [ContentType("text")]
  [TextViewRole(PredefinedTextViewRoles.Document)]
  internal sealed class MarkersFactory : IWpfTextViewCreationListener
  {
    /// <summary>
    /// The adornment layer MarkersManager draws the comment markers on, above the text.
    /// </summary>
    [Export(typeof(AdornmentLayerDefinition))]
    [Name(AdornmentLayerTag.Comments)]
    [Order(After = PredefinedAdornmentLayers.Text)]
    internal AdornmentLayerDefinition commentsLayer = null;

    private static event EventHandler markersChanged;

    [Import]
    internal SVsServiceProvider ServiceProvider { get; set; }

    public static void AddMarkersChangedHandler(EventHandler handler)
    {
      markersChanged += handler;
    }

    public void TextViewCreated(IWpfTextView textView)
    {
      if (!VsUtils.IsSupportedIDE)
      {
        return;
      }

      textView.Properties.AddProperty(typeof(MarkersManager), new MarkersManager(this.ServiceProvider, textView));

      if (markersChanged != null)
      {
        markersChanged(textView, EventArgs.Empty);
      }
    }
  }
}
