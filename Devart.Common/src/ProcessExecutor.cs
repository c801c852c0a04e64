/*
 * Runs an external program with a hidden window and redirected standard streams. Results go back
 * through ProcessExecutorParameters, which carries both the inputs and the Result, ErrorData and
 * ErrorLevel outputs. Execute builds a ProcessExecutor whose constructor runs the process to
 * completion, collecting text lines from asynchronous events, and then maps its cancel and timeout
 * flags to Result. BinaryExecute instead reads raw stdout bytes on a background thread while the
 * caller polls every 50 ms. Both share InitProcessStartInfo and ForgeFileNotFoundError.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Devart.Common {
  /// <summary>
  /// Holds the inputs and outputs of one run. The executor writes Result, ErrorData and ErrorLevel,
  /// so callers read them after the call returns.
  /// </summary>
  [CLSCompliant(true)]
  public class ProcessExecutorParameters {
    private string path;
    private string commandStr;
    private Encoding outputEncoding;
    private string workingDirectory;
    private bool exitByEscape;
    /// <summary>
    /// ';'-separated directories that are put ahead of the child's PATH and searched for the
    /// executable.
    /// </summary>
    private string pathVariable;
    /// <summary>
    /// Written as a single line, after which stdin is closed; null writes nothing. A null
    /// inputEncoding means UTF-8 without a byte order mark.
    /// </summary>
    private string standardInput;
    private Encoding inputEncoding;
    private ProcessExecutorResult result;
    /// <summary>
    /// Seconds; zero or less means no limit.
    /// </summary>
    private int timeOut;
    private string errorData;
    /// <summary>
    /// The process exit code. BinaryExecute leaves it unchanged after a cancel or timeout, and no
    /// path sets it after a launch failure.
    /// </summary>
    private int errorLevel;
    private string fileNotFoundErrorMessage;

    public ProcessExecutorParameters() {
    }

    public string Path {
      get { return path; }
      set { path = value; }
    }

    public string CommandStr {
      get { return commandStr; }
      set { commandStr = value; }
    }

    public Encoding OutputEncoding {
      get { return outputEncoding; }
      set { outputEncoding = value; }
    }

    public string WorkingDirectory {
      get { return workingDirectory; }
      set { workingDirectory = value; }
    }

    public bool ExitByEscape {
      get { return exitByEscape; }
      set { exitByEscape = value; }
    }

    public string PathVariable {
      get { return pathVariable; }
      set { pathVariable = value; }
    }

    public string StandardInput {
      get { return standardInput; }
      set { standardInput = value; }
    }

    public Encoding InputEncoding {
      get { return inputEncoding; }
      set { inputEncoding = value; }
    }

    public ProcessExecutorResult Result {
      get { return result; }
      set { result = value; }
    }

    public int TimeOut {
      get { return timeOut; }
      set { timeOut = value; }
    }

    public string ErrorData {
      get { return errorData; }
      set { errorData = value; }
    }

    public int ErrorLevel {
      get { return errorLevel; }
      set { errorLevel = value; }
    }

    public string FileNotFoundErrorMessage {
      get { return fileNotFoundErrorMessage; }
      set { fileNotFoundErrorMessage = value; }
    }
  }

  public partial class ProcessExecutor {
    private readonly StringBuilder errorBuffer;
    private readonly StringBuilder outputBuffer;
    private bool cancelled;
    private bool timeout;
    /// <summary>
    /// Set by the event handlers on every event, including the end-of-stream null. Once it is true
    /// the timeout check is skipped, so TimeOut only limits a process that has not yet produced any
    /// line.
    /// </summary>
    private bool dataReceived;

    /// <summary>
    /// Runs the process to completion; Execute reads the buffers and flags afterwards.
    /// </summary>
    private ProcessExecutor(ProcessExecutorParameters executorParameters) {
      ProcessStartInfo startInfo = InitProcessStartInfo(executorParameters);
      errorBuffer = new StringBuilder();
      outputBuffer = new StringBuilder();
      using (Process process = new Process()) {
        process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs eventArgs) {
          dataReceived = true;
          if (eventArgs.Data != null)
            outputBuffer.AppendLine(eventArgs.Data);
        };
        process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs eventArgs) {
          dataReceived = true;
          if (eventArgs.Data != null)
            errorBuffer.AppendLine(eventArgs.Data);
        };

        try {
          process.StartInfo = startInfo;
          process.Start();

          // Reading starts before stdin is written, so a child that writes first cannot fill a
          // pipe and stall the write.
          process.BeginOutputReadLine();
          process.BeginErrorReadLine();

          if (executorParameters.StandardInput != null) {
            // Disposing the writer closes stdin, so the child sees end of input.
            using (StreamWriter sw = new StreamWriter(process.StandardInput.BaseStream, executorParameters.InputEncoding ?? new UTF8Encoding(false))) {
              sw.WriteLine(executorParameters.StandardInput);
            }
          }

          int maxDuration;
          // Example: a TimeOut of 30 puts the deadline 30000 ms after the current TickCount.
          if (executorParameters.TimeOut > 0)
            maxDuration = Environment.TickCount + executorParameters.TimeOut * 1000;
          else
            maxDuration = int.MaxValue;

          // Process Running
          if (executorParameters.ExitByEscape || executorParameters.TimeOut > 0) {
            // Polls every 50 ms only when Escape or a timeout can end the run; otherwise
            // WaitForExit below simply blocks.
            while (!process.WaitForExit(50)) {
              if (executorParameters.ExitByEscape) {
                if (EscapeHelper.IsEscapePressed()) {
                  cancelled = true;
                  try {
                    process.Kill();
                  }
                  catch {
                    // If Kill fails, the constructor returns at once with the flag set and
                    // ErrorLevel untouched.
                    return;
                  }
                  break;
                }
              }
              if (!dataReceived) {
                if (Environment.TickCount > maxDuration) {
                  timeout = true;
                  errorBuffer.AppendLine(CreateProcessError(process));
                  try {
                    process.Kill();
                  }
                  catch {
                    return;
                  }
                  break;
                }
              }
            }
          }
          // This call also waits for the asynchronous readers to drain, so the buffers are
          // complete.
          process.WaitForExit();

          executorParameters.ErrorLevel = process.ExitCode;
        }
        catch (Exception exc) {
          executorParameters.Result = ProcessExecutorResult.Error;
          string _error = ForgeFileNotFoundError(exc, executorParameters);
          if (!string.IsNullOrEmpty(_error))
            errorBuffer.Append(_error);
          else
            throw;
        }
      }
    }

    /// <summary>
    /// Returns all stdout bytes. On cancel or timeout the process is killed and an empty array is
    /// returned with Result set. A failure on the reader thread is thrown as
    /// InvalidOperationException.
    /// </summary>
    public static byte[] BinaryExecute(ProcessExecutorParameters executorParameters) {
      BinaryExecuteState state = new BinaryExecuteState();
      state.Parameters = executorParameters;
      executorParameters.Result = ProcessExecutorResult.Ok;
      state.Output = new byte[0];
      state.Process = new Process();
      state.Error = null;
      bool infoSet = false;
      try {
        BinaryOutputReader reader = new BinaryOutputReader();
        reader.State = state;
        ProcessStartInfo startInfo = InitProcessStartInfo(executorParameters);
        state.Process.StartInfo = startInfo;

        state.Process.Start();

        reader.Monitor = new ReadingMonitor();
        Thread th = new Thread(reader.StartFillingBuffer);
        // Runs as a background thread so that an abandoned reader does not keep the application
        // alive.
        th.IsBackground = true;
        th.Start();

        if (executorParameters.StandardInput != null) {
          using (StreamWriter sw = new StreamWriter(state.Process.StandardInput.BaseStream, executorParameters.InputEncoding ?? new UTF8Encoding(false))) {
            sw.WriteLine(executorParameters.StandardInput);
          }
        }

        int maxDuration;
        if (executorParameters.TimeOut > 0)
          maxDuration = Environment.TickCount + executorParameters.TimeOut * 1000;
        else
          maxDuration = int.MaxValue;

        if (executorParameters.TimeOut > 0 || executorParameters.ExitByEscape) {
          // The loop ends when the reader finishes, which happens after stdout closes and the
          // process exits, or on an error.
          while (!th.Join(50)) {
            if (executorParameters.ExitByEscape) {
              if (EscapeHelper.IsEscapePressed()) {
                executorParameters.Result = ProcessExecutorResult.Cancelled;
                infoSet = true;
                try {
                  state.Process.Kill();
                }
                catch {
                }
                return new byte[0];
              }
            }
            // The monitor flag is never cleared, so the timeout fires only if no stdout block has
            // been read yet.
            if (!reader.Monitor.IsReadingInProgress()) {
              if (Environment.TickCount > maxDuration) {
                executorParameters.Result = ProcessExecutorResult.TimeOut;
                infoSet = true;
                executorParameters.ErrorData = CreateProcessError(state.Process);
                try {
                  state.Process.Kill();
                }
                catch {
                }
                return new byte[0];
              }
            }
          }
        }
        else {
          th.Join();
        }

        if (!infoSet)
          executorParameters.ErrorLevel = state.Process.ExitCode;
      }
      catch (Exception exc) {
        executorParameters.Result = ProcessExecutorResult.Error;
        string _error = ForgeFileNotFoundError(exc, executorParameters);
        if (!string.IsNullOrEmpty(_error))
          executorParameters.ErrorData = _error;
        else
          throw;
      }

      if (state.Error != null && !infoSet) {
        executorParameters.Result = ProcessExecutorResult.Error;
        throw new InvalidOperationException("Error while reading binary output", state.Error);
      }
      return state.Output;
    }

    public static StringReader Execute(ProcessExecutorParameters executorParameters) {
      // Reset first so Result reflects only this run. The constructor may set Error, and the flags
      // below override it, with cancellation taking precedence over timeout.
      executorParameters.Result = ProcessExecutorResult.Ok;
      ProcessExecutor pe = new ProcessExecutor(executorParameters);
      if (pe.errorBuffer.Length > 0)
        executorParameters.ErrorData = pe.errorBuffer.ToString();
      else
        executorParameters.ErrorData = null;

      if (pe.cancelled)
        executorParameters.Result = ProcessExecutorResult.Cancelled;
      else if (pe.timeout)
        executorParameters.Result = ProcessExecutorResult.TimeOut;

      return new StringReaderEx(pe.outputBuffer.ToString());
    }

    /// <summary>
    /// Treats a Win32Exception with native code 2, or any InvalidOperationException, as a missing
    /// program unless Path exists; in that case null tells the caller to rethrow. With no custom
    /// message the result is "Application X does not exist". With one, the Win32 case returns it
    /// alone, and otherwise it follows the exception text in parentheses.
    /// </summary>
    private static string ForgeFileNotFoundError(Exception exc, ProcessExecutorParameters executorParameters) {
      string errDescription = exc.Message ?? string.Empty;

      Win32Exception win32Ex = exc as Win32Exception;
      bool isFileNotFound = win32Ex != null && win32Ex.NativeErrorCode == 2;
      if (isFileNotFound)
        errDescription = string.Empty;
      else
        isFileNotFound = exc is InvalidOperationException;

      if (isFileNotFound) {
        try {
          if (File.Exists(executorParameters.Path))
            return null;
        }
        catch {}

        if (string.IsNullOrEmpty(executorParameters.FileNotFoundErrorMessage))
          return string.Format("Application {0} does not exist", executorParameters.Path);
        else if (string.IsNullOrEmpty(errDescription))
          return executorParameters.FileNotFoundErrorMessage;
        else
          return string.Format("{0} ({1})", errDescription, executorParameters.FileNotFoundErrorMessage);
      }
      return null;
    }

    /// <summary>
    /// Only the executable's file name appears, formatted with the invariant culture.
    /// </summary>
    private static string CreateProcessError(Process process) {
      return string.Format(CultureInfo.InvariantCulture, "Process {0} is aborted by timeout", Path.GetFileName(process.StartInfo.FileName));
    }

    private static ProcessStartInfo InitProcessStartInfo(ProcessExecutorParameters executorParameters) {
      ProcessStartInfo startInfo = new ProcessStartInfo();
      if (!string.IsNullOrEmpty(executorParameters.WorkingDirectory))
        startInfo.WorkingDirectory = executorParameters.WorkingDirectory;
      string executablePath = executorParameters.Path;
      // Example: a PathVariable of " C:\tools " becomes "C:\tools;" ahead of the inherited PATH.
      // When Path does not exist as given, its file name is looked up via GetFullPath, first from
      // the current directory and then in these entries, falling back to Path.
      if (executorParameters.PathVariable != null) {
        string pathVariable = executorParameters.PathVariable.Trim();
        if (pathVariable.Length > 0) {
          if (pathVariable[pathVariable.Length - 1] != ';')
            pathVariable += ';';
          startInfo.EnvironmentVariables["PATH"] = pathVariable + startInfo.EnvironmentVariables["PATH"];
        }
        if (!File.Exists(executorParameters.Path))
          executablePath = PathHelper.GetFullPath(Path.GetFileName(executablePath), pathVariable) ?? executablePath;
      }
      startInfo.FileName = executablePath;
      startInfo.Arguments = executorParameters.CommandStr;

      startInfo.ErrorDialog = false;
      startInfo.RedirectStandardError = true;
      startInfo.StandardOutputEncoding = executorParameters.OutputEncoding;
      startInfo.StandardErrorEncoding = executorParameters.OutputEncoding;
      startInfo.RedirectStandardInput = true;
      startInfo.RedirectStandardOutput = true;
      startInfo.UseShellExecute = false;
      startInfo.WindowStyle = ProcessWindowStyle.Hidden;
      startInfo.CreateNoWindow = true;
      return startInfo;
    }

    /// <summary>
    /// Shared between the calling thread and the reader thread. Output starts as an empty array, so
    /// a failed read still returns one.
    /// </summary>
    private sealed class BinaryExecuteState {
      public byte[] Output;
      public Process Process;
      public Exception Error;
      public ProcessExecutorParameters Parameters;
    }

    private sealed partial class BinaryOutputReader {
      public BinaryExecuteState State;
      public ReadingMonitor Monitor;

      public void StartFillingBuffer() {
        try {
          Process process = State.Process;
          // stderr is drained concurrently so that a child filling that pipe cannot block while
          // stdout is read here.
          Task<string> error = process.StandardError.ReadToEndAsync();
          using (MemoryStream buffer = new MemoryStream()) {
            byte[] block = new byte[4096];
            int count;
            while ((count = process.StandardOutput.BaseStream.Read(block, 0, block.Length)) > 0) {
              Monitor.SetReading();
              buffer.Write(block, 0, count);
            }
            State.Output = buffer.ToArray();
          }
          process.WaitForExit();
          // Runs after WaitForExit, so ErrorData gets the complete stderr text; an empty stream
          // leaves ErrorData as it was.
          if (error.Result.Length > 0)
            State.Parameters.ErrorData = error.Result;
        }
        catch (Exception exc) {
          // Captured for the calling thread, which wraps and throws it once the reader has
          // finished.
          State.Error = exc;
        }
      }
    }

    private sealed partial class ReadingMonitor {
      /// <summary>
      /// Set once by the reader and polled by the caller; the lock makes the write visible across
      /// threads.
      /// </summary>
      private bool reading;

      public void SetReading() {
        lock (this)
          reading = true;
      }

      public bool IsReadingInProgress() {
        lock (this)
          return reading;
      }
    }
  }
}
