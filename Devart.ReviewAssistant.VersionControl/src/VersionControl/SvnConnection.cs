using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl {
  /// <summary>
  /// Wraps the Subversion command-line client. Every query runs a separate svn process in
  /// WorkingDirectory, a working copy, and parses its XML output. The client keeps the credentials
  /// itself and is never asked for them.
  /// </summary>
  public class SvnConnection : VCConnection {
    public SvnConnection(RepositoryInfo repositoryInfo, string workingDirectory)
      : base(repositoryInfo, workingDirectory) { }

    private string workingCopyUrl;

    protected override string CommandLineClientExe
    {
      get { return "svn.exe"; }
    }

    protected override bool SupportsAuthentication
    {
      get { return false; }
    }

    /// <summary>
    /// The revision in which the file last changed, as the working copy knows it.
    /// </summary>
    protected override string GetCurrentRevisionInternal(VCLogOnInfo logOnInfo, string filePath)
    {
      return RunSvnCommand("info --show-item last-changed-revision {0}", CommandLineHelper.GetQuotedPath(filePath)).ReadToEnd().Trim();
    }

    /// <summary>
    /// The file is read from the repository, so it need not exist in the working copy.
    /// </summary>
    protected override void DownloadFileToInternal(VCLogOnInfo logOnInfo, string relativeFilePath, string revisionId, string targetFilePath)
    {
      var executorParameters = CreateParameters("cat " + CommandLineHelper.GetQuotedURL(GetWorkingCopyUrl(), relativeFilePath + "@" + revisionId));
      byte[] file = ProcessExecutor.BinaryExecute(executorParameters);
      CheckResult(executorParameters);
      File.WriteAllBytes(targetFilePath, file);
    }

    protected override VCRevisionChange[] GetChangesInternal(VCLogOnInfo logOnInfo, string[] revisionIds)
    {
      if(revisionIds == null || revisionIds.Length == 0)
        throw new ArgumentException(ReviewAssistantStrings.UndefinedRevisionList, "revisionIds");
      GetCachedChanges(revisionIds, out var revisionToChanges, out var nonCachedRevisions);
      if(nonCachedRevisions.Length > 0)
        ParseLog(RunSvnCommand("log --xml --verbose -c {0} .", string.Join(",", nonCachedRevisions)), revisionToChanges);
      return MergeRevisionChanges(revisionToChanges, revisionIds);
    }

    /// <summary>
    /// Revisions are numbered through the whole repository, so the parent is the number before.
    /// </summary>
    protected override string GetParentRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId)
    {
      return RevisionHelper.GetParentRevisionId(revisionId);
    }

    /// <summary>
    /// Lists the revisions newest first, from the descendant (or the dates) down to the parent, which
    /// is left out like the other connections leave it out.
    /// </summary>
    protected override VCRevision[] GetRevisionsInternal(VCLogOnInfo logOnInfo, VCRevisionsFilter filter)
    {
      string newest = !string.IsNullOrEmpty(filter.DescendantRevisionId) ? filter.DescendantRevisionId
        : filter.EndDate != null ? FormatDate(filter.EndDate.Value) : "HEAD";
      string oldest = !string.IsNullOrEmpty(filter.ParentRevisionId) ? filter.ParentRevisionId
        : filter.StartDate != null ? FormatDate(filter.StartDate.Value) : "1";
      string limit = filter.MaxCount > 0 && filter.MaxCount != int.MaxValue
        ? " -l " + filter.MaxCount.ToString(CultureInfo.InvariantCulture) : string.Empty;
      string target = string.IsNullOrEmpty(filter.RelativePath) ? "." : CommandLineHelper.GetQuotedPath(filter.RelativePath);

      var revisions = ParseLog(RunSvnCommand("log --xml -r {0}:{1}{2} {3}", newest, oldest, limit, target), null);
      return revisions.Where(revision => revision.Id != filter.ParentRevisionId
        && (string.IsNullOrEmpty(filter.Author) || string.Equals(revision.Author, filter.Author, StringComparison.OrdinalIgnoreCase))).ToArray();
    }

    /// <summary>
    /// The files of the working copy, each at the revision it has there, so that a file committed after
    /// the checkout is listed with no update between. Folders are left out.
    /// </summary>
    protected override string[] GetAllFilesInternal(VCLogOnInfo logOnInfo)
    {
      var info = XDocument.Load(RunSvnCommand("info --recursive --xml"));
      return info.Root.Elements("entry").Where(entry => (string)entry.Attribute("kind") == "file")
        .Select(entry => (string)entry.Attribute("path")).ToArray();
    }

    private static string FormatDate(DateTime date)
    {
      return "{" + date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) + "}";
    }

    /// <summary>
    /// The URL of the working copy relative to the repository root, for example "^/trunk".
    /// </summary>
    private string GetWorkingCopyUrl()
    {
      if(workingCopyUrl == null)
        workingCopyUrl = RunSvnCommand("info --show-item relative-url").ReadToEnd().Trim();
      return workingCopyUrl;
    }

    /// <summary>
    /// Reads the log entries and, when revisionToChanges is given, the changed files of each entry.
    /// Paths outside the working copy and folders are left out of the changes.
    /// </summary>
    private VCRevision[] ParseLog(StringReader textReader, RevisionToChangesDictionary revisionToChanges)
    {
      XDocument log;
      try {
        log = XDocument.Load(textReader);
      } catch(XmlException e) {
        throw CreateExceptionWithOutput(GetInvalidDataErrorMessage(), textReader, e);
      }
      string root = revisionToChanges == null ? null : GetWorkingCopyUrl().Substring(1).TrimEnd('/') + "/";
      var revisions = new List<VCRevision>();
      foreach(var entry in log.Root.Elements("logentry")) {
        string id = (string)entry.Attribute("revision");
        var date = (string)entry.Element("date");
        revisions.Add(new VCRevision(id, id, (string)entry.Element("author") ?? string.Empty,
          date == null ? DateTime.MinValue : CommandLineHelper.ParseDateTime(date), (string)entry.Element("msg") ?? string.Empty));
        if(revisionToChanges == null) continue;
        var changes = new List<VCRevisionChange>();
        foreach(var path in entry.Descendants("path")) {
          string action = (string)path.Attribute("action");
          if((string)path.Attribute("kind") == "dir" || !path.Value.StartsWith(root, StringComparison.Ordinal)) continue;
          var operation = action == "A" ? FileItemOperation.Added : action == "D" ? FileItemOperation.Removed : FileItemOperation.Modified;
          changes.Add(new VCRevisionChange(path.Value.Substring(root.Length).Replace('/', Path.DirectorySeparatorChar), operation));
        }
        revisionToChanges.Add(id, changes);
      }
      return revisions.ToArray();
    }

    private ProcessExecutorParameters CreateParameters(string command)
    {
      // --non-interactive: the client fails instead of waiting for input that nobody gives.
      string commandStr = "--non-interactive " + command;
      CheckWorkingDirectory(commandStr);
      return new ProcessExecutorParameters {
        Path = CommandLineClientFullPath,
        CommandStr = commandStr,
        WorkingDirectory = WorkingDirectory,
        ExitByEscape = true,
        OutputEncoding = Encoding.UTF8,
        FileNotFoundErrorMessage = ClientNotFoundErrorMessage
      };
    }

    private StringReader RunSvnCommand(string argsFormat, params object[] args)
    {
      var executorParameters = CreateParameters(string.Format(CultureInfo.InvariantCulture, argsFormat, args));
      var textReader = ProcessExecutor.Execute(executorParameters);
      CheckResult(executorParameters);
      return textReader;
    }

    /// <summary>
    /// A command the user stopped by Escape cancels the operation.
    /// </summary>
    private void CheckResult(ProcessExecutorParameters executorParameters)
    {
      if(executorParameters.Result == ProcessExecutorResult.Cancelled)
        throw VCException.CreateOperationCanceledException();
      CheckCommandError(executorParameters.CommandStr, executorParameters.ErrorData, executorParameters.Result);
    }
  }
}
