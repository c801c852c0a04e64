/*
 * Opens a comparison of two repository files in the way the options select. The CodeCompare option
 * uses the built-in diff window on Visual Studio versions above 10, reached by reflection on a
 * shell service. That window is remembered per canonical file path in a cache that
 * GetInternalDiffFrame reads. Older versions and the other options start an external program on a
 * background thread. DiffShown is raised after every ShowDiff call, even when no program was
 * started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Store;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.ReviewAssistant {
  public class VsDiffExecutor: IDiffExecutor {
    /// <summary>
    /// Keys are canonical paths from GetCanonicalFilePath(path, true), so lookups must canonicalize
    /// the same way.
    /// </summary>
    private static readonly WeakRefValuesDictionary<string, IVsWindowFrame> internalDiffFramesCache = new WeakRefValuesDictionary<string, IVsWindowFrame>();
    private static VsDiffExecutor instance;

    private VsDiffExecutor() {
    }

    public event ParamEventHandler<RepositoryFileInfo, RepositoryFileInfo> DiffShown;

    public static VsDiffExecutor Instance {
      get {
        if (instance == null) {
          instance = new VsDiffExecutor();
        }

        return instance;
      }
    }

    public static IVsWindowFrame GetInternalDiffFrame(string comparedFile) {
      comparedFile = PathHelper.GetCanonicalFilePath(comparedFile, true);

      IVsWindowFrame diffFrame = internalDiffFramesCache.GetValue(comparedFile);
      // A cached frame that is no longer visible is treated as absent.
      if (diffFrame != null && diffFrame.IsVisible() != VSConstants.S_OK) {
        diffFrame = null;
      }

      return diffFrame;
    }

    public void ShowDiff(string diffTitle, RepositoryFileInfo baseFile, RepositoryFileInfo file) {
      ReviewAssistantOptions options = ReviewAssistantOptions.Instance;
      DiffToolOptions diffToolOptions = options.DiffToolOptions;

      switch (diffToolOptions.ComparisonType) {
      case DiffToolOptions.ComparerType.CodeCompare: {
        if (VsDocumentUtils.GetVSVersion() > 10)
          ShowInternalDiff(diffTitle, baseFile, file);
        else {
          // Older versions launch the compare command that sits beside the Visual Studio
          // executable, passing only the two quoted paths.
          string execFile = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"Devart.CodeCompare.Commands.exe");
          string paramsString = string.Format(@"/side1={0} /side2={1}", CommandLineHelper.GetQuotedPath(baseFile.FilePath), CommandLineHelper.GetQuotedPath(file.FilePath));

          ExecuteCommand(execFile, paramsString);
        }

        break;
      }

      default: {
        bool isVSIntegrated = InstallInfoHelper.IsCodeCompareIntegrated();
        string startFolder = InstallInfoHelper.CodeCompareInstallLocation;

        string execFile = null;
        string paramsString = null;

        if (diffToolOptions.ComparisonType != DiffToolOptions.ComparerType.BuiltIn) {
          execFile = diffToolOptions.ThirdPartyComparisonCommand;
          // A blank argument string falls back to a base-then-mine template. The following
          // replacements turn base tokens into {0} and mine tokens into {1}, so string.Format
          // below inserts the quoted base and mine paths.
          paramsString = (diffToolOptions.ThirdPartyComparisonArgs ?? string.Empty).Trim();
          if (paramsString.Length == 0) {
            paramsString = @"""$(BaseTempFile)"" ""$(MineFile)""";
          }
          else {
            paramsString = paramsString.Replace(VsDiffCommandArgs.BaseTempFile, @"""$(BaseTempFile)""").Replace(VsDiffCommandArgs.MineTempFile, @"""$(MineFile)""");
          }
          paramsString = paramsString.Replace(VsDiffCommandArgs.BaseTempFile, "{0}").Replace(
            VsDiffCommandArgs.BaseFile, "{0}").Replace(
                VsDiffCommandArgs.MineTempFile, "{1}").Replace(
                  VsDiffCommandArgs.MineFile, "{1}");
        }
        else {
          // With the built-in option and no install location, execFile stays null and nothing is
          // launched, though DiffShown is still raised.
          if (!string.IsNullOrEmpty(startFolder)) {
            execFile = Path.Combine(startFolder, @"Devart.CodeCompare.Commands.exe");
            paramsString = "/side1={0} /side2={1} /title1={2} /title2={3}";
          }
        }

        if (!string.IsNullOrEmpty(execFile)) {
          paramsString = string.Format(paramsString, CommandLineHelper.GetQuotedPath(baseFile.FilePath), CommandLineHelper.GetQuotedPath(file.FilePath), CommandLineHelper.GetQuotedParam(baseFile.Title), CommandLineHelper.GetQuotedParam(file.Title));

          if (baseFile.LineIndex >= 0) {
            // Line indexes are zero-based and a negative value means none, so index 9 becomes
            // /base_line=10. These switches are also appended for third-party tools.
            paramsString += @" /base_line=" + (baseFile.LineIndex + 1);
          }

          if (file.LineIndex >= 0) {
            paramsString += @" /mine_line=" + (file.LineIndex + 1);
          }

          if (file.NoActivate || baseFile.NoActivate) {
            paramsString += @" /noactivate";
          }

          ExecuteCommand(execFile, paramsString);
        }

        break;
      }
      }

      if (DiffShown != null) {
        DiffShown(this, ParamEventArgs.From(baseFile, file));
      }
    }

    private static void ShowInternalDiff(string diffTitle, RepositoryFileInfo baseFile, RepositoryFileInfo file) {
      string diffToolTip = string.Format(Strings.VsDocumentsDiffViewerTooltip, baseFile.Title, file.Title);

      List<string> canonicalPaths = new List<string>(2);
      // A missing side is replaced by a new empty temp file and a placeholder title and is not
      // cached; the tooltip above was already built from the original titles.
      foreach (var fileInfo in new[] { baseFile, file }) {
        if (File.Exists(fileInfo.FilePath)) {
          canonicalPaths.Add(PathHelper.GetCanonicalFilePath(fileInfo.FilePath, true));
        }
        else {
          fileInfo.FilePath = Path.GetTempFileName();
          fileInfo.Title = "(Diff missing file)";
        }
      }

      var previousCookies = VsDocumentUtils.GetOpenedDocumentCookies();
      ShowDocumentDifferences(baseFile.FilePath, file.FilePath, diffTitle, diffToolTip, baseFile.Title, file.Title);
      var freshCookies = VsDocumentUtils.GetOpenedDocumentCookies();

      // Comparing document cookies before and after opening isolates newly opened documents. The
      // one whose tooltip matches is taken as the diff frame and cached under each existing file's
      // canonical path.
      freshCookies.ExceptWith(previousCookies); // contains a new cookie.

      foreach (uint cookie in freshCookies) {
        IVsWindowFrame diffFrame = VsDocumentUtils.GetFrameByCookie(cookie);
        if (diffFrame != null && VsDocumentUtils.GetDocumentToolTip(diffFrame) == diffToolTip) {
          foreach (string canonicalPath in canonicalPaths) {
            internalDiffFramesCache.Add(canonicalPath, diffFrame);
          }

          break;
        }
      }
    }

    /// <summary>
    /// Calls ShowDocumentDifferences by reflection on a shell service obtained by GUID, passing
    /// both paths, the caption, the tooltip, two labels, two nulls and a fixed option value.
    /// </summary>
    private static void ShowDocumentDifferences(string baseFile, string file, string diffTitle, string diffToolTip, string baseTitle, string title) {
      object[] args = new object[] {
        baseFile,
        file,
        diffTitle,
        diffToolTip,
        baseTitle,
        title,
        null,
        null,
        50u
      };

      object objShell = ServiceProvider.GlobalProvider.GetService(new Guid("000C101A-0000-0000-C000-000000000046"));
      MethodInfo minfo = objShell.GetType().GetMethod("ShowDocumentDifferences");

      minfo.Invoke(objShell, args);
    }

    private static void ExecuteCommand(string fileName, string paramsString) {
      // The process runs on a new thread, so ShowDiff returns without waiting; any error output is
      // then shown through SafeInvoker.
      Thread diffThread = new Thread(() => {
        ProcessExecutorParameters parameters = new ProcessExecutorParameters {
          Path = fileName,
          CommandStr = paramsString,
          ExitByEscape = true};
        ProcessExecutor.Execute(parameters);

        Action<string> showError = delegate(string s) { ErrorHelper.ShowError(s); };
        if (!string.IsNullOrEmpty(parameters.ErrorData)) {
          SafeInvoker.Invoke(showError, parameters.ErrorData);
        }
      });
      diffThread.Start();
    }
  }
}
