/*
 * Hosts the review board control as a Visual Studio tool window and brings that window forward
 * whenever a comment or review navigation event is raised. The handlers are attached in the
 * constructor and detached in Dispose.
 */
namespace Devart.ReviewAssistant
{
  using System;
  using System.ComponentModel.Design;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.InteropServices;
  using System.Windows.Controls;
  using Devart.Common;
  using Devart.Common.IoC;
  using Devart.ReviewAssistant;
  using Devart.ReviewAssistant.Models;
  using Devart.ReviewAssistant.Store;
  using Devart.ReviewAssistant.View;
  using Microsoft.VisualStudio.Shell.Interop;

  /// <summary>
  /// This type GUID identifies the tool window and is also passed to the base as its identifier
  /// string.
  /// </summary>
  [Guid("5c0a8096-0216-4116-858a-17792a4fdd91")]
  public class BoardToolWindow : ReviewAssistantToolWindow
  {
    /// <summary>
    /// A content provider.
    /// </summary>
    private static Func<Control> viewProvider = 
      () => BoardControl.GetInstance(true);

    public BoardToolWindow()
      : base(Strings.BoardWindowCaption, 0, typeof(BoardToolWindow).GUID.ToString(), viewProvider)
    {
      // Navigating to a comment or a review brings the board to the front.
      EventAggregator.Instance.NavigateToComment += new ParamEventHandler<Comment>(Instance_NavigateToComment);
      EventAggregator.Instance.NavigateToReview += new ParamEventHandler<Review>(Instance_NavigateToReview);
    }

    protected override void Dispose(bool disposing)
    {
      // Removing with a new delegate works because delegates compare equal by target and method,
      // so these lines detach the handlers added in the constructor.
      EventAggregator.Instance.NavigateToComment -= new ParamEventHandler<Comment>(Instance_NavigateToComment);
      EventAggregator.Instance.NavigateToReview -= new ParamEventHandler<Review>(Instance_NavigateToReview);

      base.Dispose(disposing);
    }

    private void Instance_NavigateToComment(object sender, ParamEventArgs<Comment> args)
    {
      // Both handlers ignore their event argument and only show the window frame.
      var frame = this.Frame as IVsWindowFrame;
      frame.Show();
    }

    private void Instance_NavigateToReview(object sender, ParamEventArgs<Review> args)
    {
      var frame = this.Frame as IVsWindowFrame;
      frame.Show();
    }
  }
}
