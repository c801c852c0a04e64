using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.WorkItems;

namespace Devart.ReviewAssistant.VersionControl {
  /// <summary>
  /// Base for one repository connection. Every public query runs through ExecuteWithParameters,
  /// which checks the client, asks for credentials and retries, so subclasses only implement the
  /// *Internal members.
  /// </summary>
  public abstract class VCConnection : IFileProvider, IDisposable {

    protected const string NonemptyRevisionRangeRequired = "Revision range must not be empty.";

    private string commandLineClientFullPath;
    private bool isBeingTested;
    private string workingDirectory;

    /// <exception cref="System.ArgumentNullException">Argument repositoryInfo is null.</exception>
    protected VCConnection(RepositoryInfo repositoryInfo, string workingDirectory) {
      // A null working directory is accepted. CheckWorkingDirectory and the client-check key both
      // treat it as empty.
      if (repositoryInfo == null) throw new ArgumentNullException("repositoryInfo");
      SetRepositoryInfo(repositoryInfo);
      SetWorkingDirectory(workingDirectory);
    }

    ~VCConnection() {
      Dispose(false);
    }

    public event EventHandler<VCConnectionEventArgs> Connected;

    public event EventHandler<VCConnectionEventArgs> CredentialsRequired;

    public event EventHandler<VCExceptionEventArgs> Error;

    public event EventHandler<VCConnectionEventArgs> LogOnInfoCreated;

    public virtual string CommandLineClientFullPath {
      // With no valid path set, only the bare executable name is returned.
      get { return String.IsNullOrEmpty(commandLineClientFullPath) ? CommandLineClientExe : commandLineClientFullPath; }
      set {
        if (commandLineClientFullPath != value) {
          if (String.IsNullOrWhiteSpace(value)) {
            commandLineClientFullPath = String.Empty;
            return;
          }

          string parentPath;
          // The value may be either the executable itself or its folder. For example, a folder
          // value "C:\Tools" becomes Path.Combine("C:\Tools", CommandLineClientExe).
          if (Path.GetFileName(value).Equals(CommandLineClientExe, StringComparison.OrdinalIgnoreCase)) {
            parentPath = value;
          } else {
            parentPath = Path.Combine(value, CommandLineClientExe);
          }

          // A path that does not exist is stored as empty rather than kept, so the getter falls
          // back to the bare executable name.
          if (File.Exists(parentPath)) {
            commandLineClientFullPath = parentPath;
          } else {
            commandLineClientFullPath = String.Empty;
          }
        }
      }
    }

    public RepositoryInfo RepositoryInfo { get; private set;}

    /// <param name="repositoryInfo">The value of the <see cref="RepositoryInfo"/> property.</param>
    private void SetRepositoryInfo(RepositoryInfo repositoryInfo) {
      RepositoryInfo = repositoryInfo;
    }

    public virtual bool SupportsRelatedWorkItems { get { return false; } }

    public virtual bool UseShelvesets {
      get { return false; }
      // Only false is accepted; setting true always throws.
      set { if (value) throw new NotImplementedException(); }
    }

    protected internal virtual string WorkingDirectory {
      get { return workingDirectory; }
    }

    /// <param name="workingDirectory">The value of the <see cref="WorkingDirectory"/> property.</param>
    private void SetWorkingDirectory(string workingDirectory) {
      this.workingDirectory = workingDirectory;
    }

    protected string ClientNotFoundErrorMessage {
      get {
        return String.IsNullOrEmpty(CommandLineClientExe) ? null :
          String.Format(CultureInfo.CurrentCulture, ReviewAssistant.ErrorMessages.Global.f5208ce9b1, CommandLineClientExe);
      }
    }

    protected abstract string CommandLineClientExe { get; }

    protected virtual bool CheckClientForEachRepository {
      get { return false; }
    }

    protected abstract bool SupportsAuthentication { get; }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// <para>Downloads file <paramref name="relativeFilePath"/> that has revision <paramref name="revisionId"/> to file <paramref name="targetFilePath"/>.</para>
    /// </summary>
    /// <param name="relativeFilePath">File path that is relative to repository root path.</param>
    /// <param name="revisionId">Identifier of a file version.</param>
    /// <param name="targetFilePath">A file where the stored version of the file should be downloaded.</param>
    public VCOperationResultType DownloadFileTo(string relativeFilePath, string revisionId, string targetFilePath) {
      // An empty revision id means nothing is downloaded, and it still counts as success.
      if (string.IsNullOrEmpty(revisionId)) {
        return VCOperationResultType.Success;
      }

      bool checkConnection = false;
      VCOperationResultType result = this.ExecuteWithParameters(
        delegate(VCLogOnInfo logOnInfo) {
          try {
            DownloadFileToInternal(logOnInfo, relativeFilePath, revisionId, targetFilePath);
          } catch (VCException exception) {
            // Canceled and must-show errors go on to ExecuteWithParameters. Other download errors
            // are swallowed once the connection check below does not throw.
            if (exception.MustBeShown || exception.OperationResultType == VCOperationResultType.Canceled) {
              throw;
            }
            if (SupportsAuthentication) {
              // If this throws a VCException, ExecuteWithParameters handles it, which may retry
              // with new credentials.
              CheckConnectionInternal(logOnInfo);
            }
            checkConnection = true;
          }
        });

      // A swallowed download error turns the result into Success, so Success does not prove the
      // target file was written.
      if (result != VCOperationResultType.Canceled && checkConnection) {
        result = VCOperationResultType.Success;
      }

      return result;
    }

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    /// <param name="revisionIds">Identifiers of grouped revisions.</param>
    public VCOperationResult<VCRevisionChange[]> GetChanges(params string[] revisionIds) {
      return this.ExecuteWithParameters(logOnInfo => GetChangesInternal(logOnInfo, revisionIds));
    }

    public VCOperationResult<string> GetDisplayRevisionId(string revisionId) {
      if (string.IsNullOrEmpty(revisionId)) {
        return new VCOperationResult<string>(VCOperationResultType.Success, string.Empty);
      }

      return this.ExecuteWithParameters(logOnInfo => GetDisplayRevisionIdInternal(logOnInfo, revisionId));
    }

    /// <summary>
    /// <para>Result is successful if result type is OK. Otherwise it is last error.</para>
    /// <para>If result value is null an empty string is returned.</para>
    /// </summary>
    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    public VCOperationResult<string> GetParentRevisionId(string revisionId) {
      var result =
        this.ExecuteWithParameters(logOnInfo => GetParentRevisionIdInternal(logOnInfo, revisionId));
      // A null value becomes an empty string, and the result type is kept either way.
      if (result.Value == null) {
        result = new VCOperationResult<string>(result.ResultType, string.Empty);
      }

      return result;
    }

    public VCOperationResult<WorkItem[]> GetRelatedWorkItems(string[] revisionIds) {
      return this.ExecuteWithParameters(logOnInfo => GetRelatedWorkItemsInternal(logOnInfo, revisionIds));
    }

    public VCOperationResult<string> GetRevisionId(string displayRevisionId) {
      // Empty input returns without checking the client or asking for credentials.
      if (string.IsNullOrEmpty(displayRevisionId)) {
        return new VCOperationResult<string>(VCOperationResultType.Success, string.Empty);
      }

      return this.ExecuteWithParameters(logOnInfo => GetRevisionIdInternal(logOnInfo, displayRevisionId));
    }

    public VCOperationResult<VCRevision[]> GetRevisions(VCRevisionsFilter filter) {
      return this.ExecuteWithParameters(logOnInfo => GetRevisionsInternal(logOnInfo, filter));
    }

    /// <summary>
    /// Check whether client is existing. Not requires a work directory.
    /// </summary>
    /// <returns>True if the version control client is existing.</returns>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We rethrow all exceptions to our exception helper class.")]
    public bool CheckClientExisting() {
      try {
        CheckVersionControlClient();
        return true;
      } catch {
        return false;
      }
    }

    /// <param name="prompt">If True, a dialog may appear for requesting user credentials.</param>
    public virtual void Authenticate(bool prompt) {
    }

    public bool TestConnection() {
      // While set, every login try prompts for credentials. The finally clears it even when the
      // check throws.
      isBeingTested = true;
      try {
        return this.ExecuteWithParameters(logOnInfo => CheckConnectionInternal(logOnInfo)) == VCOperationResultType.Success;
      } finally {
        isBeingTested = false;
      }
    }

    /// <summary>
    /// <para>Result is successful if result type is OK. Otherwise it is last error.</para>
    /// </summary>
    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    public VCOperationResult<string> GetCurrentRevision(string filePath) {
      filePath = PathHelper.GetActualPathName(filePath);

      return this.ExecuteWithParameters(logOnInfo => GetCurrentRevisionInternal(logOnInfo, filePath));
    }

    public VCOperationResult<VCRevision[]> GetChanges(VCRevisionsFilter filter) {
      return this.ExecuteWithParameters(logOnInfo => GetRevisionsInternal(logOnInfo, filter));
    }

    public string[] GetAllFiles() {
      var result = this.ExecuteWithParameters<string[]>(InvokeGetAllFiles);
      if (result.ResultType == VCOperationResultType.Success) {
        // Null means the operation failed. A null value becomes an empty array. '/' is turned into
        // the platform separator, for example "src/a.cs" becomes "src\a.cs" on Windows.
        return result.Value == null ? new string[0] : Array.ConvertAll(result.Value, FormatFileName);
      }
      return null;
    }

    public VCOperationResult<string[]> GetAllBranches() {
      return ExecuteWithParameters<string[]>(InvokeGetAllBranches);
    }

    protected string GetInvalidDataErrorMessage() {
      return Localization.Strings.VCOperationErrorCouldNotCreateVCOperation;
    }

    protected static VCException CreateExceptionWithOutput(string text, StringReader outputReader, Exception exception) {
      StringReaderEx outputReaderEx = outputReader as StringReaderEx;
      // Only a StringReaderEx adds its output to the message. A plain StringReader gives the text
      // alone.
      string errorMessage = outputReaderEx == null ? text : string.Format(CultureInfo.CurrentCulture, "{0}{1}", text, outputReaderEx.GetString());
      return new VCException(errorMessage, exception);
    }

    [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison", Justification = "This item should not be compared with OrdinalCulture. It must consider some culture.")]
    protected static string GetOriginalCommandLineError(Exception exception) {
      const string mark = ".Client.exe\':";
      const int gap = 1; // space after '
      if (exception != null
        && !string.IsNullOrEmpty(exception.Message)) {
        var index = exception.Message.IndexOf(mark, StringComparison.InvariantCulture);
        if (index >= 0) {
          return exception.Message.Substring(index + 9 + gap).Trim();
        }
      }
      return null;
    }

    /// <summary>
    /// When user used it (performs a command), then an error should be notified by OnError method.
    /// </summary>
    /// <exception cref="VCException">Test of connection is failed.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected virtual void CheckConnectionInternal(VCLogOnInfo logOnInfo) {
    }

    protected virtual void CheckVersionControlClient() {
    }

    protected virtual void Dispose(bool disposing) {
    }

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected virtual string GetDisplayRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId) {
      return revisionId;
    }

    /// <param name="logOnInfo">Specifies the credentials for the repository logon.</param>
    /// <param name="filePath">Path to a file.</param>
    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected abstract string GetCurrentRevisionInternal(VCLogOnInfo logOnInfo, string filePath);

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    /// <param name="relativeFilePath">The value of the <see cref="IRepositoryPaths.RelativeFilePath"/> property.</param>
    /// <param name="revisionId">The value of the <see cref="VCRevision.RevisionId"/> property.</param>
    protected abstract void DownloadFileToInternal(VCLogOnInfo logOnInfo, string relativeFilePath, string revisionId, string targetFilePath);

    /// <summary>
    /// Important!!! The result should not contains definitions for folders. Just files.
    /// </summary>
    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    /// <param name="revisionIds">Identifiers of grouped revisions.</param>
    protected abstract VCRevisionChange[] GetChangesInternal(VCLogOnInfo logOnInfo, string[] revisionIds);

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    /// <param name="revisionId">Identifiers of grouped revisions.</param>
    protected abstract string GetParentRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId);

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected virtual WorkItem[] GetRelatedWorkItemsInternal(VCLogOnInfo logOnInfo, string[] revisionIds) {
      throw new NotSupportedException();
    }

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected virtual string GetRevisionIdInternal(VCLogOnInfo logOnInfo, string displayRevisionId) {
      return displayRevisionId;
    }

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected abstract VCRevision[] GetRevisionsInternal(VCLogOnInfo logOnInfo, VCRevisionsFilter filter);

    /// <summary>
    /// Returns a list of all files.
    /// Path separator is '/'.
    /// </summary>
    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected abstract string[] GetAllFilesInternal(VCLogOnInfo logOnInfo);

    /// <exception cref="VCException">Some error occured during the operation.</exception>
    /// <exception cref="NotSupportedException">The method is not supported.</exception>
    protected virtual string[] GetAllBranchesInternal(VCLogOnInfo logOnInfo) {
      throw new NotSupportedException();
    }

    protected void OnConnected(VCConnectionEventArgs e) {
      if (Connected != null) Connected(this, e);
    }

    protected void OnCredentialsRequired(VCConnectionEventArgs e) {
      if (CredentialsRequired != null) CredentialsRequired(this, e);
    }

    protected void OnError(VCException exception) {
      if (Error != null) Error(this, new VCExceptionEventArgs(exception));
    }

    protected void OnLogOnInfoCreated(VCConnectionEventArgs e) {
      if (LogOnInfoCreated != null) LogOnInfoCreated(this, e);
    }

    /// <param name="command">Command for error information.</param>
    /// <exception cref="VCException">Working directory does not exist.</exception>
    protected void CheckWorkingDirectory(string command) {
      // An empty working directory is never checked.
      if (!string.IsNullOrEmpty(WorkingDirectory) && !Directory.Exists(WorkingDirectory)) {
        var sb = new StringBuilder();
        if (!string.IsNullOrEmpty(command)) {
          sb.Append(ErrorMessages.Global.ced8afdfa5);
          sb.AppendLine(command);
        }
        sb.Append(ErrorMessages.Global.f353f5f63e);
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, ErrorMessages.Global.fd7dc34f56, WorkingDirectory));
        sb.AppendLine(ErrorMessages.Global.f3ce745ba1);
        throw new VCException(sb.ToString());
      }
    }

    /// <summary>
    /// Reports an error of command execution if the error is not an empty string.
    /// </summary>
    /// <param name="command">Command for error information.</param>
    /// <param name="error">Text of diagnosed error.</param>
    /// <exception cref="VCException">Error has occurred.</exception>
    protected void CheckCommandError(string command, string error, ProcessExecutorResult executorResult) {
      // A null or empty error is not treated as a failure.
      if (string.IsNullOrEmpty(error)) {
        return;
      }
      var sb = new StringBuilder();
      if (!string.IsNullOrEmpty(command)) {
        sb.Append(ErrorMessages.Global.ced8afdfa5);
        if (!string.IsNullOrEmpty(CommandLineClientExe)) {
          sb.Append(CommandLineClientExe);
          sb.Append(' ');
        }
        sb.AppendLine(command);
      }
      if (!string.IsNullOrEmpty(WorkingDirectory)) {
        sb.Append(ErrorMessages.Global.b047367dc9);
        sb.AppendLine(WorkingDirectory);
      }
      sb.Append(ErrorMessages.Global.f353f5f63e);
      sb.AppendLine(error);
      // Only CommonError errors make ExecuteWithParameters retry with new credentials.
      throw new VCException(sb.ToString(), null, VCOperationResultType.CommonError, executorResult == ProcessExecutorResult.Error);
    }

    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "It is a required out parameter.")]
    protected void GetCachedChanges(string[] revisions, out VCConnection.RevisionToChangesDictionary revisionToChanges, out string[] remainRevisions) {
      revisionToChanges = new VCConnection.RevisionToChangesDictionary();
      var revisionsToRequest = new List<string>();
      foreach (var revision in revisions) {
        var changes = RevisionCache.GetCachedChanges(this, revision);
        if (changes != null) {
          revisionToChanges.Add(revision, changes);
        } else {
          revisionsToRequest.Add(revision);
        }
      }
      remainRevisions = revisionsToRequest.ToArray();
    }

    protected VCRevisionChange[] MergeRevisionChanges(RevisionToChangesDictionary revisionToChanges, string[] selectedRevisions) {
      // Revisions that were fetched but not selected are cached with false. Selected ones are
      // cached with true below.
      var revisionsToRemove = new HashSet<string>(revisionToChanges.Keys);
      foreach (var selectedRevision in selectedRevisions) {
        revisionsToRemove.Remove(selectedRevision);
      }
      foreach (var revision in revisionsToRemove) {
        RevisionCache.CacheChanges(this, revision, revisionToChanges[revision], false);
      }

      // merging changes
      var indexes = new Dictionary<string, int>();
      var result = new List<VCRevisionChange>();
      foreach (var selectedRevision in selectedRevisions) {
        IList<VCRevisionChange> revisionsToMerge;
        revisionToChanges.TryGetValue(selectedRevision, out revisionsToMerge);
        // A selected revision with no entry is cached as having no changes.
        if (revisionsToMerge == null) {
          revisionsToMerge = new List<VCRevisionChange>();
        }

        // Caching
        RevisionCache.CacheChanges(this, selectedRevision, revisionsToMerge, true);

        // One entry per path, at the position where the path first appears. Order follows
        // selectedRevisions, so earlier change types are combined with later ones. For example,
        // a.cs changed in r1 and r2 yields a single a.cs entry.
        foreach (var change in revisionsToMerge) {
          int index;
          if (indexes.TryGetValue(change.RelativeFilePath, out index)) {
            // merging
            var itemType = RevisionHelper.GetFileItemOperation(result[index].ChangeType, change.ChangeType);
            // When the combined type equals the later change's type, that change object is kept
            // whole. Otherwise a new change is built that carries only the path and the combined
            // type.
            if (itemType == change.ChangeType) {
              result[index] = change;
            } else {
              result[index] = new VCRevisionChange(change.RelativeFilePath, itemType);
            }
          } else {
            indexes.Add(change.RelativeFilePath, result.Count);
            result.Add(change);
          }
        }
      }
      return result.ToArray();
    }

    /// <summary>
    /// Shared by all connections. A key maps to true once the client check has passed, so later
    /// calls skip the check.
    /// </summary>
    private static ConcurrentDictionary<string, bool> checkedRepositories = new ConcurrentDictionary<string, bool>();

    /// <exception cref="VCException">Some error occur during the obtaining.</exception>
    private VCOperationResultType ExecuteWithParameters(Action<VCLogOnInfo> action) {
      // The action's value is discarded; only the result type is returned.
      var executionResult = this.ExecuteWithParameters<object>(delegate(VCLogOnInfo logOnInfo) {
          action(logOnInfo);
          return null;
        });

      return executionResult.ResultType;
    }

    private void CheckClientOrThrow(string repositoryKey) {
      try {
        CheckVersionControlClient();
        // The outcome is recorded even on failure, so the next call checks again.
        checkedRepositories[repositoryKey] = true;
      }
      catch {
        checkedRepositories[repositoryKey] = false;
        throw;
      }
    }

    private VCOperationResult<TResultValue> ExecuteWithParameters<TResultValue>(Func<VCLogOnInfo, TResultValue> action) {

      TResultValue result = default(TResultValue);

      // The key is the repository type's name, plus the working directory when each repository
      // needs its own check.
      string repositoryKey = RepositoryInfo.Type.ToString();
      if (CheckClientForEachRepository) {
        repositoryKey += WorkingDirectory ?? string.Empty;
      }
      bool checkClient;
      // A missing key leaves checkClient false, so the first call for a key always checks the
      // client.
      checkedRepositories.TryGetValue(repositoryKey, out checkClient);
      try {
        if (!checkClient) {
          CheckClientOrThrow(repositoryKey);
        }
        // Without authentication the action runs once with a null logon info and no retry. A
        // VCException lands in the catch below.
        if (!SupportsAuthentication) {
          result = action(null);
          return new VCOperationResult<TResultValue>(VCOperationResultType.Success, result);
        }
      }
      catch (VCException exception) {
        // Canceled is returned without raising Error.
        if (exception.OperationResultType != VCOperationResultType.Canceled) {
          // The client passed earlier, so it is checked again. If it now fails, that error is the
          // one reported.
          if (checkClient) {
            // probably the user had change this property - we check
            try {
              CheckClientOrThrow(repositoryKey);
            } catch (VCException innerException) {
              exception = innerException;
            }
          }
          OnError(exception);
        }
        return new VCOperationResult<TResultValue>(exception.OperationResultType, default(TResultValue));
      }

      var eventArgs = new VCConnectionEventArgs(this, new VCLogOnInfo(), String.Empty);
      OnLogOnInfoCreated(eventArgs);

      VCLogOnInfo logOnInfo = eventArgs.LogOnInfo;
      var show = false;
      // There is no upper bound. The loop ends only on success, cancel, a client re-check failure
      // or a non-CommonError exception. Each CommonError leads to another credentials request.
      for (int loginTry = 1; true; loginTry++) {
        // True only for TFS with Windows authentication or an empty user name.
        bool userNameExists = (logOnInfo.UseWindowsAuthentication || string.IsNullOrEmpty(logOnInfo.User))
          && RepositoryInfo.Type == RepositoryType.TFS;
        // Prompts always during TestConnection, and after any failed try. There is no prompt when
        // the last connect succeeded, or on the first try when userNameExists. Otherwise it
        // prompts only when the password may not be saved.
        if (isBeingTested) {
          show = true;
        } else if (!string.IsNullOrEmpty(eventArgs.PreviousLogOnError)) {
          // When the first try ran without a prompt, the prompt on the second try is shown without
          // that try's error text.
          if (loginTry == 2 && userNameExists && !show) {
            eventArgs.PreviousLogOnError = string.Empty;
          }
          show = true;
        } else if (logOnInfo.IsLastConnectSuccessful) {
          show = false;
        } else if (loginTry == 1 && userNameExists) {
          show = false;
        } else {
          show = !logOnInfo.AllowSavePassword;
        }
        logOnInfo.PromptUserForCredentials = show;
        OnCredentialsRequired(eventArgs);
        // Handlers set Cancel; the action is then never run.
        if (eventArgs.Cancel) {
          return new VCOperationResult<TResultValue>(VCOperationResultType.Canceled, default(TResultValue));
        }
        try {
          result = action(eventArgs.LogOnInfo);
          // The next call can then skip the prompt, unless an error or test forces one.
          eventArgs.LogOnInfo.IsLastConnectSuccessful = true;
          OnConnected(eventArgs);
          return new VCOperationResult<TResultValue>(VCOperationResultType.Success, result);
        } catch (VCException exception) {
          // The client is re-checked at most once per call.
          if (checkClient) {
            checkClient = false;
            // probably the user had change this property - we check
            try {
              CheckClientOrThrow(repositoryKey);
            } catch (VCException innerException) {
              OnError(innerException);
              return new VCOperationResult<TResultValue>(innerException.OperationResultType, default(TResultValue));
            }
          }
          // Only CommonError is retried. Other result types are returned without raising Error.
          if (exception.OperationResultType != VCOperationResultType.CommonError) {
            return new VCOperationResult<TResultValue>(exception.OperationResultType, default(TResultValue));
          }

          // A non-empty previous error forces a prompt on the next try.
          eventArgs.PreviousLogOnError = exception.Message;

          eventArgs.LogOnInfo.IsLastConnectSuccessful = false;
        }
      }
    }

    private string[] InvokeGetAllFiles(VCLogOnInfo logOnInfo) {
      return GetAllFilesInternal(logOnInfo);
    }

    /// <summary>
    /// Expects a non-null name; Array.ConvertAll passes each element.
    /// </summary>
    private static string FormatFileName(string fileName) {
      return fileName.Replace('/', Path.DirectorySeparatorChar);
    }

    private string[] InvokeGetAllBranches(VCLogOnInfo logOnInfo) {
      return GetAllBranchesInternal(logOnInfo);
    }

    protected class RevisionToChangesDictionary : Dictionary<string, IList<VCRevisionChange>> {
    }
  }
}
