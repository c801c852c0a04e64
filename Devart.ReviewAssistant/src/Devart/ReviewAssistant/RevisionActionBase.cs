/*
 * Opens a review file's revisions, either by reactivating temp documents that are already open or
 * by resolving and downloading them, and then shows a diff or a single file, optionally moving to
 * or creating a comment. PerformActionInternal gets an OperationInfo from the subclass, may run
 * PrepareCodeCompare, then tries ShowTempFiles before ShowTempDownloadedFiles. On success it marks
 * the passed files as read and calls OnExecuted. PrepareCodeCompare and CheckIfFilesAreBinary
 * rewrite the keys and ComparisonUsage in the shared OperationInfo, so they must run before the
 * display decisions that read those fields. The lazily created VC connection is disposed in
 * PerformActionInternal's finally block.
 */
#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.View;

#endregion

namespace Devart.ReviewAssistant
{
    public abstract class RevisionActionBase : ActionBase
    {
        #region OperationInfo
        /// <summary>
        /// How ShowTempDownloadedFiles picks its display: WithBothFiles shows a diff only when a
        /// base file was found, Always shows a diff with either side and skips the binary check,
        /// and Never shows a single file.
        /// </summary>
        protected enum ComparisonUsage
        {
            WithBothFiles,
            Always,
            Never
        }


        /// <summary>
        /// Per-run state built by GetOperationInfo. The constructor fixes the identity fields,
        /// while the keys and flags stay settable because PrepareCodeCompare and
        /// CheckIfFilesAreBinary change them during the run.
        /// </summary>
        protected class OperationInfo
        {
            #region Construction
            public OperationInfo(Repository repository, Review review, ReviewRepository reviewRepository, Comment comment, string relativePath, string oldRelativePath)
            {
                // A repository is required because the VC connection and every file key built here
                // take its working directory.
                if (repository == null)
                {
                    throw new ArgumentNullException("repository");
                }

                this.Repository = repository;
                this.Review = review;
                this.ReviewRepository = reviewRepository;
                this.Comment = comment;
                this.RelativePath = relativePath;
                // An empty old path falls back to the current path. For example, oldRelativePath
                // "" with relativePath "a/b.cs" gives OldRelativePath "a/b.cs", so GetOldFileKey
                // also works for files that were not renamed.
                this.OldRelativePath = string.IsNullOrEmpty(oldRelativePath) ? relativePath : oldRelativePath;
            }
            #endregion

            #region Data members
            private VCConnection mVCConnection;
            #endregion

            #region Properties
            public Repository Repository { get; private set; }

            public Review Review { get; private set; }

            public ReviewRepository ReviewRepository { get; private set; }

            public Comment Comment { get; private set; }

            public string RelativePath { get; private set; }

            public string OldRelativePath { get; private set; }

            public RepositoryFileKey BaseFileKey { get; set; }

            public RepositoryFileKey FileKey { get; set; }

            public ComparisonUsage ComparisonUsage { get; set; }

            public bool NavigateToBaseFile { get; set; }

            public bool CreateNewComment { get; set; }
            #endregion

            #region VCConnection
            public VCConnection VCConnection
            {
                get
                {
                    // The connection is created on first read and cached, so every later download
                    // in the same run reuses it.
                    if (this.mVCConnection == null && this.Repository != null)
                    {
                        this.mVCConnection = VCConnectionFactory.CreateConnection(this.Repository);
                    }
                    return this.mVCConnection;
                }
            }
            #endregion

            #region Shelvesets, Changesets
            public bool ContainShelvesets
            {
                get
                {
                    // True only when the repository type supports shelvesets and the end edition's
                    // revisions form a shelveset. ContainChangesets asks the opposite revision
                    // question, so for a given edition at most one of the two is true.
                    return this.ReviewRepository != null && this.ReviewRepository.Repository.Info.Type.HasShelvesets() && this.ReviewRepository != null && this.ReviewRepository.EndEdition != null && this.ReviewRepository.EndEdition.Revisions.IsShelveset();
                }
            }

            public bool ContainChangesets
            {
                get
                {
                    return this.ReviewRepository != null && this.ReviewRepository.Repository.Info.Type.HasChangesets() && this.ReviewRepository != null && this.ReviewRepository.EndEdition != null && !this.ReviewRepository.EndEdition.Revisions.IsShelveset();
                }
            }
            #endregion
        }
        #endregion

        #region RevisionActionBase

        #region Abstract methods
        /// <summary>
        /// Runs under the wait cursor. Returning null makes PerformActionInternal stop and return
        /// false without showing anything.
        /// </summary>
        protected abstract OperationInfo GetOperationInfo(object[] args);

        /// <summary>
        /// The subclass-specific text that ShowNotFoundMessage embeds in its error.
        /// </summary>
        protected abstract string GetNotFoundMessage();
        #endregion

        #region Shared methods
        /// <summary>
        /// A binary file is passed to the add-comment action together with its path, while a text
        /// file uses the action's plain form.
        /// </summary>
        public void CreateComment(string filePath)
        {
            AddCommentToCodeLineAction action = ActionsManager.Get<AddCommentToCodeLineAction>();

            if (action != null)
            {
                if (BinaryHelper.IsFileBinary(filePath))
                {
                    action.Execute(true, filePath);
                }
                else
                {
                    action.Execute(false);
                }
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Called only after a file or diff has actually been shown and the files have been marked
        /// as read.
        /// </summary>
        protected virtual void OnExecuted(OperationInfo operationInfo) { }
        #endregion

        #endregion

        #region ActionBase Members
        protected override bool GetEnabledInternal()
        {
            return true;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            OperationInfo operationInfo = null;

            try
            {
                DialogHelper.PerformWithWaitCursor(
                    () =>
                        {
                            operationInfo = GetOperationInfo(args);
                        });

                if (operationInfo == null)
                {
                    return false;
                }

                DiffToolOptions diffToolOptions = ReviewAssistantOptions.Instance.DiffToolOptions;

                // Comparison is needed when forced, or when both sides have keys. For example,
                // WithBothFiles with BaseFileKey set and FileKey null gives false, so CodeCompare
                // preparation is skipped.
                bool needCompareFiles = operationInfo.ComparisonUsage == ComparisonUsage.Always || (operationInfo.BaseFileKey != null && operationInfo.FileKey != null);

                // Only a chosen but non-integrated CodeCompare needs preparation. Cancelling it or
                // lacking an installation aborts the action.
                if (needCompareFiles && diffToolOptions.ComparisonType == DiffToolOptions.ComparerType.CodeCompare
                    && !InstallInfoHelper.IsCodeCompareIntegrated() && !PrepareCodeCompare(operationInfo))
                {
                    return false;
                }

                // Reusing already open temp documents takes priority over resolving and
                // downloading the files again. The read marking and the OnExecuted hook happen
                // only when one of the two paths succeeds.
                if (ShowTempFiles(operationInfo) || ShowTempDownloadedFiles(operationInfo))
                {
                    MarkFilesAsRead(args);

                    this.OnExecuted(operationInfo);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (VCException e)
            {
                // VC failures are reported as connection errors, and the action then falls through
                // to return false.
                MessageWindow.Show(e.Message, MessageIconType.ConnectionError, System.Windows.MessageBoxButton.OK);
            }
            finally
            {
                // Runs on every exit path, so the connection opened for downloads does not outlive
                // the action.
                if (operationInfo != null && operationInfo.VCConnection != null)
                {
                    operationInfo.VCConnection.Dispose();
                }
            }

            return false;
        }
        #endregion

        #region Non-public methods
        private bool ShowTempFiles(OperationInfo operationInfo)
        {
            // Temp files recorded for this key pair by an earlier run of ShowTempDownloadedFiles.
            // In a diff they were recorded base first, then working file.
            string[] tempFiles = VCDownloadService.Instance.GetAssociatedTempFiles(operationInfo.BaseFileKey, operationInfo.FileKey, (operationInfo.ComparisonUsage == ComparisonUsage.Always));

            if (tempFiles != null)
            {
                IDocumentObserver documentObserver = GlobalServiceProvider.GetService<IDocumentObserver>();

                List<string> fileList = new List<string>(tempFiles);

                if (!operationInfo.NavigateToBaseFile)
                {
                    // Reversing puts the working-side file first, so it is preferred over the base
                    // file when NavigateToBaseFile is false.
                    fileList.Reverse();
                }

                foreach (string tempFile in fileList)
                {
                    // Only a document that is still open and can be activated counts as success.
                    // The first such file ends the search.
                    if (documentObserver.IsFileOpen(tempFile) && documentObserver.ShowFile(tempFile))
                    {
                        FileItemPathService.Instance.AssociateWithReview(fileList, operationInfo.Review);

                        if (operationInfo.Comment != null)
                        {
                            EventAggregator.Instance.ToEditor(operationInfo.Comment.Id, tempFile);
                        }

                        if (operationInfo.CreateNewComment)
                        {
                            this.CreateComment(tempFile);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves one side of the comparison. It returns an empty info object when the key is
        /// null, null when the download fails, and otherwise a path, title, line index and temp
        /// flag.
        /// </summary>
        private RepositoryFileInfo GetRepositoryFileInfoFromCache(OperationInfo operationInfo, bool isBase)
        {
            RepositoryFileKey key = isBase ? operationInfo.BaseFileKey : operationInfo.FileKey;

            RepositoryFileInfo info = new RepositoryFileInfo();

            if (key == null)
            {
                return info;
            }

            string filePath = null;
            // An empty revision means the working copy. If the editor cannot access that document,
            // a temp working file is used and marked as temporary.
            if (string.IsNullOrEmpty(key.Revision))
            {
                filePath = PathHelper.GetAbsolutePath(key.WorkingDirectory, key.RelativePath);

                string localFilePath;
                if (!GlobalServiceProvider.GetService<IDocumentObserver>().IsDocumentAccessible(filePath) && VCDownloadService.Instance.GetTempWorkingFile(operationInfo.Repository, operationInfo.Review, key.RelativePath, out localFilePath))
                {
                    filePath = localFilePath;
                    info.IsTemporaryFile = true;
                }

                info.Title = string.Format("{0} - last version", PathHelper.GetLastPart(key.RelativePath));

                // A missing working file leaves FilePath null, but the info is still returned so
                // the other side can be shown.
                if (!File.Exists(filePath))
                {
                    filePath = null;
                }
            }
            else
            {
                // With a revision, earlier temp files are scanned and matched by the revision id
                // of their FileItemPath, ignoring case. If several match, the last one wins.
                var fileNames = VCDownloadService.Instance.GetAssociatedTempFiles(operationInfo.BaseFileKey, operationInfo.FileKey, (operationInfo.ComparisonUsage == ComparisonUsage.Always));
                if (fileNames != null)
                {
                    foreach (var fileName in fileNames)
                    {
                        if (File.Exists(fileName))
                        {
                            FileItemPath path = FileItemPathService.Instance.GetFileItemPath(operationInfo.Review.ProjectId, fileName, false);
                            if (path != null)
                            {
                                var revisionId = path.RevisionId.ToLowerInvariant();
                                if (key.Revision.ToLowerInvariant() == revisionId)
                                {
                                    filePath = fileName;
                                }
                            }
                        }
                    }
                }

                // try to download from source control if still not found
                if (string.IsNullOrEmpty(filePath) && !VCDownloadService.Instance.GetTempFile(operationInfo.VCConnection, operationInfo.Repository, operationInfo.Review, key, out filePath))
                {
                    // A failed download returns null, which makes ShowTempDownloadedFiles stop
                    // without a message.
                    return null;
                }

                if (File.Exists(filePath))
                {
                    info.IsTemporaryFile = true;
                    info.Title = string.Format("{0} - revision {1}: '{2}'", PathHelper.GetLastPart(key.RelativePath), RevisionDisplayHelper.GetRevisionFileTitlePrefix(key.Revision), GetShortRevisionStr(operationInfo.VCConnection, key.Revision));
                }
                else
                {
                    // FilePath is still unset here, so GetValidFilePath treats this side as
                    // missing.
                    return info;
                }
            }

            // The comment's line is resolved only for the side being navigated to. For example,
            // with NavigateToBaseFile false, only the working-side call, where isBase is false,
            // gets the line.
            if (isBase == operationInfo.NavigateToBaseFile && operationInfo.Comment != null && filePath != null)
            {
                info.LineIndex = PositionResolver.Instance.GetLineNumber(filePath, key.Revision, operationInfo.Comment.Id);
            }

            if (operationInfo.CreateNewComment)
            {
                info.LineIndex = 0;
                info.NoActivate = true;
            }

            info.FilePath = filePath;

            return info;
        }

        /// <summary>
        /// Returns a path only if it is set and the file exists on disk right now, otherwise null.
        /// </summary>
        private string GetValidFilePath(RepositoryFileInfo info)
        {
            if (info != null && !string.IsNullOrEmpty(info.FilePath) && File.Exists(info.FilePath))
            {
                return info.FilePath;
            }

            return null;
        }

        private bool ShowTempDownloadedFiles(OperationInfo operationInfo)
        {
            string fileName = null;
            string baseFileName = null;

            RepositoryFileInfo baseFileInfo = null;
            RepositoryFileInfo fileInfo = null;

            // Both sides are resolved under the wait cursor. A null from either side means a
            // download failed, and the method returns false without showing the not-found message.
            if (!DialogHelper.PerformWithWaitCursor(
                () =>
                    {
                        baseFileInfo = GetRepositoryFileInfoFromCache(operationInfo, true);
                        if (baseFileInfo == null)
                        {
                            return false;
                        }

                        fileInfo = GetRepositoryFileInfoFromCache(operationInfo, false);
                        if (fileInfo == null)
                        {
                            return false;
                        }

                        return true;
                    }))
            {
                return false;
            }

            fileName = GetValidFilePath(fileInfo);
            baseFileName = GetValidFilePath(baseFileInfo);

            // Only when both sides are missing is the not-found message shown. A single available
            // side is still displayed.
            if (fileName == null && baseFileName == null)
            {
                this.ShowNotFoundMessage(operationInfo);
                return false;
            }

            // Can switch ComparisonUsage to Never for binary content, which sends control to the
            // single-file branch below.
            if (operationInfo.ComparisonUsage != ComparisonUsage.Always && !CheckIfFilesAreBinary(operationInfo, fileName, baseFileName))
            {
                return false;
            }

            if (operationInfo.ComparisonUsage != ComparisonUsage.Never)
            {
                // WithBothFiles with only the working file available falls through to single-file
                // display.
                if (operationInfo.ComparisonUsage == ComparisonUsage.Always || baseFileName != null)
                {
                    StringBuilder titleBuilder = new StringBuilder("Review Assistant");

                    // The title names the working file when its key exists, otherwise the base
                    // file.
                    if (operationInfo.FileKey != null)
                    {
                        titleBuilder.Append(" - ");
                        titleBuilder.Append(PathHelper.GetLastPart(operationInfo.FileKey.RelativePath));
                    }
                    else if (operationInfo.BaseFileKey != null)
                    {
                        titleBuilder.Append(" - ");
                        titleBuilder.Append(PathHelper.GetLastPart(operationInfo.BaseFileKey.RelativePath));
                    }

                    int vsVersion = GlobalServiceProvider.GetService<IResourceManager>().GetVsVersion();

                    // Comments can be highlighted inside the diff only with integrated CodeCompare
                    // or with CodeCompare shown in the IDE's own diff window (VS version above 10).
                    bool codeCompareIntegrated =
                        ((ReviewAssistantOptions.Instance.DiffToolOptions.ComparisonType == DiffToolOptions.ComparerType.CodeCompare && InstallInfoHelper.IsCodeCompareIntegrated()) ||
                         (ReviewAssistantOptions.Instance.DiffToolOptions.ComparisonType == DiffToolOptions.ComparerType.CodeCompare && vsVersion > 10));

                    ICommentHighlighter commentHighlighter = GlobalServiceProvider.GetService<ICommentHighlighter>();

                    // The existing comment is highlighted on the side being navigated to, just as
                    // GetRepositoryFileInfoFromCache resolves the line only for that side.
                    if (codeCompareIntegrated && operationInfo.Comment != null && commentHighlighter != null)
                    {
                        string highlightFileName = GetValidFilePath(operationInfo.NavigateToBaseFile ? baseFileInfo : fileInfo);

                        if (!string.IsNullOrEmpty(highlightFileName))
                        {
                            commentHighlighter.HighlightComment(highlightFileName, operationInfo.Comment.Id);
                        }
                    }

                    if (operationInfo.CreateNewComment && commentHighlighter != null)
                    {
                        // A new comment goes into the working-side file when it has a path,
                        // otherwise into the base file. The action runs through the highlighter
                        // rather than immediately.
                        string filePathToHighlight = GetValidFilePath(fileInfo.FilePath != null ? fileInfo : baseFileInfo);

                        if (!string.IsNullOrEmpty(filePathToHighlight))
                        {
                            commentHighlighter.PerformCustomAction(filePathToHighlight, () => CreateComment(filePathToHighlight));
                        }
                    }

                    IDiffExecutor diffExecutor = GlobalServiceProvider.GetService<IDiffExecutor>();

                    diffExecutor.ShowDiff(titleBuilder.ToString(), baseFileInfo, fileInfo);

                    // Temp files are recorded under the key pair, base first, so that
                    // ShowTempFiles can reactivate them on a later run instead of downloading
                    // again.
                    List<string> tempFiles = new List<string>(2);
                    if (baseFileInfo.IsTemporaryFile && !string.IsNullOrEmpty(baseFileInfo.FilePath))
                    {
                        tempFiles.Add(baseFileName);
                    }
                    if (fileInfo.IsTemporaryFile && !string.IsNullOrEmpty(fileInfo.FilePath))
                    {
                        tempFiles.Add(fileName);
                    }

                    if (tempFiles.Count > 0)
                    {
                        VCDownloadService.Instance.AssociateTempFiles(operationInfo.BaseFileKey, operationInfo.FileKey, true, tempFiles.ToArray());
                    }

                    return true;
                }
            }

            if (fileName == null)
            {
                // In single-file mode a missing working file falls back to the base file.
                fileName = baseFileName;
            }

            // A binary file is opened unless a new comment is being created and no VS editor for
            // binary files exists. In that case only CreateComment receives the path.
            if (!(operationInfo.CreateNewComment && BinaryHelper.IsFileBinary(fileName)) || GlobalServiceProvider.GetService<IDocumentObserver>().HasVsEditorForBinaryFile(fileName))
            {
                GlobalServiceProvider.GetService<IDocumentObserver>().ShowFile(fileName);
            }

            VCDownloadService.Instance.AssociateTempFiles(operationInfo.BaseFileKey, operationInfo.FileKey, false, fileName);

            if (operationInfo.Comment != null)
            {
                // Navigation to the comment is deferred to ContextIdle so the newly opened
                // document can finish loading first.
                SafeInvoker.BeginInvoke(
                    new Action(
                        () => EventAggregator.Instance.ToEditor(operationInfo.Comment.Id, fileName)),
                    System.Windows.Threading.DispatcherPriority.ContextIdle);
            }

            if (operationInfo.CreateNewComment)
            {
                this.CreateComment(fileName);
            }

            return true;
        }

        /// <summary>
        /// Returns false when the user cancels or when CodeCompare is not installed, after offering
        /// installation. StandaloneDiff forces a diff, while WorkingCopy replaces both keys with a
        /// single working-copy key.
        /// </summary>
        private bool PrepareCodeCompare(OperationInfo operationInfo)
        {
            if (InstallInfoHelper.IsCodeCompareInstalled())
            {
                bool createFileKeyToTheWorkingCopy = false;
                switch (CodeCompareUtils.AskLaunchStandaloneVersion())
                {
                    case OpenRevisionsChoice.Cancel:
                        {
                            return false;
                        }
                    case OpenRevisionsChoice.StandaloneDiff:
                        {
                            operationInfo.ComparisonUsage = ComparisonUsage.Always;
                            break;
                        }
                    case OpenRevisionsChoice.WorkingCopy:
                        {
                            createFileKeyToTheWorkingCopy = true;
                            break;
                        }
                    default:
                        {
                            // Any other answer opens the working copy unless comparison was
                            // already forced. For example, WithBothFiles becomes a working-copy
                            // view, while Always keeps both keys.
                            createFileKeyToTheWorkingCopy = operationInfo.ComparisonUsage != ComparisonUsage.Always;
                            break;
                        }
                }

                if (createFileKeyToTheWorkingCopy)
                {
                    // The new key has an empty revision, so GetRepositoryFileInfoFromCache reads
                    // the working directory. Clearing BaseFileKey keeps the later code from
                    // showing a diff.
                    operationInfo.FileKey = CreateFileKeyToTheWorkingCopy(operationInfo);
                    operationInfo.BaseFileKey = null;
                    operationInfo.ComparisonUsage = ComparisonUsage.WithBothFiles;
                    operationInfo.NavigateToBaseFile = false;
                }

                return true;
            }
            else
            {
                CodeCompareUtils.AskInstallation();
                return false;
            }
        }

        private bool CheckIfFilesAreBinary(OperationInfo operationInfo, string fileName, string baseFileName)
        {
            // A side counts only if its file exists and is binary, so a null or missing path never
            // triggers this.
            bool containsBinaryFiles = (!string.IsNullOrEmpty(fileName) && File.Exists(fileName) && BinaryHelper.IsFileBinary(fileName)) || (!string.IsNullOrEmpty(baseFileName) && File.Exists(baseFileName) && BinaryHelper.IsFileBinary(baseFileName));
            if (containsBinaryFiles)
            {
                // A binary base with no working file cannot be shown on its own. For example,
                // fileName null with a binary base gives the not-found message and false.
                if (string.IsNullOrEmpty(fileName))
                {
                    this.ShowNotFoundMessage(operationInfo);
                    return false;
                }

                // Binary content is never diffed: Never sends ShowTempDownloadedFiles to
                // single-file display.
                operationInfo.ComparisonUsage = ComparisonUsage.Never;
            }

            return true;
        }

        private RepositoryFileKey CreateFileKeyToTheWorkingCopy(OperationInfo operationInfo)
        {
            // The base key's relative path is preferred, so a renamed file opens under its base
            // path.
            RepositoryFileKey key = operationInfo.BaseFileKey ?? operationInfo.FileKey;

            if (key != null)
            {
                return new RepositoryFileKey(operationInfo.Repository.WorkingDirectory, key.RelativePath, string.Empty);
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Uses OldRelativePath, so the key points at the file's path before any rename.
        /// </summary>
        protected RepositoryFileKey GetOldFileKey(OperationInfo operationInfo, string revision)
        {
            return new RepositoryFileKey(operationInfo.Repository.WorkingDirectory, operationInfo.OldRelativePath, revision);
        }

        protected RepositoryFileKey GetFileKey(OperationInfo operationInfo, string revision)
        {
            return new RepositoryFileKey(operationInfo.Repository.WorkingDirectory, operationInfo.RelativePath, revision);
        }

        protected RepositoryFileKey GetFileKey(OperationInfo operationInfo, string revision, bool showCommentsFromAllRevisions)
        {
            // Same key as the two-argument overload, plus the flag passed to the key's
            // four-argument constructor.
            return new RepositoryFileKey(operationInfo.Repository.WorkingDirectory, operationInfo.RelativePath, revision, showCommentsFromAllRevisions);
        }

        protected void ShowNotFoundMessage(OperationInfo operationInfo)
        {
            string message;
            // When either side is the working copy, only the subclass message is shown. Otherwise
            // the revision error is composed, and repositories that support pulling get an extra
            // update hint.
            if (IsFileWithoutRevision(operationInfo.BaseFileKey) || IsFileWithoutRevision(operationInfo.FileKey))
            {
                message = this.GetNotFoundMessage();
            }
            else if (operationInfo.Repository.Info.Type.SupportsPulling())
            {
                message = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}\n{1}\n{2}.\n\nProbably, {3}.",
                    Strings.GetFileRevisionsError,
                    Strings.UpdateRepositoryError,
                    this.GetNotFoundMessage(),
                    Strings.ReviewCreatedBeforeFileCommitted);
            }
            else
            {
                message = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}.\n\nProbably, {2}.", Strings.GetFileRevisionsError, this.GetNotFoundMessage(), Strings.ReviewCreatedBeforeFileCommitted);
            }

            MessageWindow.Show(message, MessageIconType.Error);
        }

        private static bool IsFileWithoutRevision(RepositoryFileKey fileKey)
        {
            return fileKey != null && string.IsNullOrEmpty(fileKey.Revision);
        }

        private static string GetShortRevisionStr(VCConnection vcConnection, string revisionId)
        {
            // Without a connection the raw revision id is shown.
            if (vcConnection == null)
            {
                return revisionId;
            }

            VCOperationResult<string> displayRevisionIdResult = vcConnection.GetDisplayRevisionId(revisionId);

            // Any result type other than Success falls back to the raw revision id.
            return (displayRevisionIdResult.ResultType == VCOperationResultType.Success) ? RevisionDisplayHelper.GetRevisionStr(displayRevisionIdResult.Value) : revisionId;
        }

        private void MarkFilesAsRead(object[] args)
        {
            // Only a single argument that is a list of FileItemViewModel is marked as read. Any
            // other argument shape is left alone.
            if (args.Length == 1 && args[0] is List<FileItemViewModel>)
            {
                List<FileItemViewModel> filesAndFolders = args[0] as List<FileItemViewModel>;
                foreach (FileItemViewModel file in filesAndFolders)
                {
                    file.IsRead = true;
                }
            }
        }
        #endregion
    }
}
