/*
 * Creates a review comment anchored either to the editor selection or caret in the active
 * document, or to the document start when the call begins with a bool parameter.
 * PerformActionInternal runs a fixed sequence: save a dirty review, pick the owning project,
 * compute a text span, decide which review receives the comment, stamp a revision, then register
 * the comment and raise navigation events. Each stage records a resource name in operation. Any
 * exception is then rethrown as InvalidOperationException naming that stage and, through
 * GetDocumentInfo, the document's extension and editor type.
 */
namespace Devart.ReviewAssistant
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Windows;
  using Devart.Common;
  using Devart.Common.IoC;
  using Devart.ReviewAssistant.Contracts;
  using Devart.ReviewAssistant.Models;
  using Devart.ReviewAssistant.Store;
  using Devart.ReviewAssistant.VersionControl;
  using Devart.ReviewAssistant.View;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.Text;
  using Microsoft.VisualStudio.Text.Editor;

  /// <summary>
  /// Add comment to active document.
  /// </summary>
  internal sealed class AddCommentFromSelectionAction : AddCommentToCodeLineAction, IAction, IVisibleAction
  {
    /// <summary>
    /// Service provider.
    /// </summary>
    private readonly IServiceProvider serviceProvider;

    /// <summary>
    /// Initializes a new instance of the AddCommentFromSelectionAction class.
    /// </summary>
    /// <param name="serviceProvider">Service provision for an action.</param>
    public AddCommentFromSelectionAction(IServiceProvider serviceProvider)
      : base()
    {
      this.serviceProvider = serviceProvider;
    }

    #region IAction members

    /// <summary>
    /// Visible depends only on the active text view mapping to a document whose file exists on
    /// disk. A document with no file on disk hides the command.
    /// </summary>
    public bool Visible
    {
      get
      {
        return this.IsVisible();
      }
    }

    /// <summary>
    /// Gets action enabled status.
    /// </summary>
    /// <returns>True if the action is enabled; otherwise, returns False.</returns>
    protected override bool GetEnabledInternal()
    {
      if (!base.GetEnabledInternal())
      {
        return false;
      }
      // Enabled requires both the base checks and the same on-disk document test used for Visible.
      return this.IsVisible();
    }

    private bool IsVisible()
    {
      var document = VsDocumentUtils.GetDocumentFromWpfView(EditorServices.Instance.GetActiveTextView());
      return document != null && File.Exists(document.FilePath);
    }

    /// <summary>
    /// Performs addition and returns True in case of success.
    /// </summary>
    /// <param name="parameters">Action performing parameters, may be omitted.
    /// A reference to the project, which must be used to add the comment, might be passed as a parameter.
    /// If this parameter is not specified, a project must either be selected by the user explicitly,
    /// or containing the file should be found. 
    /// (In case of ambiguity, the user need to select the desired project).</param>
    /// <returns>True if the action has been successfully performed; otherwise, returns False.</returns>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    protected override bool PerformActionInternal(params object[] parameters)
    {
      Updater.CheckUpdate();

      // The defaults describe the plain editor call: anchor to the selection, no navigation, and a
      // path taken later from the active view.
      var saveCommentAnchoring = false;
      var navigateToStart = false;
      string document = string.Empty;

      // Checking whether action is performed from TFS or from document
      if (parameters.Length >= 1 && parameters[0] is bool)
      {
        saveCommentAnchoring = (bool)parameters[0];
        // A bool followed by a second argument supplies the document path, which becomes null if
        // that argument is not a string. A bool alone turns on navigation to position (0,0)
        // instead.
        if (parameters.Length == 2)
        {
          document = parameters[1] as string;
        }
        else
        {
          navigateToStart = true;
        }
      }

      string operation = Resources.ActionGetCurrentDocument;
      ITextDocument textDocument = null;
      try
      {
        var wpfView = EditorServices.Instance.GetActiveTextView();

        // Selection anchoring needs an editor view. Start-of-document anchoring continues without
        // one because it uses the passed path.
        if (!saveCommentAnchoring && wpfView == null)
        {
          return false;
        }

        textDocument = VsDocumentUtils.GetDocumentFromWpfView(wpfView);

        if (!saveCommentAnchoring)
        {
          if (textDocument == null)
          {
            return false;
          }
          document = textDocument.FilePath;
        }

        var boardViewModel = Common.GlobalServiceProvider.GetService<BoardViewModel>();
        if (boardViewModel != null)
        {
          var currentReviewModel = boardViewModel.ReviewsViewModel.Review;

          // A review with unsaved edits is applied first. If applying fails, the comment is not
          // created.
          if (currentReviewModel != null && currentReviewModel.IsDirty)
          {
            if (!currentReviewModel.Apply(false))
            {
              return false;
            }
          }
        }

        // check added items
        if (!AddCommentActionBase.CheckUserAndAddedItems())
        {
          return false;
        }

        // list of active projects
        IList<Models.Project> projList = null;
        // When the view filter is scoped to a review, the file counts as part of it only if the
        // review's own project resolves the file into one of the review's repositories. In that
        // case that project is the single candidate.
        var allowedReview = ViewOptions.Instance.FilterOptions.CommentParentId.Review;
        var isInAllowedReview = false;
        if (allowedReview != null)
        {
          var findItem = FileItemPathService.Instance.GetFileItemPath(allowedReview.Project, document, false);
          if (findItem != null)
          {
            foreach (var rep in allowedReview.Repositories)
            {
              if (rep.RepositoryId == findItem.Repository.Id)
              {
                isInAllowedReview = true;
                break;
              }
            }
          }

          if (isInAllowedReview)
          {
            projList = new List<Models.Project> { findItem.Repository.Project };
          }
        }

        // A project matches when resolving the document against it yields a repository owned by
        // that same project.
        Func<Models.Project, bool> isMatchingProject = (project) =>
        {
          var item = FileItemPathService.Instance.GetFileItemPath(project, document, false);
          return item != null && item.Repository.Project.Id == project.Id;
        };

        if (!isInAllowedReview)
        {
          // Otherwise every active project that resolves the document is a candidate.
          projList = AccessHelper.AllActiveProjects(isMatchingProject);
        }

        if (projList != null && projList.Count == 0)
        {
          // With no candidate, a project is looked up only to explain the failure: either the
          // specified filter project or the first stored project that resolves the document. No
          // project gives the out-of-working-folder text, and a project without access gives the
          // denial text. In both cases the error is shown and the action stops.
          var projectFilter = ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter;
          Models.Project singleProj = null;

          if (projectFilter.FilterType == ProjectFilterType.Specified)
          {
            var item = Storage.Instance.Projects.GetItemById(projectFilter.ProjectId);
            if (isMatchingProject(item))
            {
              singleProj = item;
            }
          }
          else
          {
            foreach (var item in Storage.Instance.Projects.Items)
            {
              if (isMatchingProject(item))
              {
                singleProj = item;
                break;
              }
            }
          }

          string message = string.Empty;

          if (singleProj == null)
          {
            message = Resources.MessageActiveDocumentOutOfWorkingFolder;
          }
          else if (!AccessHelper.HasAccess(singleProj.Id))
          {
            message = string.Format(
              Resources.MessageActionDenySelectedProject,
              singleProj.Name);
          }

          View.MessageWindow.Show(
            Resources.MessageSelectWorkingFolder,
            MessageIconType.Error,
            message);

          return false;
        }

        Models.Project project = ProjectSelector.SelectCurrentProject(
          projList,
          Resources.MessageSelectCommentWorkingFolder);

        // A null result ends the action without showing a message.
        if (project == null)
        {
          return false;
        }

        // The document is resolved again against the chosen project. Its Review, Repository,
        // RevisionId and paths drive the steps below.
        FileItemPath fileItemPath = FileItemPathService.Instance.GetFileItemPath(project, document, false);

        operation = Resources.ActionNavigateToCaret;

        if (navigateToStart)
        {
          // Anchoring of comment as of TFS on beginning of document
          VSFileHelper.NavigateTo(document, new TextPosition(0, 0));
        }

        TextSpan textSpan = null;
        string[] lines = null;

        if (saveCommentAnchoring)
        {
          // Start-of-document anchoring uses an empty span at (0,0) and no text lines.
          textSpan = new TextSpan(new TextPosition(0, 0), new TextPosition(0, 0));
          lines = new string[] { };
        }
        else
        {
          lines = VsDocumentUtils.GetTextArrayFromSnapshot(wpfView.TextSnapshot);

          if (wpfView.Selection != null)
          {
            // anchoring by the current Position of caret
            int startPos = wpfView.Selection.Start.Position.Position;
            var start = wpfView.TextSnapshot.GetLineFromPosition(startPos);
            int startLine = start.LineNumber;
            int startColumn;

            // adjust start column if needed
            startColumn = Math.Min(start.Length, startPos - start.Start.Position);

            // anchoring by selected range
            int endPos = wpfView.Selection.End.Position.Position;
            var end = wpfView.TextSnapshot.GetLineFromPosition(endPos);
            int endLine = end.LineNumber;
            int endColumn;

            // adjust end column
            endColumn = Math.Min(end.Length, endPos - end.Start.Position);

            // Empty line selection as a number WhiteSpace
            if (endColumn == 0 && startLine != endLine)
            {
              endLine--;
              endColumn = lines[endLine].Length;
            }

            if (startLine == endLine && startColumn == endColumn)
            {
              // An empty selection (caret only) expands to the whole line minus its leading
              // whitespace. For a caret in "    foo();" (10 characters), whiteSpaces is 4, so the
              // span becomes columns 4 to 10. A whitespace-only line has whiteSpaces equal to its
              // length, so it starts at column 0.
              int whiteSpaces = PositionResolver.GetNumberWhiteSpace(lines[startLine]);
              if (whiteSpaces < end.Length)
              {
                startColumn = whiteSpaces;
              }
              else
              {
                startColumn = 0;
              }

              endColumn = end.Length;
            }

            // adjust end column if needed
            if (endColumn > 0)
            {
              // The end column is made inclusive, so the example above ends at column 9, the
              // closing semicolon. An end at column 0 stays 0.
              endColumn--;
            }

            textSpan = new TextSpan(new TextPosition(startLine, startColumn), new TextPosition(endLine, endColumn));
          }

          // textSpan stays null here only when the view has no selection object.
          if (textSpan == null)
          {
            // show message for selection
            View.MessageWindow.Show(Resources.MessageCommentAnchoringFailed, MessageIconType.Error);
            return false;
          }
        }

        Models.Review review = fileItemPath.Review;
        Models.Repository repository = fileItemPath.Repository;

        // Only a filter of type Review offers a fallback review for a file not already linked to
        // one.
        var filterReview = ViewOptions.Instance.FilterOptions.CommentParentId.Type == CommentParentType.Review ? ViewOptions.Instance.FilterOptions.CommentParentId.Review : null;

        // If comment cannot be added to current review from active document (review may not meet review status filtering,
        // or not of the Current type), it is displayed a warning stating that a comment can be added,
        // since not all parameters meet the filtering. We have to ask the user: If a comment should
        // be added, review could be changed automatically (AllReviews) or work item could be changed
        // (for Task Lists).
        if (review == null && filterReview != null)
        {
          // This canonical path is compared against repository roots and listed file items below.
          string fullPath = PathHelper.GetCanonicalFilePath(
            string.IsNullOrEmpty(fileItemPath.AbsoluteFilePath) ? document : fileItemPath.AbsoluteFilePath,
            true);

          operation = Resources.ActionProcessProhibitedReview;
          // maxWorkingFolder holds the length of the root chosen so far, so among editions without
          // file lists the deepest enclosing root wins. For example, roots C:\src (6) and
          // C:\src\app (10) both contain a file under app, and the second is kept.
          int maxWorkingFolder = -1;
          foreach (var currRepository in filterReview.Repositories)
          {
            string repositoryRoot = currRepository.Repository.WorkingDirectory ?? string.Empty;

            operation = Resources.ActionGetAvailableItems;
            foreach (ReviewEdition availReviewEdition in currRepository.Editions)
            {
              // An edition with no file items accepts any file under its repository's working
              // directory.
              if (availReviewEdition.FileItems.Count == 0)
              {
                operation = Resources.ActionCheckProjectRootLocated;
                if (PathHelper.IsPathInDirectory(fullPath, repositoryRoot) && repositoryRoot.Length > maxWorkingFolder)
                {
                  review = filterReview;
                  repository = currRepository.Repository;
                  maxWorkingFolder = repositoryRoot.Length;
                }
              }
              else
              {
                // An edition with items accepts only a file whose canonical absolute path equals
                // one of them. Repositories without a working directory are skipped on this
                // branch.
                if (!string.IsNullOrEmpty(repositoryRoot))
                {
                  foreach (FileItem item in availReviewEdition.FileItems)
                  {
                    operation = Resources.ActionCheckFileLocatedInList;
                    var absoluteItemPath = PathHelper.GetCanonicalFilePath(
                      PathHelper.GetAbsolutePath(repositoryRoot, item.RelativePath),
                      true);

                    if (absoluteItemPath == fullPath)
                    {
                      review = filterReview;
                      repository = currRepository.Repository;
                      maxWorkingFolder = repositoryRoot.Length;
                      break;
                    }
                  }
                }
              }
            }
          }

          if (review == null)
          {
            operation = Resources.ActionProcessProhibitedReview;

            // A document the user already accepted for this review goes to it without a prompt.
            if (ObservedDocumentsScope.GetInstance().IsObserved(document, filterReview.Id))
            {
              review = filterReview;
            }
            else
            {
              operation = Resources.ActionShowReviewAddingPrompt;
              var result = View.MessageWindow.Show(
                Resources.CommentActionAllAllow,
                MessageIconType.Question,
                string.Format(
                  Resources.CommentActionAllPromptMessageUseCurrent,
                  Common.TextHelper.GetBriefText(filterReview.Title, 40)),
                MessageBoxButton.YesNoCancel);

              // Cancel aborts. Yes records the document for this review so later comments skip the
              // prompt. No switches the comment filter to the chosen project.
              if (result == MessageBoxResult.Cancel)
              {
                return false;
              }
              else if (result == MessageBoxResult.Yes)
              {
                // Remember the document for this review
                ObservedDocumentsScope.GetInstance().StartObserving(document, filterReview.Id);
                review = filterReview;
              }
              else
              {
                operation = Resources.ActionSwitchToProject;
                ViewOptions.Instance.FilterOptions.CommentParentId = new CommentParentId(project);
              }
            }
          }
        }

        // Any case still without a review, including the No answer, leaves the filter scoped to
        // the project.
        if (review == null)
        {
          // there is no corresponding set of the value, switch to the current project only
          ViewOptions.Instance.FilterOptions.CommentParentId = new CommentParentId(project);
        }

        operation = Resources.ActionAddComment;

        // create comment
        Comment comment = AddCommentActionBase.CreateComment(review, repository);
        if (comment == null)
        {
          return false;
        }

        // Will only work if the this is called from TFS
        if (!string.IsNullOrEmpty(fileItemPath.RevisionId))
        {
          // A revision already known from the file item path is used as is.
          comment.Revision = fileItemPath.RevisionId;
        }
        else
        {
          // Set revision if current work solution
          using (var vc = VCConnectionFactory.CreateConnection(repository))
          {
            // Otherwise the repository's version control reports the file's current revision. A
            // failed query ends the action before the comment is added to the context. A null
            // connection or an empty revision leaves Revision unset.
            if (vc != null)
            {
              var revResult = vc.GetCurrentRevision(fileItemPath.AbsoluteFilePath);
              if (revResult.ResultType != VCOperationResultType.Success)
              {
                return false;
              }

              if (!string.IsNullOrEmpty(revResult.Value))
              {
                comment.Revision = revResult.Value;
              }
            }
          }
        }

        // The span is passed as a map from comment id to span, together with the document lines,
        // so the resolver can set this comment's position.
        Dictionary<Guid, TextSpan> dict = new Dictionary<Guid, TextSpan>();
        dict.Add(comment.Id, textSpan);

        operation = Resources.ActionChangeCommentIndent;
        PositionResolver.Instance.SetCommentPositions(fileItemPath, lines, dict);

        operation = Resources.ActionAddCommentToContext;
        ChangeContexts.Comments.AddItem(comment);

        GuessAssignee(comment, fileItemPath.RelativePath);

        operation = Resources.ActionSetCurrentReview;
        // Navigation events are raised only after the comment is in the context.
        if (comment.Review != null)
        {
          EventAggregator.Instance.ToReview(comment.Review);
        }

        EventAggregator.Instance.ToComment(comment);

        return true;
      }
      catch (Exception ex)
      {
        // operation names the last stage reached. When a document path is known, the message also
        // carries the extension and editor type.
        string resMessage = string.Format(Resources.CommentActionFail, operation);
        if (!string.IsNullOrEmpty(document))
        {
          resMessage = string.Format(Resources.CommentActionFileFail, GetDocumentInfo(document), operation);
        }
        
        throw new InvalidOperationException(resMessage, ex);
      }
    }
    #endregion

    /// <summary>
    /// Return a info about document.
    /// </summary>
    /// <param name="documentPath">Path to document.</param>
    /// <returns>String contained an info about document.</returns>
    private static string GetDocumentInfo(string documentPath)
    {
      string result;

      string extension = null;
      string documentEditor = null;
      result = null;

      // There are four outcomes: extension and editor GUID formatted together, extension alone,
      // editor GUID alone, or the empty-info message. The editor GUID is found only when the path
      // has a document frame.
      if (!string.IsNullOrEmpty(documentPath))
      {
        extension = System.IO.Path.GetExtension(documentPath);
        
        var docFrame = VsDocumentUtils.GetDocumentFrame(documentPath);
        if (docFrame != null)
        {
          documentEditor = VsDocumentUtils.GetDocumentEditorTypeGuid(docFrame).ToString();
        }
      }

      if (!string.IsNullOrEmpty(extension))
      {
        if (!string.IsNullOrEmpty(documentEditor))
        {
          result = string.Format(System.Globalization.CultureInfo.InvariantCulture,
            Resources.MessageDocumentInfo, 
            extension,
            documentEditor);
        }
        else
        {
          result = extension;
        }
      }
      else if (!string.IsNullOrEmpty(documentEditor))
      {
        result = documentEditor;
      }
      else
      {
        result = Resources.MessageDocumentEmptyInfo;
      }

      return result;
    }
  }
}
