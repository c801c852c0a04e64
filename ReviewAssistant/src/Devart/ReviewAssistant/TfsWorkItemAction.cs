namespace Devart.ReviewAssistant
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Windows;
  using Devart.ReviewAssistant;
  using Devart.ReviewAssistant.Contracts;
  using Devart.ReviewAssistant.Models;
  using Devart.ReviewAssistant.Store;

  /// <summary>
  /// Action enabled for documents that have a work item.
  /// </summary>
  internal sealed class TfsWorkItemAction : ActionBase2
  {
    /// <summary>
    /// Initializes a new instance of the TfsWorkItemAction class.
    /// </summary>
    public TfsWorkItemAction(IServiceProvider serviceProvider)
      : base(serviceProvider)
    {
    }

    #region IAction members

    protected override string GetActiveDocumentPath()
    {
      var activeDocument = VsDocumentUtils.ActiveDocument;

      // Empty string, not null, when no document is active.
      return activeDocument == null ? string.Empty : activeDocument.FullName;
    }

    protected override bool GetEnabledInternal()
    {
      // The version-control provider is queried only when the base check already enables the
      // action.
      var result = base.GetEnabledInternal();

      if (result)
      {
        // Action is enabled if document has Work Item File Item
        var tfsRevisionProvider = Common.GlobalServiceProvider.GetService<VersionControl.ITfsRevisionProvider>();
        // The shared provider is given this action's service provider before each lookup.
        tfsRevisionProvider.ServiceProvider = this._serviceProvider;

        // Enabled only when a work item is found for the active document's path.
        result = tfsRevisionProvider.GetWorkItemFromDocument(this.GetActiveDocumentPath()) != null;
      }


      return result;
    }
    #endregion
  }
}
