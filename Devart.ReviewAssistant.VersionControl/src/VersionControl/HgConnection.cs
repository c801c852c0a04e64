/*
 * Runs the Mercurial command-line client in the repository's working directory and turns its text
 * and XML output into revisions, file changes, branches, file lists and file contents for the base
 * connection class. Every operation launches hg through the RunHgCommand overloads, which format
 * the arguments, check the working directory, start the process and, for most calls, check error
 * output. Failures mostly pass through MapException so that known messages become clearer
 * exceptions. Log output is read by ParseLogXmlText, which builds VCRevision objects, links
 * parents to children and can record per-revision file changes parsed by ParseChanges. The
 * client's major version is detected once per client path and cached; it decides which template or
 * style argument log commands get.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl {
  public class HgConnection : VCConnection {
    public HgConnection(RepositoryInfo repositoryInfo, string workingDirectory)
      : base(repositoryInfo, workingDirectory) { }

    /// <summary>
    /// Cached major version of the client; null means it has not been detected yet for the current
    /// client path.
    /// </summary>
    private int? mercurialVersion;
    /// <summary>
    /// Captures the text after "version " up to the next closing parenthesis, from which the major
    /// version is taken.
    /// </summary>
    private static readonly Regex hgVersionRegex = new Regex(@"version\s([^\)]+)");

    public override string CommandLineClientFullPath {
      get { return base.CommandLineClientFullPath; }
      set {
        // Assigning the same path again keeps the cached version, so the client is not queried
        // again.
        if(value == CommandLineClientFullPath) return;
        // A different executable may be a different Mercurial release, so the next
        // GetMercurialVersion call runs "hg version" again.
        mercurialVersion = null;
        base.CommandLineClientFullPath = value;
      }
    }

    protected override string CommandLineClientExe
    {
      get { return "hg.exe"; }
    }

    protected override bool SupportsAuthentication
    {
      get { return false; }
    }

    protected override bool CheckClientForEachRepository
    {
      get { return true; }
    }

    protected override void CheckVersionControlClient()
    {
      // "hg root" prints the root of the repository that contains the working directory.
      StringReader stringReader = RunHgCommand("root", string.Empty);
      var actualWorkingDirectory = stringReader.ReadLine();
      // Empty output is accepted. A root that differs from WorkingDirectory means the configured
      // directory is not itself the repository root, so the actual root is reported in the
      // message.
      if (!string.IsNullOrEmpty(actualWorkingDirectory) && !PathHelper.PathsAreEqual(WorkingDirectory, actualWorkingDirectory))
        throw new VCException(string.Format(CultureInfo.CurrentCulture, ResourceIndices.VCOutdatedRepositoryMessage, actualWorkingDirectory));
    }

    protected override void DownloadFileToInternal(VCLogOnInfo logOnInfo, string relativeFilePath, string revisionId, string targetFilePath)
    {
      // Without a revision nothing is written to targetFilePath.
      if(string.IsNullOrEmpty(revisionId)) return;
      string reviewAssistantResourcesPath = Path.Combine(InstallInfoHelper.ReviewAssistantInstallLocation, "ReviewAssistantResources");
      string mereExePath = Path.Combine(reviewAssistantResourcesPath, "mere.exe");
      var mercurialFilePath = Path.Combine(WorkingDirectory, relativeFilePath);

      // If locate prints nothing, the path is not tracked at that revision. The working copy file
      // is then copied as is, if it exists; otherwise no file is written. Locate matches patterns
      // against paths relative to the root, so it gets the relative path.
      bool mustUseMerge = false;
      string exceptionBeforeCheckSourceDirectory = string.Empty;
      try {
        string isFileExistsCommandStr = string.Format(CultureInfo.InvariantCulture, "--rev {0} -- {1}", 
          CommandLineHelper.GetQuotedParam(revisionId), CommandLineHelper.GetQuotedPath(relativeFilePath));
        mustUseMerge = RunHgCommand("locate", isFileExistsCommandStr).ReadToEnd().Trim().Length == 0;
      } catch(VCException e1) {
        // MapException returns the same instance when it recognizes nothing, so only a recognized
        // error stops the download here.
        var mappedException = MapException(e1);
        if(!ReferenceEquals(mappedException, e1)) throw mappedException;

        // A bare locate is run to capture the error text of the current setup. If it throws, that
        // text is stored and later compared with the error from cat.
        try {
          RunHgCommand("locate", string.Empty).ReadToEnd();
        }
        //This string must throw an exception, but in case when it doesn't throw exception we should remember our last error
        catch(VCException e2) {
          exceptionBeforeCheckSourceDirectory = GetOriginalCommandLineError(e2);
        }
      }

      if(mustUseMerge) {
        if(File.Exists(mercurialFilePath)) {
          // File.Copy throws if targetFilePath already exists, because it is called without the
          // overwrite flag.
          File.Copy(mercurialFilePath, targetFilePath);
          return;
        }
      } else {
        try {
          // The relative path is combined with WorkingDirectory for cat, while locate above was
          // given the relative path itself.
          RunHgCommand("cat", "--rev {0} --config ui.merge={1} --output \"{2}\" -- {3}", CommandLineHelper.GetQuotedParam(revisionId), CommandLineHelper.GetQuotedPath(mereExePath),
            targetFilePath, CommandLineHelper.GetQuotedPath(mercurialFilePath));
        }
        catch(VCException e) {
          // When cat fails with the same error text that the bare locate produced, the error is
          // rebuilt with its last constructor argument set to true.
          if(!e.MustBeShown && !string.IsNullOrEmpty(exceptionBeforeCheckSourceDirectory) && GetOriginalCommandLineError(e) == exceptionBeforeCheckSourceDirectory)
            throw new VCException(e.Message, e.InnerException, e.OperationResultType, true);
          throw MapException(e);
        }
      }
    }

    protected override VCRevisionChange[] GetChangesInternal(VCLogOnInfo logOnInfo, string[] revisionIds)
    {
      // At least one revision id is required; null and empty arrays both raise ArgumentException.
      if(revisionIds == null || revisionIds.Length == 0)
        throw new ArgumentException("quotedNonEmptyRevisions", "revisionIds");
      // Revisions whose changes are already cached are taken from the cache, and only the rest are
      // queried.
      GetCachedChanges(revisionIds, out var revisionToChangesDictionary, out var nonCachedRevisions);
      if(nonCachedRevisions.Length > 0)
        try {
          // The ids are joined with " --rev ", so ["a", "b"] becomes "--rev a --rev b" and one log
          // call covers all of them. Passing the dictionary makes ParseLogXmlText fill it from
          // each entry's extra element.
          var textReader = RunHgCommand("log", false, true, true, out var canceled, @"--style xml --verbose --rev {0} {1}",
            string.Join(" --rev ", nonCachedRevisions), GetTemplateStyleFilePath());
          // The RunHgCommand call checks for a user cancel before its result is parsed.
          if(canceled) throw VCException.CreateOperationCanceledException();
          ParseLogXmlText(textReader, null, revisionToChangesDictionary);
        } catch(VCException e) {
          throw MapException(e);
        }
      // Cached and newly parsed changes are combined in the order of the requested revisionIds.
      return MergeRevisionChanges(revisionToChangesDictionary, revisionIds);
    }

    protected override string GetDisplayRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId)
    {
      try {
        var textReader = RunHgCommand("log", "--rev {0} {1}", revisionId, GetTemplateStyleFilePath());
        var revisions = ParseLogXmlText(textReader, null, null);
        // Anything other than exactly one matching entry falls back to the id that was passed in.
        return revisions.Length != 1 ? revisionId : revisions[0].DisplayId;
      }
      catch(VCException e) {
        throw MapException(e);
      }
    }

    protected override string GetParentRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId)
    {
      try {
        //HG can return two or more parent revisions.
        //Prefer the one on the same branch as the revision itself, otherwise the latest one.
        var textReader = RunHgCommand("log", "--rev {0} {1}", revisionId, GetTemplateStyleFilePath());
        var parentRevisions = ParseLogXmlText(textReader, null, null);
        // If the revision itself does not resolve to exactly one entry, there is no parent to
        // report and the result is an empty string.
        if(parentRevisions.Length != 1) return string.Empty;

        textReader = RunHgCommand("log", "--rev parents({0}) {1}", revisionId, GetTemplateStyleFilePath());
        var revisions = ParseLogXmlText(textReader, null, null);

        // A root revision has no parents, so the result is empty.
        if(revisions.Length == 0) return string.Empty;

        if(revisions.Length == 1) return revisions[0].Id;

        // Only the first two parents are compared. Example: parents on "default" and "feature"
        // with the revision on "feature" returns the second parent.
        if(revisions[0].Branch != revisions[1].Branch)
        {
          if(revisions[0].Branch == parentRevisions[0].Branch) return revisions[0].Id;
          if(revisions[1].Branch == parentRevisions[0].Branch) return revisions[1].Id;
        }
        // Parents on the same branch, or on branches that differ from the revision's, are decided
        // by date: the later one wins, and a tie keeps the first.
        if(revisions[1].DateTime > revisions[0].DateTime) return revisions[1].Id;

        return revisions[0].Id;
      }
      catch(VCException e) {
        throw MapException(e);
      }
    }

    protected override string GetRevisionIdInternal(VCLogOnInfo logOnInfo, string displayRevisionId)
    {
      try {
        var textReader = RunHgCommand("log", "--rev {0} {1}", displayRevisionId, GetTemplateStyleFilePath());
        var revisions = ParseLogXmlText(textReader, null, null);
        // Unlike the display-id lookup, a failed command returns an empty string instead of
        // throwing.
        return revisions.Length != 1 ? displayRevisionId : revisions[0].Id;
      }
      catch(VCException) {
        return string.Empty;
      }
    }

    protected override VCRevision[] GetRevisionsInternal(VCLogOnInfo logOnInfo, VCRevisionsFilter filter)
    {
      string date;
      // The dates are written as "yyyy-MM-dd HH:mm" with the invariant culture. Both bounds give
      // "A to B", only a start gives ">A", and only an end gives "<B".
      if(filter.StartDate != null && filter.EndDate != null) 
        date = string.Format(CultureInfo.InvariantCulture, "-d \"{0} to {1}\"", filter.StartDate.Value.ToString(@"yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), filter.EndDate.Value.ToString(@"yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
      else if (filter.StartDate != null) date = string.Format(CultureInfo.InvariantCulture, "-d \">{0}\"", filter.StartDate.Value.ToString(@"yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
      else if(filter.EndDate != null) date = string.Format(CultureInfo.InvariantCulture, "-d \"<{0}\"", filter.EndDate.Value.ToString(@"yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
      else date = string.Empty;
      string revisionRange;
      if(!string.IsNullOrEmpty(filter.ParentRevisionId)) {
        if(!string.IsNullOrEmpty(filter.DescendantRevisionId))
          revisionRange = "-r {0}:{1}";//both revisions are defined
        else revisionRange = "-r {0}:";//only the parent revision is defined
      } else //if the parent revision is not defined
        if(!string.IsNullOrEmpty(filter.DescendantRevisionId))
          revisionRange = "-r :{1}";//only the descendant revision is defined
        else revisionRange = "";// both are not defined

      // The chosen pattern is filled with both ids. Parent "a1" and descendant "b2" give "-r
      // a1:b2", and only a descendant gives "-r :b2".
      revisionRange = string.Format(CultureInfo.InvariantCulture, revisionRange, filter.ParentRevisionId, filter.DescendantRevisionId);

      // A MaxCount of 0 or less, or int.MaxValue, adds no limit; a MaxCount of 50 adds " -l 50".
      // Branch and author values are quoted, and each option is appended only when it is set.
      string filterOptions = string.Format(CultureInfo.InvariantCulture,
        "{0} {1}{2}{3}{4}{5} {6}", CommandLineHelper.GetQuotedPath(filter.RelativePath), revisionRange,
        (filter.MaxCount > 0 && filter.MaxCount != int.MaxValue) ? " -l " + filter.MaxCount : string.Empty,
        !string.IsNullOrEmpty(filter.Branch) ? " -b " + CommandLineHelper.GetQuotedParam(filter.Branch) : string.Empty,
        !string.IsNullOrEmpty(filter.Author) ? " -u " + CommandLineHelper.GetQuotedParam(filter.Author) : string.Empty,
        !string.IsNullOrEmpty(date) ? " " + date : string.Empty,
        GetTemplateStyleFilePath());

      try {
        bool canceled;
        // This overload allows exit by Escape, so canceled reports whether the user stopped the
        // command.
        var textReader = RunHgCommand("log", true, out canceled, "{0}", filterOptions);
        if(canceled) {
          throw VCException.CreateOperationCanceledException();
        }
        // Passing ParentRevisionId makes parsing stop at that revision, so the parent itself is
        // not in the result.
        return ParseLogXmlText(textReader, filter.ParentRevisionId, null);
      } catch(VCException e) {
        throw MapException(e);
      }
    }

    protected override string GetCurrentRevisionInternal(VCLogOnInfo logOnInfo, string filePath)
    {
      // The template is passed as a format argument so that "{node}" is not itself read as a
      // format placeholder in the arguments string.
      var textReader = RunHgCommand("parent", "--template {0} \"" + PathHelper.GetCanonicalFilePath(filePath) + "\"", "{node}");
      var id = textReader.ReadLine();
      if(string.IsNullOrEmpty(id)) return string.Empty;
      // Every "I " substring is removed from the first output line before it is returned as the
      // id.
      return id.Replace("I ", string.Empty);
    }

    protected override string[] GetAllFilesInternal(VCLogOnInfo logOnInfo)
    {
      try {
        bool canceled;
        var textReader = RunHgCommand("locate", false, true, true, out canceled, string.Empty);
        // This call does not merge stdout with errors, so the error output of locate is not
        // checked here.
        return VCConnectionHelper.GetFilePaths(textReader);
      } catch(VCException e) {
        throw MapException(e);
      }
    }

    protected override string[] GetAllBranchesInternal(VCLogOnInfo logOnInfo)
    {
      try {
        bool success;
        StringReader textReader = RunHgCommand("branches", false, true, true, out success, string.Empty);
        List<string> branches = new List<string>();
        while(true) {
          var line = textReader.ReadLine();
          if(line == null) break;
          // Takes the text up to the first whitespace. For a line "default    12:..." the branch
          // name is "default".
          var regex = new Regex(@"^(.+?)\s");
          var match = regex.Match(line);
          // Lines that contain no whitespace after some text are skipped.
          if(!match.Success) continue;
          if(match.Groups.Count > 1)
            branches.Add(match.Groups[1].Value.TrimEnd());
        }
        return branches.ToArray();
      } catch(VCException e) {
        throw MapException(e);
      }
    }

    /// <summary>
    /// Reads every path element under the reader. Deleted files ("D") are skipped. Actions other
    /// than A, M or R (removed) keep the default FileItemOperation. Slashes become backslashes.
    /// </summary>
    static List<VCRevisionChange> ParseChanges(XmlReader log)
    {
      var revisionChanges = new List<VCRevisionChange>();
      while(log.Read()) {
        if(log.NodeType == XmlNodeType.Element && log.Name == "path") {
          // The attribute is read first because ReadElementContentAsString moves the reader past
          // the element.
          string action = log.GetAttribute("action");
          string filePath = log.ReadElementContentAsString().Replace('/', '\\');
          // The default value is kept for any action other than A, M or R.
          var itemOperation = default(FileItemOperation);
          if(action != "D")
          {
            if(action == "A") itemOperation = FileItemOperation.Added;
            else if(action == "M") itemOperation = FileItemOperation.Modified;
            else if(action == "R") itemOperation = FileItemOperation.Removed;
            revisionChanges.Add(new VCRevisionChange(filePath, itemOperation));
          }
        }
      }
      return revisionChanges;
    }

    VCRevision[] ParseLogXmlText(StringReader textReader, string lastRevisionId, RevisionToChangesDictionary revisionToChangesDictionary)
    {
      var revisions = new List<VCRevision>();
      // The reader wraps the whole command output. The finally block closes it whatever the
      // outcome.
      var log = XmlReader.Create(textReader);
      try {
        // Keyed by a revision's node; each value lists the nodes named as its parents, or the next
        // entry when no parent element was seen.
        var childToParent = new Dictionary<string, List<string>>();
        var idToRevision = new Dictionary<string, VCRevision>();
        VCRevision previousRevision = null;
        //<logentry revision="29">
        var hasLogEntry = ReadToFollowingIgnoreError(log, "logentry");
        while(hasLogEntry) {
          HashSet<string> revisionFilePaths = null;
          string author = string.Empty;
          string branch = string.Empty;
          // Kept when an entry has no msg element.
          string message = "(no message)";
          DateTime dateTime = DateTime.MinValue;
          string entryRevision = log.GetAttribute("revision");
          //<logentry revision="29" node="f1302ea7c26ec2ad055aa74bee9aa1d9d8ba4878">
          var revision = log.GetAttribute("node");
          // ReadSubtree limits the inner loop to the current logentry, so the outer reader can
          // then move to the next sibling.
          var entryLog = log.ReadSubtree();
          while(entryLog.Read()) {
            if(entryLog.NodeType != XmlNodeType.Element) continue;
            switch(entryLog.Name) {
              case "parent": {
                  var parentRevision = entryLog.GetAttribute("node");
                  AddToChildToParent(childToParent, revision, parentRevision);
                  break;
                }
              case "author": {
                author = entryLog.ReadElementContentAsString();
                break;
              }
              case "date": {
                dateTime = CommandLineHelper.ParseDateTime(entryLog.ReadElementContentAsString());
                break;
              }
              case "branch": {
                branch = entryLog.ReadElementContentAsString();
                break;
              }
              case "msg": {
                message = entryLog.ReadElementContentAsString();
                break;
              }
              case "paths": {
                // Only the file paths are kept, for the filter applied to the extra element's
                // changes.
                revisionFilePaths = new HashSet<string>(ParseChanges(entryLog.ReadSubtree()).ConvertAll(RevisionChangesFileNameConverter));
                break;
              }
              case "extra":
              {
                var entryConnection = entryLog.ReadSubtree();
                if(revisionToChangesDictionary != null) {
                  var changes = ParseChanges(entryConnection);
                  // The filter applies only when the paths element came before extra; otherwise
                  // every change listed under extra is kept.
                  if(revisionFilePaths != null) changes.RemoveAll(n => !revisionFilePaths.Contains(n.RelativeFilePath));
                  revisionToChangesDictionary.Add(revision, changes);
                }
                break;
              }
            }
          }
          // The stop revision is checked before it is added, so it and every later entry are left
          // out of the result and the links.
          if(revision == lastRevisionId) break;
          var curRevision = new VCRevision(revision, entryRevision, author, dateTime, message, branch);
          idToRevision.Add(curRevision.Id, curRevision);
          revisions.Add(curRevision);
          // An entry with no recorded parent element gets the entry that follows it as its parent.
          if(previousRevision != null && !childToParent.ContainsKey(previousRevision.Id))
            AddToChildToParent(childToParent, previousRevision.Id, curRevision.Id);
          previousRevision = curRevision;
          hasLogEntry = log.ReadToNextSibling("logentry");
        }

        // For each key revision, every listed id found among the parsed revisions is added to the
        // key's Parents, and the key is added to that revision's Children. Ids outside this output
        // are skipped.
        foreach(var parentIdToChildId in childToParent) {
          var parentId = parentIdToChildId.Key;
          foreach(var childId in parentIdToChildId.Value) {
            VCRevision parent;
            VCRevision child;
            if(idToRevision.TryGetValue(parentId, out parent) && idToRevision.TryGetValue(childId, out child)) {
              parent.Parents.Add(child);
              child.Children.Add(parent);
            }
          }
        }

        return revisions.ToArray();
      } catch (XmlException e) {
        // The message includes the command output that failed to parse.
        throw CreateExceptionWithOutput(GetInvalidDataErrorMessage(), textReader, e);
      } finally {
        log.Close();
      }
    }

    static void AddToChildToParent(Dictionary<string, List<string>> childToParent, string child, string parent)
    {
      List<string> parents;
      // A list is created on the first parent of a revision; further parents are appended to it.
      if(!childToParent.TryGetValue(child, out parents)) {
        parents = new List<string>(1);
        childToParent.Add(child, parents);
      }
      parents.Add(parent);
    }

    static bool ReadToFollowingIgnoreError(XmlReader log, string name)
    {
      try {
        return log.ReadToFollowing(name);
      }
      catch(XmlException) {
        return false;
      }
    }

    private static VCException MapException(VCException exception)
    {
      // Messages are matched as substrings, ignoring case. Both recognized cases return a new
      // exception whose last constructor argument is true and which keeps the original as inner
      // exception.
      if(exception.Message.IndexOf("no repository found", StringComparison.OrdinalIgnoreCase) >= 0)
        return new VCException(ResourceIndices.VCWorkingDirectoryWasMovedOrDeleted, exception, exception.OperationResultType, true);
      if(exception.Message.IndexOf("'hg' is not recognized as an internal or external command", StringComparison.OrdinalIgnoreCase) >= 0)
        return new VCException(string.Format(CultureInfo.CurrentCulture, ResourceIndices.VCRegistryNotFoundByPathErrorMessage, exception.Message), 
          exception, VCOperationResultType.CommonError, true);
      // Unrecognized errors come back as the same instance, which callers can check with
      // ReferenceEquals.
      return exception;
    }

    int GetMercurialVersion()
    {
      // The cast is safe because the value was checked for null on this line.
      if(mercurialVersion != null) return (int)mercurialVersion;
      int version = 1;
      string text = null;
      try {
        bool canceled;
        // This call neither merges stdout with errors nor allows exit by Escape.
        text = RunHgCommand("version", true, false, false, out canceled, string.Empty).ReadToEnd();
      } catch{
        // A failed run returns 1 without caching it, so the next call tries again.
        return version;
      }
      var match = hgVersionRegex.Match(text);
      if(match != null) {
        // Only the part before the first dot is used as the major version.
        var hgVersion = match.Groups[1].Value.Split('.')[0];
        // Text that cannot be parsed falls back to 1, and that value is cached.
        if(!int.TryParse(hgVersion.Trim(new [] { '.' }), out version))
          version = 1;
      }
      mercurialVersion = version;
      return version;
    }

    string GetTemplateStyleFilePath()
    {
      // A major version below 3 gets an inline template. Later versions get the HgLog.xsl style
      // file from the install location.
      return GetMercurialVersion() < 3 ? @"--template {changesub}" : string.Format(CultureInfo.InvariantCulture, "--style {0}", CommandLineHelper.GetQuotedPath(Path.Combine(InstallInfoHelper.ReviewAssistantInstallLocation, "HgLog.xsl")));
    }

    static string RevisionChangesFileNameConverter(VCRevisionChange change)
    {
      return change.RelativeFilePath;
    }

    private StringReader RunHgCommand(string command, out bool canceled, string argsFormat, params object[] args)
    {
      // Allows exit by Escape and checks the command's error output.
      return RunHgCommand(command, true, true, true, out canceled, argsFormat, args);
    }

    private StringReader RunHgCommand(string command, string argsFormat, params object[] args)
    {
      bool hasCancel;
      // The cancel flag is discarded, and Escape does not stop the process.
      return RunHgCommand(command, true, true, false, out hasCancel, argsFormat, args);
    }

    private StringReader RunHgCommand(string command, bool exitByEscape, out bool canceled, string argsFormat, params object[] args)
    {
      return RunHgCommand(command, true, true, exitByEscape, out canceled, argsFormat, args);
    }

    private StringReader RunHgCommand(string command, bool showCanceled, bool mergeStdOutWithError, bool exitByEscape, out bool canceled, string argsFormat, params object[] args)
    {
      // The arguments are formatted with the invariant culture. Callers must quote paths and
      // parameters themselves.
      string fullCommandStr = command + " " + string.Format(CultureInfo.InvariantCulture, argsFormat, args);
      // The working directory is checked before any process is started.
      CheckWorkingDirectory(fullCommandStr);
      var executorParameters = new ProcessExecutorParameters {
        Path = CommandLineClientFullPath,
        CommandStr = fullCommandStr,
        WorkingDirectory = WorkingDirectory,
        ExitByEscape = exitByEscape,
        FileNotFoundErrorMessage = ClientNotFoundErrorMessage
      };
      // Despite its name, this flag only sets UTF-8 decoding of the process output.
      if(showCanceled) executorParameters.OutputEncoding = Encoding.UTF8;
      var textReader = ProcessExecutor.Execute(executorParameters);
      // The cancel result is reported whether or not errors are checked.
      canceled = executorParameters.Result == ProcessExecutorResult.Cancelled;
      if(mergeStdOutWithError) {
        // Only runs with this flag true have their error data and result checked; the other runs
        // return whatever output was produced.
        CheckCommandError(fullCommandStr, executorParameters.ErrorData, executorParameters.Result);
      }
      return textReader;
    }
  }
}
