/*
 * Runs the Perforce command-line client for a review connection and turns its marshalled output
 * into revisions, changed-file lists and file lists. Each operation first calls
 * CheckLogonInfoDelegate, which runs "login -s" through Execute. GetIsUnicodeUsing chooses the
 * charset for every command and caches its answer per host in a static dictionary, so the first
 * call for a host also runs an extra "info" command. Execute builds the full argument string with
 * GetCommandStr, sends the password on standard input and parses the returned bytes with
 * PythonParser. Depot paths are escaped with EncodeFilePath before they go on the command line,
 * and DecodeFilePath unescapes paths read back from the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using Devart.Common;

using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.VersionControl
{
  public class PerforceConnection : VCConnection
  {
    #region Properties

    protected override string CommandLineClientExe
    {
      get { return @"p4.exe"; }
    }

    protected override bool SupportsAuthentication
    {
      get { return true; }
    }

    #endregion

    #region Methods

    public PerforceConnection(RepositoryInfo repositoryInfo, string workingDirectory) :
      base(repositoryInfo, workingDirectory)
    { }

    #region Static and private members

    /// <summary>
    /// Maps RepositoryInfo.Host (null stored as empty) to whether the server reported Unicode mode.
    /// Because it is static, every connection to the same host shares one probe result until
    /// CacheUnicodeParameter removes the entry.
    /// </summary>
    private static Dictionary<string, bool> unicodeHostsCache = new Dictionary<string, bool>();

    #region Execute()

    /// <summary>
    /// Runs one p4 command and returns its parsed dictionaries, or an empty list when the process
    /// writes nothing. Input is always encoded as code page 1252, while output is read as UTF-8
    /// only in Unicode mode.
    /// </summary>
    protected internal virtual IList<PythonDictionary> Execute(VCLogOnInfo logOnInfo, string command, bool useMarshalOutput, bool useUtf8, string clientWorkspace, bool exitByEscape, params string[] parameters)
    {
      IList<PythonDictionary> result = new List<PythonDictionary>();
      string commandStr = GetCommandStr(logOnInfo, command, useMarshalOutput, useUtf8, parameters, clientWorkspace);
      ProcessExecutorParameters executeParameters = new ProcessExecutorParameters()
      {
        Path = CommandLineClientFullPath,
        CommandStr = commandStr,
        InputEncoding = Encoding.GetEncoding(1252),
        ExitByEscape = exitByEscape,
        FileNotFoundErrorMessage = ClientNotFoundErrorMessage
      };
      if (useUtf8)
        executeParameters.OutputEncoding = Encoding.UTF8;
      try
      {
        // The password goes to the process's standard input rather than into the argument string.
        executeParameters.StandardInput = GetPassword(logOnInfo);
        byte[] output = this.ProcessExecutorExecute(executeParameters);

        if (executeParameters.Result == ProcessExecutorResult.Cancelled)
          throw VCException.CreateOperationCanceledException();

        // Any text on the error stream counts as failure, even when some output was also produced.
        if (!string.IsNullOrEmpty(executeParameters.ErrorData))
          throw new VCException(executeParameters.ErrorData);

        if (output.Length != 0)
          result = PythonParser.Parser(output, useUtf8);
      }
      catch (VCException e)
      {
        // Error-stream text is preferred over the exception message. Cancellations and errors
        // without text are rethrown unchanged; everything else goes to CheckCommandError along
        // with the command string.
        string error = executeParameters.ErrorData;
        if (string.IsNullOrEmpty(error))
          error = e.Message;
        if (e.OperationResultType == VCOperationResultType.Canceled || string.IsNullOrEmpty(error))
          throw;
        CheckCommandError(commandStr, error, executeParameters.Result);
      }
      return result;
    }
    #endregion

    /// <summary>
    /// Virtual, so a derived class can replace the actual process run and return its own bytes.
    /// </summary>
    protected internal virtual byte[] ProcessExecutorExecute(ProcessExecutorParameters executeParameters)
    {
      return ProcessExecutor.BinaryExecute(executeParameters);
    }

    /// <summary>
    /// Passing null removes the host, so the next GetIsUnicodeUsing call runs "info" again.
    /// </summary>
    protected internal virtual void CacheUnicodeParameter(string host, bool? isUnicode)
    {
      if (isUnicode.HasValue)
        unicodeHostsCache[host] = isUnicode.Value;
      else
        unicodeHostsCache.Remove(host);
    }

    #endregion

    protected override void CheckConnectionInternal(VCLogOnInfo logOnInfo)
    {
      CheckLogonInfoDelegate(logOnInfo);
    }

    /// <summary>
    /// Finds the client workspace whose root matches WorkingDirectory, then asks for the newest
    /// change ("-m1") among files at their "#have" revision in that workspace. Returns the "change"
    /// value, or an empty string when no change is listed. Throws when no workspace matches.
    /// </summary>
    protected override string GetCurrentRevisionInternal(VCLogOnInfo logOnInfo, string filePath)
    {
      CheckLogonInfoDelegate(logOnInfo);
      string result = string.Empty;
      IList<PythonDictionary> informationList = Execute(logOnInfo,
        @"-ztag info",
        true, GetIsUnicodeUsing(logOnInfo),
        string.Empty, true);
      string userName = logOnInfo == null ? string.Empty : logOnInfo.User;
      string clientWorkspace = FindClientWorkspace(informationList, userName);
      if (!string.IsNullOrEmpty(clientWorkspace))
      {
        // A null path becomes empty, so the file spec becomes just "...#have".
        if (filePath == null)
          filePath = string.Empty;
        IList<PythonDictionary> revisionInformationList = Execute(logOnInfo,
          @"-ztag changes",
          true, GetIsUnicodeUsing(logOnInfo),
          clientWorkspace, true, "-m1",
          CommandLineHelper.GetQuotedPath(EncodeFilePath(filePath) + "...#have"));
        if (revisionInformationList != null && revisionInformationList.Count > 0)
          revisionInformationList[0].TryGetValue("change", out result);
      }
      else
        throw new VCException(
          String.Format(CultureInfo.InvariantCulture,
          ReviewAssistantStrings.PerforceClientWorkspaceErrorMsg, WorkingDirectory));
      return result;
    }

    protected override void DownloadFileToInternal(VCLogOnInfo logOnInfo, string relativeFilePath, string revisionId, string targetFilePath)
    {
      CheckLogonInfoDelegate(logOnInfo);
      // For example, "//depot/proj/..." becomes "//depot/proj". Trailing dots are trimmed before
      // slashes, so the order of the two trims matters.
      string remoteDirectory = RepositoryInfo.RemoteDirectory.TrimEnd('.').TrimEnd('/');
      string remoteFilePath =
        CommandLineHelper.GetQuotedURL(remoteDirectory, relativeFilePath);
      // Runs without marshalled output, and "-o" writes the file contents straight to
      // targetFilePath. The revision is appended after encoding, so its "#" is not escaped.
      Execute(logOnInfo,
        @"-ztag print",
        false, GetIsUnicodeUsing(logOnInfo),
        string.Empty, true,
        "-o", CommandLineHelper.GetQuotedPath(targetFilePath),
        EncodeFilePath(remoteFilePath) + "#" + CommandLineHelper.GetQuotedParam(revisionId));
    }

    /// <summary>
    /// Only ids missing from the cache are described, one "describe -s" process per id. An id that
    /// returns no output is not added to the cache. The cached and new results are then handed to
    /// MergeRevisionChanges together with the requested ids.
    /// </summary>
    protected override VCRevisionChange[] GetChangesInternal(VCLogOnInfo logOnInfo, string[] revisionIds)
    {
      if (revisionIds == null || revisionIds.Length == 0)
        throw new ArgumentException(ReviewAssistantStrings.UndefinedRevisionList, "revisionIds");
      CheckLogonInfoDelegate(logOnInfo);
      IList<PythonDictionary> list;
      RevisionToChangesDictionary cachedRevisions;
      string[] uncachedRevisions;
      List<VCRevisionChange> currentRevisionChanges;
      GetCachedChanges(revisionIds, out cachedRevisions, out uncachedRevisions);
      foreach (string revisionId in uncachedRevisions)
      {
        list = Execute(logOnInfo,
          @"-ztag describe -s",
          true, GetIsUnicodeUsing(logOnInfo),
          string.Empty, true,
          CommandLineHelper.GetQuotedParam(revisionId));
        if (list != null && list.Count > 0)
        {
          currentRevisionChanges = ParsePythonDictionaryToReviewItem(list[0]);
          cachedRevisions.Add(revisionId, currentRevisionChanges);
        }
      }
      return MergeRevisionChanges(cachedRevisions, revisionIds);
    }

    protected override string GetParentRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId)
    {
      CheckLogonInfoDelegate(logOnInfo);
      IList<PythonDictionary> revisionInformationList = Execute(logOnInfo,
        @"-ztag changes",
        true, GetIsUnicodeUsing(logOnInfo),
        string.Empty, true,
        "-m1", "-e",
        CommandLineHelper.GetQuotedParam(EncodeFilePath(GetWorkingDirectory()) + @"..." + "@" + revisionId));
      // If exactly one revision comes back, its id is used; any other count falls back to
      // RevisionHelper.GetParentRevisionId.
      VCRevision[] revisionInformationArray = ExtractRevisionInfoFromList(revisionInformationList);
      if (revisionInformationArray.Length == 1)
        return revisionInformationArray[0].Id;
      return RevisionHelper.GetParentRevisionId(revisionId);
    }

    protected override VCRevision[] GetRevisionsInternal(VCLogOnInfo logOnInfo, VCRevisionsFilter filter)
    {
      CheckLogonInfoDelegate(logOnInfo);

      // When ParentRevisionId is set, it is passed as a separate flag after the path-independent flags.
      string parentRevisionFlag = string.IsNullOrEmpty(filter.ParentRevisionId) ? string.Empty : "-e" + filter.ParentRevisionId;
      string authorFlag = string.IsNullOrEmpty(filter.Author) ? string.Empty : "-u " + CommandLineHelper.GetQuotedParam(filter.Author);
      string path =
        GetWorkingDirectory();

      // Example: with "//depot/proj/" and "\src\lib", the leading backslash is dropped, giving
      // "//depot/proj/src/lib".
      string filterRelativePath = filter.RelativePath;
      if (!string.IsNullOrEmpty(filterRelativePath))
      {
        path = path.TrimEnd('.');
        if (filterRelativePath[0] == '\\')
          filterRelativePath = filterRelativePath.Substring(1);
        path += filterRelativePath.Replace('\\', '/');
      }

      // The range has the form "@start,end", in yyyy/MM/dd:HH:mm:ss. A missing start becomes "0"
      // and a missing end becomes "now", and the whole range is appended right after the quoted
      // path.
      string revisionRange = string.Empty;
      if (filter.StartDate != null || filter.EndDate != null)
        revisionRange = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"""@{0},{1}""",
                  filter.StartDate == null ? "0" : filter.StartDate.Value.ToString("yyyy/MM/dd:HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                  filter.EndDate == null ? "now" : filter.EndDate.Value.ToString("yyyy/MM/dd:HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
      path = EncodeFilePath(path);
      // Flags left empty are still passed as parameters, which only adds spaces to the command
      // string.
      IList<PythonDictionary> revisionInformationList = Execute(logOnInfo,
        @"-ztag changes",
        true, GetIsUnicodeUsing(logOnInfo),
        string.Empty, true,
        "-m" + filter.MaxCount, "-e",
        @"...", parentRevisionFlag, authorFlag,
        CommandLineHelper.GetQuotedParam(path) + revisionRange);
      return ExtractRevisionInfoFromList(revisionInformationList);
    }

    protected override string[] GetAllFilesInternal(VCLogOnInfo logOnInfo)
    {
      CheckLogonInfoDelegate(logOnInfo);
      // Files with a delete action are filtered again in ExtractAllRevisionFilesFromList.
      IList<PythonDictionary> revisionInformationList = Execute(logOnInfo,
        @"-ztag files -e",
        true, GetIsUnicodeUsing(logOnInfo),
        string.Empty, true, CommandLineHelper.GetQuotedPath(GetWorkingDirectory()));

      return ExtractAllRevisionFilesFromList(revisionInformationList);
    }

    #region Static and private members

    /// <summary>
    /// Builds one VCRevision per dictionary, using "change" as both id and name. "time" holds
    /// seconds since the Unix epoch, which are added to 1970-01-01, treated as UTC and converted to
    /// local time. Trailing newlines are cut from the description.
    /// </summary>
    private static VCRevision[] ExtractRevisionInfoFromList(IList<PythonDictionary> informationList)
    {
      string id, description, dateTimeStringSecond = String.Empty, userName = String.Empty;
      List<VCRevision> result = new List<VCRevision>();
      id = string.Empty;
      description = string.Empty;
      userName = string.Empty;
      foreach (PythonDictionary re in informationList)
      {
        re.TryGetValue("change", out id);
        re.TryGetValue("time", out dateTimeStringSecond);
        double seconds = Convert.ToDouble(dateTimeStringSecond, CultureInfo.InvariantCulture);
        DateTime dateTime = new DateTime(1970, 1, 1).AddSeconds(seconds).ToLocalTime();
        re.TryGetValue("user", out userName);
        re.TryGetValue("desc", out description);
        if (description == null)
          description = string.Empty;
        description = description.TrimEnd('\n');

        result.Add(new VCRevision(id, id, userName, dateTime, description));
        // Resetting the values after each entry keeps one entry's values from carrying over to the
        // next.
        id = string.Empty;
        description = string.Empty;
        userName = string.Empty;
        dateTimeStringSecond = string.Empty;
      }
      return result.ToArray();
    }

    /// <summary>
    /// Keeps characters from 32 to 255 and replaces every other character with '?'. For example,
    /// "a\tb" becomes "a?b". An empty or missing password yields an empty string.
    /// </summary>
    private static string GetPassword(VCLogOnInfo logOnInfo)
    {
      if (logOnInfo == null || string.IsNullOrEmpty(logOnInfo.Password))
        return string.Empty;
      StringBuilder password = new StringBuilder(logOnInfo.Password.Length);
      string s = logOnInfo.Password;
      for (int i = 0; i < s.Length; ++i)
      {
        char c = s[i];
        if (c >= 32 && c < 256)
          password.Append(c);
        else
          password.Append('?');
      }
      return password.ToString();
    }

    /// <summary>
    /// Escapes '%', '@', '#' and '*' as '%' plus two uppercase hex digits, so "a@b" becomes
    /// "a%40b". This way Perforce reads them as literal characters and not as revision or wildcard
    /// syntax. Callers encode the path first and only then append their own "@", "#" or "..."
    /// specifiers.
    /// </summary>
    private static string EncodeFilePath(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
        return string.Empty;
      StringBuilder result = new StringBuilder(filePath.Length);
      foreach (char symb in filePath)
        if (@"%@#*".IndexOf(symb) >= 0)
          result.Append('%').Append(string.Format(CultureInfo.InvariantCulture, @"{0:X2}", (int)symb));
        else
          result.Append(symb);
      return result.ToString();
    }

    private static string DecodeFilePath(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
        return string.Empty;
      StringBuilder result = new StringBuilder(filePath.Length);
      for (int i = 0; i < filePath.Length; ++i)
      {
        // The bounds check requires two characters after '%'. Input such as "50%" or "%zz" is
        // copied unchanged, while "a%40b" decodes to "a@b".
        if (filePath[i] == '%' && i < filePath.Length - 2)
        {
          string encodedSymb = new string(new char[] { filePath[i + 1], filePath[i + 2] });
          int decodedSymb;
          if (int.TryParse(encodedSymb, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out decodedSymb))
          {
            i += 2;
            result.Append((char)decodedSymb);
            continue;
          }
        }
        result.Append(filePath[i]);
      }
      return result.ToString();
    }

    /// <summary>
    /// Turns "//depot/proj/..." or "//depot/proj" into "//depot/proj/", so callers can append "..."
    /// or a relative path. An empty remote directory stays empty.
    /// </summary>
    private string GetWorkingDirectory()
    {
      if (string.IsNullOrEmpty(RepositoryInfo.RemoteDirectory))
        return string.Empty;
      else
        return RepositoryInfo.RemoteDirectory.TrimEnd('.').TrimEnd('/') + "/";
    }

    /// <summary>
    /// Picks a workspace from the "info" entries whose clientRoot appears inside the canonical
    /// WorkingDirectory. Before any workspace of the given user is seen, the longest matching root
    /// wins. Once one is found, it replaces the current pick, and other users' entries are then
    /// skipped. Example: for working directory C:\ws\proj\, with roots C:\ws\proj\ owned by another
    /// user and C:\ws\ owned by this user, the user's C:\ws\ wins in either order. Returns null
    /// when nothing matches.
    /// </summary>
    private string FindClientWorkspace(IList<PythonDictionary> informationList, string userName)
    {
      string result = null;
      int level = 0;
      bool wasUserClientWorkspacesFound = false;
      string clientRootDirectory = null, currentUserName = null;

      string expectedWorkspacesRootDirectory = PathHelper.GetCanonicalDirectoryPath(WorkingDirectory, true);
      foreach (PythonDictionary info in informationList)
      {
        info.TryGetValue("clientRoot", out clientRootDirectory);
        info.TryGetValue("userName", out currentUserName);
        bool isUserWorkspaceDirectory = currentUserName != null &&
                      userName != null &&
                      string.Compare(currentUserName, userName, StringComparison.OrdinalIgnoreCase) == 0;
        clientRootDirectory = PathHelper.GetCanonicalDirectoryPath(clientRootDirectory, true);
        // The root is turned into a backslash path and then matched with a case-sensitive
        // Contains, which is a substring test and not a prefix test.
        clientRootDirectory = clientRootDirectory.Replace('/', '\\');
        if (expectedWorkspacesRootDirectory.Contains(clientRootDirectory))
        {
          if (wasUserClientWorkspacesFound && !isUserWorkspaceDirectory)
            continue;
          if (!wasUserClientWorkspacesFound && isUserWorkspaceDirectory)
          {
            wasUserClientWorkspacesFound = true;
            info.TryGetValue("client", out result);
            level = clientRootDirectory.Length;
          }

          if (level < clientRootDirectory.Length)
          {
            info.TryGetValue("client", out result);
            level = clientRootDirectory.Length;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Global options come before the command name, in the order -G, -p host, -c client, -u user,
    /// -C charset. For example: "-G -p &lt;host&gt; -u &lt;user&gt; -C utf8 -ztag info".
    /// </summary>
    private string GetCommandStr(VCLogOnInfo logOnInfo, string command, bool useMarshalOutput, bool useUtf8, string[] parameters, string clientWorkspace)
    {
      StringBuilder commandStr = new StringBuilder();
      if (useMarshalOutput)
        commandStr.Append(@"-G ");
      // -p names the server (P4PORT).
      commandStr.Append("-p ");
      commandStr.Append(CommandLineHelper.GetQuotedParam(GetHost()));
      commandStr.Append(' ');

      if (!string.IsNullOrEmpty(clientWorkspace))
      {
        commandStr.Append(@"-c ");
        commandStr.Append(CommandLineHelper.GetQuotedParam(clientWorkspace));
        commandStr.Append(' ');
      }

      if (logOnInfo != null)
      {
        commandStr.Append(@"-u ");
        commandStr.Append(CommandLineHelper.GetQuotedParam(logOnInfo.User));
        commandStr.Append(' ');
      }

      if (useUtf8)
        commandStr.Append(@"-C utf8 ");
      else
        commandStr.Append(@"-C winansi ");
      commandStr.Append(command);

      if (parameters != null)
      {
        foreach (string parameter in parameters)
        {
          commandStr.Append(' ');
          // In Unicode mode, each parameter's UTF-8 bytes are read back through Encoding.Default
          // before being appended.
          if (useUtf8)
            commandStr.Append(Encoding.Default.GetString(Encoding.UTF8.GetBytes(parameter)));
          else
            commandStr.Append(parameter);
        }
      }

      return commandStr.ToString();
    }

    /// <summary>
    /// Determines whether is Unicode is used.
    /// </summary>
    private bool GetIsUnicodeUsing(VCLogOnInfo logOnInfo)
    {
      bool result;
      // The result is cached per host in a static dictionary shared by all connections. A host is
      // treated as Unicode when "info" returns an entry whose "unicode" key is "enabled".
      string hostKey = RepositoryInfo.Host ?? string.Empty;
      if (!unicodeHostsCache.TryGetValue(hostKey, out result))
      {
        // The probe always runs in non-Unicode mode and does not call this method, so it cannot
        // recurse. If no entry reports "enabled", false is cached.
        IList<PythonDictionary> serversList = Execute(logOnInfo,
          @"-ztag info", true, false, string.Empty, true);
        foreach (PythonDictionary pd in serversList)
          if (pd.ContainsKey("unicode") && pd["unicode"] == "enabled")
          {
            result = true;
            break;
          }
        CacheUnicodeParameter(hostKey, result);
      }

      return result;
    }

    /// <summary>
    /// "describe" lists files under indexed keys (depotFile0, action0, depotFile1, and so on), and
    /// reading stops at the first missing index. Example: with remote "//depot/proj/...",
    /// "//depot/proj/src/a.cs" becomes "src\a.cs". Paths outside that prefix keep their full depot
    /// form, with slashes turned into backslashes.
    /// </summary>
    private List<VCRevisionChange> ParsePythonDictionaryToReviewItem(PythonDictionary pd)
    {
      string path;
      List<VCRevisionChange> currentRevisionChanges = new List<VCRevisionChange>();
      string remoteDirectory = DecodeFilePath(RepositoryInfo.RemoteDirectory.TrimEnd('.', '/'));
      for (int i = 0; pd.TryGetValue("depotFile" + i, out path); ++i)
      {
        string afterAction;
        pd.TryGetValue("action" + i, out afterAction);
        path = DecodeFilePath(path);
        if (!string.IsNullOrEmpty(path))
        {
          string onlyPath = path;
          if (onlyPath.Length > remoteDirectory.Length + 1 && path.StartsWith(remoteDirectory, StringComparison.OrdinalIgnoreCase))
            onlyPath = onlyPath.Substring(remoteDirectory.Length + 1);
          onlyPath = onlyPath.Replace('/', '\\');
          FileItemOperation operation = Devart.ReviewAssistant.Common.FileItemOperation.Modified;
          // Any action containing "delete" counts as Removed and any containing "add" as Added,
          // with delete checked first. All other actions count as Modified.
          if (afterAction.Contains(@"delete"))
            operation = Devart.ReviewAssistant.Common.FileItemOperation.Removed;
          else if (afterAction.Contains(@"add"))
            operation = Devart.ReviewAssistant.Common.FileItemOperation.Added;
          currentRevisionChanges.Add(new VCRevisionChange(onlyPath, operation));
        }
      }
      return currentRevisionChanges;
    }

    /// <summary>
    /// The output is discarded. The call exists so that Execute throws when the login check fails.
    /// It also triggers the Unicode probe when the host is not cached yet.
    /// </summary>
    private void CheckLogonInfoDelegate(VCLogOnInfo logOnInfo)
    {
      //Check perforce connection
      Execute(
        logOnInfo,
        @"-ztag login -s",
        false, GetIsUnicodeUsing(logOnInfo),
        string.Empty, true, @"-p");
    }

    /// <summary>
    /// Normalizes the server to protocol:host:port. For example, "perforce" becomes
    /// "tcp:perforce:1666", "perforce:1777" becomes "tcp:perforce:1777", and "ssl:perforce" becomes
    /// "ssl:perforce:1666". Anything with two or more colons is returned as it stands.
    /// </summary>
    private string GetHost()
    {
      if (RepositoryInfo.Host == null)
        return string.Empty;
      string result = RepositoryInfo.Host.Trim();
      if (result.Length == 0)
        return result;

      string[] strings = result.Split(':');
      if (strings.Length > 2)
        return result;

      if (strings.Length == 1)
        return @"tcp:" + result + @":1666";

      bool isPortNumber = false;
      string portPart = strings[strings.Length - 1];
      if (portPart.Length > 0)
      {
        isPortNumber = true;
        foreach (char c in portPart)
          if (!char.IsDigit(c))
          {
            isPortNumber = false;
            break;
          }
      }
      if (isPortNumber)
        return @"tcp:" + result;
      else
        return result + @":1666";
    }

    /// <summary>
    /// Returns depot files relative to the remote directory, skipping entries whose action contains
    /// "delete". The prefix is removed with Replace and leading slashes are then trimmed, so
    /// "//depot/proj/src/a.cs" becomes "src/a.cs". Unlike change paths, these keep forward slashes.
    /// </summary>
    private string[] ExtractAllRevisionFilesFromList(IList<PythonDictionary> informationList)
    {
      string relativePath;
      string directory = DecodeFilePath(RepositoryInfo.RemoteDirectory.TrimEnd('.', '/'));

      List<string> result = new List<string>();
      foreach (PythonDictionary info in informationList)
      {
        string fieldName = "depotFile";
        relativePath = null;
        if (info.TryGetValue(fieldName, out relativePath))
        {
          string action = null;
          if (!info.TryGetValue("action", out action) || !action.Contains(@"delete"))
          {
            relativePath = DecodeFilePath(relativePath);
            string filePath = relativePath.Replace(directory, string.Empty);
            filePath = filePath.TrimStart('/');
            result.Add(filePath);
          }
        }
      }
      return result.ToArray();
    }
    #endregion
    #endregion
  }
}
