namespace Devart.ReviewAssistant
{
  using System;
  using System.ComponentModel.Design;
  using Devart.Common.IoC;
  using Devart.ReviewAssistant.Store;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;

  /// <summary>
  /// Command handler.
  /// </summary>
  public class CommandHandler
  {
    /// <summary>
    /// Reference to a menu command service.
    /// </summary>
    private readonly OleMenuCommandService menuCommandService;

    /// <summary>
    /// Initializes a new instance of the CommandHandler class.
    /// </summary>
    /// <param name="mcs">A menu command service.</param>
    public CommandHandler(OleMenuCommandService mcs)
    {
      if (mcs == null)
      {
        throw new ArgumentNullException(Resources.ExceptionMenuCommandServiceNull);
      }

      this.menuCommandService = mcs;
      // Any comment change refreshes command status, so enabled and visible states follow the
      // stored comments.
      Storage.Instance.Comments.Changed.AddHandler(this, this.CommentsChanged);
    }

    private OleMenuCommandService MenuCommandService
    {
      get
      {
        return this.menuCommandService;
      }
    }

    /// <summary>
    /// Assigns a command to an action of the handler.
    /// </summary>
    /// <param name="commandId">The id of the menu command.</param>
    /// <param name="actionHandler">A reference to an action implementer.</param>
    public void AssignCommand(uint commandId, IAction actionHandler)
    {
      // This overload always uses the reviewEventId group.
      AssignCommand(ReviewIdentifiers.reviewEventId, commandId, actionHandler);
    }

    /// <summary>
    /// Assigns a command to an action of the handler.
    /// </summary>
    /// <param name="menuGroup">Menu group.</param>
    /// <param name="commandId">The id of the menu command.</param>
    /// <param name="actionHandler">A reference to an action implementer.</param>
    public void AssignCommand(Guid menuGroup, uint commandId, IAction actionHandler)
    {
      IAction action = actionHandler;

      if (action == null)
      {
        throw new ArgumentNullException(Resources.ExceptionActionHandlerNull);
      }

      CommandID cmdID = new CommandID(
        menuGroup,
        (int)commandId);

      OleMenuCommand menuCommand = new OleMenuCommand(new EventHandler((sender, e) =>
        {
          try
          {
            // Tool windows are ensured before the re-entry check, so they exist even when
            // execution is skipped. Re-entry is detected by a text match against the current stack
            // trace.
            ToolWindowLoader.EnsureToolWindows();

            // protection from reCheckStatus
            if (Environment.StackTrace.Contains(ConfigurationState.ReCheckStatusLine))
            {
              // not handled
              return;
            }

            action.Execute();
          }
          catch (Exception ex)
          {
            // No exception reaches the shell. Execute failures go to HandleException, while status
            // failures are only traced.
            VsOperationFailedProvider.HandleException(ex);
          }
        }),
        cmdID);

      menuCommand.BeforeQueryStatus += new EventHandler((sender, e) =>
        {
          try
          {
            // protection from reCheckStatus
            if (Environment.StackTrace.Contains(ConfigurationState.ReCheckStatusLine))
            {
              // When the status query runs from the re-check path, the command is hidden and
              // disabled.
              menuCommand.Visible = false;
              menuCommand.Enabled = false;
              return;
            }

            // set visible state
            var visibleAction = action as IVisibleAction;
            // Visibility is set only for IVisibleAction, and Checked only for ILatchedAction.
            // Other actions keep the command's current values.
            if (visibleAction != null)
            {
              menuCommand.Visible = visibleAction.Visible;
            }

            // set checked state
            var latchedAction = action as ILatchedAction;
            if (latchedAction != null)
            {
              menuCommand.Checked = latchedAction.Latched;
            }

            menuCommand.Enabled = action.Enabled;
          }
          catch (Exception ex)
          {
            VsOperationFailedProvider.TraceException(ex);
          }
        });

      MenuCommandService.AddCommand(menuCommand);
    }

    private void CommentsChanged(object sender, ItemChangesEventArgs<Models.Comment> e)
    {
      VsDocumentUtils.UpdateCommandsUI();
    }
  }
}
