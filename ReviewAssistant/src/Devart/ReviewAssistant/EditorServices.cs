namespace Devart.ReviewAssistant
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using Devart.Common;
  using Microsoft.VisualStudio.Text.Editor;

  /// <summary>
  /// The editor views open in the IDE, by file. MarkersManager adds each view when it is created
  /// and removes it when it closes, and tells which one has the focus; the review actions and the
  /// board ask here whether a file is open (IDocumentObserver).
  /// </summary>
  public sealed class EditorServices : IDocumentObserver
  {
    private static readonly EditorServices instance = new EditorServices();

    /// <summary>
    /// Keyed by the canonical lower-case path, so one file under two spellings is one entry.
    /// </summary>
    private readonly Dictionary<string, IWpfTextView> views = new Dictionary<string, IWpfTextView>();

    private IWpfTextView activeView;

    private EditorServices()
    {
    }

    public event EventHandler OpenDocumentsChanged;

    public static EditorServices Instance
    {
      get { return instance; }
    }

    public static EditorServices GetInstance()
    {
      return instance;
    }

    /// <summary>
    /// The editor view that had the focus last, or null once it closed.
    /// </summary>
    public IWpfTextView GetActiveTextView()
    {
      return this.activeView;
    }

    public void SetActiveView(IWpfTextView view, bool active)
    {
      if (active)
      {
        this.activeView = view;
      }
      else if (this.activeView == view)
      {
        this.activeView = null;
      }
    }

    public IWpfTextView GetTextView(string filePath)
    {
      IWpfTextView view;
      this.views.TryGetValue(GetKey(filePath), out view);
      return view;
    }

    public IWpfTextView GetDocumentView(string filePath)
    {
      return this.GetTextView(filePath);
    }

    /// <summary>
    /// A view added under a path already present replaces the earlier one.
    /// </summary>
    public void Add(string filePath, IWpfTextView view)
    {
      if (string.IsNullOrEmpty(filePath))
      {
        return;
      }

      this.views[GetKey(filePath)] = view;
      this.OnOpenDocumentsChanged();
    }

    public void Remove(string filePath)
    {
      if (!string.IsNullOrEmpty(filePath) && this.views.Remove(GetKey(filePath)))
      {
        this.OnOpenDocumentsChanged();
      }
    }

    #region IDocumentObserver Members

    public bool IsFileOpen(string filePath)
    {
      return !string.IsNullOrEmpty(filePath) && this.views.ContainsKey(GetKey(filePath));
    }

    public bool ShowFile(string filePath)
    {
      return VSFileHelper.ShowFile(filePath);
    }

    public bool IsDocumentAccessible(string filePath)
    {
      return VsDocumentUtils.IsDocumentAccessible(filePath);
    }

    /// <summary>
    /// True when the IDE has an editor other than the plain text one for the file's extension;
    /// otherwise VSFileHelper opens a binary file in the hex viewer.
    /// </summary>
    public bool HasVsEditorForBinaryFile(string filePath)
    {
      Guid logicalView;
      Guid editor = VsLanguageServiceUtils.GetEditorInfo(Path.GetExtension(filePath).ToLower(), false, out logicalView);
      return editor != Guid.Empty && editor != VsLanguageServiceUtils.TextEditorType;
    }

    #endregion

    private static string GetKey(string filePath)
    {
      return PathHelper.GetCanonicalFilePath(filePath, true);
    }

    private void OnOpenDocumentsChanged()
    {
      if (this.OpenDocumentsChanged != null)
      {
        this.OpenDocumentsChanged(this, EventArgs.Empty);
      }
    }
  }
}
