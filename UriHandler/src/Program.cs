/*
 * Forwards one command-line argument to a running Review Assistant instance over IPC and returns a
 * LaunchResult as the process exit code. Main turns the argument into either an activate command
 * or an open-URI command, then calls WaitForMutex. Only when that returns Success is the command
 * sent to the Visual Studio listener. The named mutex is shared by every launcher process and
 * created lazily on first access.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Devart.Common.Ipc;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;

static partial class SingleInstanceLauncher
{
    private static Mutex mutex;
    private static Mutex Mutex
    {
        get
        {
            // The mutex is created once and kept in the static field, so every later access reuses
            // the same handle.
            if (mutex == null)
            {
                mutex = new Mutex(false, UriHandlerMutexName);

                // Full control for the world SID lets processes running under other accounts open
                // the same named mutex.
                MutexSecurity security =
                    new MutexSecurity();
                MutexAccessRule mutexRule =
                    new MutexAccessRule(
                    new SecurityIdentifier(
                        WellKnownSidType.WorldSid, null),
                        MutexRights.FullControl,
                        AccessControlType.Allow);
                security.AddAccessRule(mutexRule);
                mutex.SetAccessControl(security);
            }
            return mutex;
        }
    }

    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "Debug")]
    [STAThread]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "UriHandler", Justification = "Process name")]
    static int Main(string[] args)
    {
        LaunchResult exitCode = LaunchResult.Success;
        // Zero or several arguments are treated like a malformed URI and get the same error box.
        if (args.Length != 1)
        {
            exitCode = LaunchResult.InvalidUri;
        }
        else
        {
            ReviewUriParser.Register();
            try
            {
                string uriString = args[0];
                // Surrounding double quotes are stripped, so an argument like "x" becomes x before
                // the comparison.
                string normalized = uriString.Trim(new char[] { '"' });
                IpcCommand command;
                if (string.Equals(normalized, UriHandlerActivateAction, StringComparison.OrdinalIgnoreCase))
                {
                    command = new IpcActivateCommand();
                }
                else
                {
                    // Percent-escapes are decoded before parsing; a string that still isn't a
                    // valid URI throws UriFormatException, which is handled below.
                    Uri uri = new Uri(Uri.UnescapeDataString(normalized));
                    command = new IpcOpenUriCommand(uri);
                }

                exitCode = WaitForMutex();
                if (exitCode == LaunchResult.Success)
                {
                    try
                    {
                        PipeIdentifier commandHandler = IpcService.Instance.GetCommandHandler(ListenerType.VisualStudio);
                        IpcCommandContainer container = new IpcCommandContainer(new IpcCommand[] { command });
                        IpcResult result = IpcService.Instance.Send(commandHandler, container, 20000, true);
                        // PipeNotFound is reported as an exit or crash; any other failure counts
                        // as a hang.
                        if (result != IpcResult.Success)
                        {
                            if (result == IpcResult.PipeNotFound)
                                exitCode = LaunchResult.ReviewAssistantExitsOrCrashes;
                            else
                                exitCode = LaunchResult.ReviewAssistantHangs;
                        }
                    }
                    catch (InvalidOperationException exc)
                    {
                        exitCode = LaunchResult.ReviewAssistantHangs;
                        MessageBox.Show(exc.Message, Resources.UriHandlerReviewAssistant, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (OperationCanceledException)
                    {
                        exitCode = LaunchResult.Cancelled;
                    }
                    catch (TimeoutException)
                    {
                        exitCode = LaunchResult.ReviewAssistantExitsOrCrashes;
                    }
                }
            }
            catch (UriFormatException)
            {
                exitCode = LaunchResult.InvalidUri;
            }
        }

        // Only InvalidUri produces a message here; other failures return their code silently.
        if (exitCode == LaunchResult.InvalidUri)
            MessageBox.Show(Resources.UriHandlerInvalidUri + Environment.NewLine + Resources.UriHandlerScheme,
                Resources.UriHandlerReviewAssistant, MessageBoxButtons.OK, MessageBoxIcon.Error);

        return (int)exitCode;
    }

    /// <summary>
    /// Waits one second, then asks the user whether to keep waiting. Cancel is the default button
    /// and returns Cancelled. Otherwise it waits up to 120000 ms, two minutes, and reports
    /// ReviewAssistantExitsOrCrashes on timeout.
    /// </summary>
    private static LaunchResult WaitForMutex()
    {
        try
        {
            if (!Mutex.WaitOne(1000, false))
            {
                if (DialogResult.Cancel == MessageBox.Show(Resources.UriHandlerMutexText, Resources.UriHandlerReviewAssistant, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2))
                    return LaunchResult.Cancelled;
            }
        }
        catch (AbandonedMutexException)
        {
            // An abandoned mutex is acquired by the throwing wait, so it is released before the
            // timed wait below.
            Mutex.ReleaseMutex();
        }

        try
        {
            return Mutex.WaitOne(120000, false) ? LaunchResult.Success : LaunchResult.ReviewAssistantExitsOrCrashes;
        }
        catch (AbandonedMutexException)
        {
            Mutex.ReleaseMutex();
            // The second abandon case retries with a 1 ms wait instead of another full timeout.
            return Mutex.WaitOne(1, false) ? LaunchResult.Success : LaunchResult.ReviewAssistantExitsOrCrashes;
        }
    }
}
