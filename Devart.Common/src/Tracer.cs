using System;
using System.IO;
using System.Globalization;

namespace Devart.Common {
  /// <summary>
  /// Provides methods for providing working information to log files.
  /// </summary>
  public static class Tracer {
    #region Fields and Properties
    private static bool firstErrorOccurred = false;
    private static bool isInitialized = false;
    private static string pathToLogFile = null;
    private static StreamWriter logStream;

    /// <summary>
    /// Occurs when first error in first opened log file occur.
    /// </summary>
    public static event EventHandler OnFirstError;

    /// <summary>
    /// Provides a path to opened log file.
    /// </summary>
    public static string PathToLogFile { get { return pathToLogFile; } }
    #endregion

    #region Interface
    /// <summary>
    /// Initializes Tracer with specific application information.
    /// </summary>
    /// <param name="appFolderPath">Path to application folder to store log file.</param>
    public static void Initialize(string appFolderPath) {
      // Logs live in a SessionLog subfolder; each session writes its own file with a new GUID
      // name, so runs never share a file.
      string dir = Path.Combine(appFolderPath, "SessionLog");

      try {
        if (!Directory.Exists(dir))
          Directory.CreateDirectory(dir);
        else {
          String backupfilePath;

          //получение всех логов
          string[] paths = Directory.GetFiles(dir, "*.log");
          FileInfo[] directories = Array.ConvertAll(paths, delegate(string path) { return new FileInfo(path); });

          //если логов слишком много, удаляем старые логи.
          if (directories.Length > 10) {
            // Sorted newest first, so indexes 10 and above are the oldest files; only those are
            // removed and the ten most recent remain.
            Array.Sort(directories, delegate(FileInfo file1, FileInfo file2) { return DateTime.Compare(file2.LastWriteTime, file1.LastWriteTime); });

            for (int i = 10; i < directories.Length; i++) {
              backupfilePath = directories[i].FullName + ".bak";

              // Each deletion is wrapped separately so a locked or vanished file does not stop
              // pruning of the rest.
              try {
                if (File.Exists(backupfilePath))
                  File.Delete(backupfilePath);
              } catch {
              }

              try {
                directories[i].Delete();
              } catch {
              }
            }
          }
        }

        // Any failure while creating the folder or file leaves isInitialized false, and every
        // later write silently does nothing.
        pathToLogFile = String.Format(CultureInfo.InvariantCulture, "{0}\\{1}.log", dir, Guid.NewGuid());
        logStream = File.CreateText(pathToLogFile);
        // AutoFlush keeps the file complete on disk if the process ends without calling Finish.
        logStream.AutoFlush = true;
        isInitialized = true;
      } catch {
      }
    }

    /// <summary>
    /// Releases resources related to log file, reset all internal information.
    /// </summary>
    public static void Finish() {
      if (isInitialized) {
        logStream.Close();
        isInitialized = false;
        // A session that logged no error deletes its file on close, so only logs of failed
        // sessions are kept.
        if (!firstErrorOccurred)
          try {
            File.Delete(pathToLogFile);
          } catch {
          }
      }
    }

    /// <summary>
    /// Writes a specific information to log file.
    /// </summary>
    /// <param name="text">Specific information to write to log file.</param>
    public static void WriteInfo(string text) {
      Write(text);
    }

    /// <summary>
    /// Writes a specific exception information to log file.
    /// </summary>
    /// <param name="exception">Exception information to write to log file.</param>
    public static void WriteError(Exception exception) {
      // The event fires at most once per process, since the flag is never reset, even by Finish.
      if (!firstErrorOccurred) {
        if (OnFirstError != null)
          OnFirstError(null, EventArgs.Empty);

        firstErrorOccurred = true;
      }

      Write(ExceptionInfoGenerator.GetExceptionInfo(exception));
    }
    #endregion

    #region Implementation
    private static void Write(string text) {
      if (!isInitialized)
        return;

      try {
        // The pattern adds Environment.NewLine after the text, so each entry is followed by a
        // blank line.
        logStream.WriteLine(@"{0} {1}{2}", DateTime.Now.ToString(@"[dd.MM.yyyy, HH:mm:ss]"), text, Environment.NewLine);
      } catch {
      }
    }
    #endregion
  }
}
