namespace Devart.ReviewAssistant
{
  using System;
  using System.ComponentModel.Design;
  using Devart.Common;
  using EnvDTE;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.TextManager.Interop;

  /// <summary>
  /// Visual Studio's color theme tracker.
  /// </summary>
  internal sealed class ReviewStateService : IVsBroadcastMessageEvents, IVsTextManagerEvents
  {
    /// <summary>
    /// Display's background color.
    /// </summary>
    private uint displayBackgroundColor = 0xffffff;

    /// <summary>
    /// Display color changed.
    /// </summary>
    private bool inDisplayColorChanged;

    /// <summary>
    /// Initialize Theme Manager.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Is User preferences changed.
    /// </summary>
    private bool isUserPreferencesChanged;

    /// <summary>
    /// Color theme tracker cookie.
    /// </summary>
    private uint cookieColorThemeTracker;

    /// <summary>
    /// Text manager events cookie.
    /// </summary>
    private uint cookieTextManagerEvents;

    #region Implementation of IVsTextManagerEvents

    void IVsTextManagerEvents.OnRegisterMarkerType(int iMarkerType)
    {
      ;
    }

    void IVsTextManagerEvents.OnRegisterView(IVsTextView pView)
    {
      ;
    }

    void IVsTextManagerEvents.OnUnregisterView(IVsTextView pView)
    {
      ;
    }

    /// <summary>
    /// Text manager user preferences changed
    /// </summary>
    /// <param name="viewPrefs">View preferences</param>
    /// <param name="framePrefs">Frame preferences</param>
    /// <param name="langPrefs">Language preferences</param>
    /// <param name="colorPrefs">Color preferences</param>
    void IVsTextManagerEvents.OnUserPreferencesChanged(VIEWPREFERENCES[] viewPrefs, FRAMEPREFERENCES[] framePrefs, LANGPREFERENCES[] langPrefs, FONTCOLORPREFERENCES[] colorPrefs)
    {
      // Both flags are raised while this class itself reads or writes the Fonts and Colors items.
      // Skipping the update then stops its own writes from starting another update.
      if (!this.isUserPreferencesChanged && !this.inDisplayColorChanged)
      {
        this.UpdateCommentItemData();
      }
    }

    #endregion

    #region Implementation of IVsBroadcastMessageEvents

    /// <summary>
    /// Broadcast message
    /// </summary>
    /// <param name="id">Notification ID</param>
    /// <param name="param0">First Parameter</param>
    /// <param name="param1">Second Parameter</param>
    /// <returns>S_OK | E_FAIL</returns>
    int IVsBroadcastMessageEvents.OnBroadcastMessage(uint id, IntPtr param0, IntPtr param1)
    {
      // WM_SYSCOLORCHANGE = 0x0015 (21)
      // WM_THEMECHANGED = 0x031A (794)
      if (!this.inDisplayColorChanged)
      {
        // Only system colour and theme change messages trigger a refresh. Every other broadcast is
        // ignored but still answered with S_OK.
        if (id == 794u || id == 21u)
        {
          this.UpdateCommentItemData();
        }
      }

      return VSConstants.S_OK;
    }

    #endregion

    /// <summary>
    /// Start track changes.
    /// </summary>
    internal void Start()
    {
      // Subscriptions are made once. Later calls return here without advising again, so no second
      // pair of cookies is created.
      if (this.initialized)
      {
        return;
      }

      this.initialized = true;

      var sp = Microsoft.VisualStudio.Shell.ServiceProvider.GlobalProvider;

      var bms = sp.GetService(typeof(SVsShell)) as IVsShell;

      // tracker
      if (bms != null)
      {
        bms.AdviseBroadcastMessages(this, out this.cookieColorThemeTracker);
      }

      // ref http://blogs.msdn.com/b/dr._ex/archive/2010/11/10/notes-on-fonts-and-colors-in-vs2010.aspx
      var container = this.GetConnectionPointContainer();
      if (container != null)
      {
        // This subscribes to the text manager's event connection point, so preference changes
        // arrive in OnUserPreferencesChanged.
        container.Advise(this, out this.cookieTextManagerEvents);
      }

      // The background must be read first so that UpdateCommentUI copies the current colour rather
      // than the 0xffffff default.
      this.InitDisplayBackground();

      this.UpdateCommentUI();
    }

    /// <summary>
    /// Brings the marker items in line with the editor background before a comment is highlighted:
    /// starts tracking on the first call, later calls read the background again.
    /// </summary>
    internal void Reset()
    {
      if (!this.initialized)
      {
        this.Start();
        return;
      }

      this.UpdateCommentItemData();
    }

    /// <summary>
    /// Update comment item data.
    /// </summary>
    private void UpdateCommentItemData()
    {
      // Marker items are rewritten only when the general display background has actually changed.
      // An unchanged colour causes no writes.
      var oldDisplayBackground = this.displayBackgroundColor;
      this.InitDisplayBackground();

      if (oldDisplayBackground != this.displayBackgroundColor)
      {
        this.UpdateCommentUI();
      }
    }

    /// <summary>
    /// Update comment UI
    /// </summary>
    private void UpdateCommentUI()
    {
      // This stays set while the items are written, so notifications raised by those writes are
      // ignored. The finally block clears it even if a write throws.
      this.inDisplayColorChanged = true;
      try
      {
        var fontsAndColorsItems = this.GetFontsAndColorsItems();
        if (fontsAndColorsItems != null)
        {
          var itemIds = new string[] { ConfigurationState.MarkerTypeComment, ConfigurationState.MarkerTypeCommentMark };
          foreach (var itemId in itemIds)
          {
            var item = fontsAndColorsItems.Item(itemId);
            // Items whose background already matches are skipped, so both values are written only
            // on a real mismatch.
            if (item != null && item.Background != this.displayBackgroundColor)
            {
              item.Background = this.displayBackgroundColor;
              item.Foreground = 0x2000000u;
            }
          }
        }
      }
      finally
      {
        this.inDisplayColorChanged = false;
      }
    }

    /// <summary>
    /// Init display background
    /// </summary>
    private void InitDisplayBackground()
    {
      // Exceptions are traced and swallowed. On failure displayBackgroundColor keeps its previous
      // value, so UpdateCommentItemData sees no change.
      try
      {
        // This is raised around the read so that OnUserPreferencesChanged ignores notifications
        // fired while the items are accessed.
        this.isUserPreferencesChanged = true;

        try
        {
          var fontsAndColorsItems = this.GetFontsAndColorsItems();
          if (fontsAndColorsItems != null)
          {
            var generalDisplayItem = fontsAndColorsItems.Item(ConfigurationState.GeneralDisplayItem);
            if (generalDisplayItem != null)
            {
              this.displayBackgroundColor = generalDisplayItem.Background;
            }
          }
        }
        finally
        {
          this.isUserPreferencesChanged = false;
        }
      }
      catch (Exception ex)
      {
        Tracer.WriteError(ex);
      }
    }

    /// <summary>
    /// Get FontsAndColorsItems.
    /// </summary>
    /// <returns>Reference EnvDTE.FontsAndColorsItems obj.</returns>
    private EnvDTE.FontsAndColorsItems GetFontsAndColorsItems()
    {
      // Returns null when the property is missing or its object is not a FontsAndColorsItems. Both
      // callers check for null.
      FontsAndColorsItems retVal = null;
      var property = VsPropertyProvider.GetProperty(
          ConfigurationState.FontsAndColorsDialogCategory, 
          ConfigurationState.TextEditorCategory,
          ConfigurationState.GeneralDisplayItems);
      if (property != null)
      {
        retVal = property.Object as EnvDTE.FontsAndColorsItems;
      }

      return retVal;
    }

    /// <summary>
    /// Get connection point container
    /// </summary>
    /// <returns>Reference on IConnectionPoint object.</returns>
    private Microsoft.VisualStudio.OLE.Interop.IConnectionPoint GetConnectionPointContainer()
    {
      // Returns the text manager's IVsTextManagerEvents connection point. Returns null when the
      // service does not expose a connection point container.
      var sp = Microsoft.VisualStudio.Shell.ServiceProvider.GlobalProvider;

      var textManagerPrivate = sp.GetService(typeof(SVsTextManager)) as IVsTextManager;

      var cpContainer = textManagerPrivate as Microsoft.VisualStudio.OLE.Interop.IConnectionPointContainer;

      Microsoft.VisualStudio.OLE.Interop.IConnectionPoint cp = null;

      if (cpContainer != null)
      {
        Guid textManagerEventGuid = typeof(IVsTextManagerEvents).GUID;
        cpContainer.FindConnectionPoint(ref textManagerEventGuid, out cp);
      }

      return cp;
    }
  }
}
