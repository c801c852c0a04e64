/*
 * Shows an error-report dialog for exceptions raised in the extension, filling it with a
 * plain-text report built from the exception, the loaded assemblies, OS, hardware and process
 * details. HandleException is the entry point. It skips a caller/exception pair already seen in
 * this session, fills the dialog through GetErrorReport, and on confirmation calls SendException,
 * which mails the report or offers to save it to a file. A failed send re-enters HandleException
 * without a caller, so the dialog reappears, and a restart follows if the dialog asks for one. The
 * instance members only forward IOperationFailedProvider calls to the static ones.
 */
namespace Devart.ReviewAssistant
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows;

	using Devart.Common;
	using Devart.ReviewAssistant.Common;
	using Devart.ReviewAssistant.View;

	using Microsoft.Win32;

	using NativeMethods = Devart.Common.NativeMethods;
	#endregion

	public class VsOperationFailedProvider: IOperationFailedProvider
	{
		public VsOperationFailedProvider()
		{
		}

		#region Nested Types

		/// <summary>
		/// Identity of a reported failure: caller text, exception message and exception type, with
		/// a null caller or message treated as empty. List.Contains uses this IEquatable Equals, so
		/// keys compare by value and HandleException can detect repeats.
		/// </summary>
		private sealed class FailureKey : IEquatable<FailureKey>
		{
			private readonly string callerPath;
			private readonly string exceptionMessage;
			private readonly Type exceptionType;

			public FailureKey(string callerPath, Exception ex)
			{
				this.callerPath = callerPath ?? string.Empty;
				this.exceptionMessage = ex.Message ?? string.Empty;
				this.exceptionType = ex.GetType();
			}

			public override int GetHashCode()
			{
				// XOR of the three field hashes; keys that are equal under Equals compare the same
				// three fields, so they always hash alike.
				return this.callerPath.GetHashCode() ^ this.exceptionMessage.GetHashCode() ^ this.exceptionType.GetHashCode();
			}

			public bool Equals(FailureKey other)
			{
				return this.callerPath == other.callerPath && this.exceptionMessage == other.exceptionMessage && this.exceptionType == other.exceptionType;
			}
		}

		#endregion

		#region Private Constants

		private const uint TokenQuery = 8;

		/// <summary>
		/// A newline followed by 25 '=' characters; every report section is framed by header and
		/// this separator.
		/// </summary>
		private static readonly string headerSeparator = Environment.NewLine + string.Empty.PadRight(25, '=');
		/// <summary>
		/// Begins with headerSeparator, so a section reads as separator line, title line, then the
		/// separator appended after it.
		/// </summary>
		private static readonly string header = headerSeparator + Environment.NewLine + "Review Assistant below v3.7.521";

		#endregion

		#region Other Data

		/// <summary>
		/// Keys of failures already shown; entries are only ever added, so a given caller/exception
		/// pair produces one dialog per session.
		/// </summary>
		private static List<FailureKey> reportedFailures = new List<FailureKey>();

		#endregion

		#region Public Methods

		public static void TraceException(Exception exception)
		{
			Tracer.WriteError(exception);
		}

		public static void HandleException(Exception ex)
		{
			HandleException(ex, null);
		}

		public static void HandleException(ErrorInfo errorInfo)
		{
			HandleException(errorInfo.Exception, errorInfo.Caller);
		}

		public static void HandleException(Exception ex, string caller)
		{
			// A null or empty caller bypasses the repeat check, so such exceptions show the dialog
			// every time.
			if (!string.IsNullOrEmpty(caller))
			{
				FailureKey item = new FailureKey(caller, ex);
				if (reportedFailures.Contains(item))
				{
					return;
				}
				else
				{
					reportedFailures.Add(item);
				}
			}

			ErrorReportWindow dialog = new ErrorReportWindow();
			dialog.Owner = Application.Current.MainWindow;
			dialog.ErrorContent = GetErrorReport(ex).ToString();
			bool? result = DialogHelper.ShowDialog(dialog, false);
			// Only an explicit true (the user confirmed) leads to sending; false and null skip it.
			if (result != null && result == true)
			{
				if (!SendException(dialog.AdditionalInfo, dialog.ErrorContent))
				{
					// A failed send shows the dialog again for the same exception; no caller is
					// passed, so the repeat check can't suppress it, and this repeats until
					// sending succeeds or the user declines.
					HandleException(ex);
				}
			}

			// Checked after any send attempt, whatever the dialog result was.
			if (dialog.NeedRestart)
			{
				Restart();
			}
		}

		#endregion

		#region IOperationFailedProvider Members

		void IOperationFailedProvider.TraceException(Exception exception)
		{
			TraceException(exception);
		}

		void IOperationFailedProvider.HandleException(Exception ex)
		{
			HandleException(ex, null);
		}

		void IOperationFailedProvider.HandleException(Exception ex, string caller)
		{
			HandleException(ex, caller);
		}

		#endregion

		#region Private Methods

		private static void Restart()
		{
			string commandLine = Environment.CommandLine;
			// Index just past the executable part of the command line: one past the closing quote
			// for a quoted path, otherwise one past the first space. For "C:\a b\x.exe" /x the
			// closing quote is at 13, giving 14, so the path keeps its quotes and the arguments
			// are " /x".
			int processArgsStart = (commandLine.StartsWith("\"") ? commandLine.IndexOf('"', 1) : commandLine.IndexOf(' ')) + 1;

			string startFilePath = commandLine.Substring(0, processArgsStart);
			string commandLineArgs = commandLine.Substring(processArgsStart);
			Process.Start(startFilePath, commandLineArgs);
			// Launches the new instance first, then ends this process at once with exit code 0
			// through TerminateProcess.
			UnsafeNativeMethods.TerminateProcess(UnsafeNativeMethods.GetCurrentProcess(), 0);
		}

		private static bool SendException(string additionalInfo, string mailBody)
		{
			#region Error Report MailBody
			// Puts the user's extra text above the report under its own heading; an empty string
			// leaves the body as it was.
			if (!string.IsNullOrEmpty(additionalInfo))
			{
				mailBody = mailBody.Insert(0, string.Format(CultureInfo.CurrentCulture,
@"AdditionalInfo
----------------------
{0}
" + Environment.NewLine, additionalInfo, Environment.NewLine));
			}
			#endregion

			string mailTo = string.Format(CultureInfo.CurrentCulture, "{0}", ProductInfo.Instance.Email);
			string mailFrom = string.Format(CultureInfo.CurrentCulture, "{0}", ProductInfo.Instance.CompanyName);
			string mailSubject = string.Format(CultureInfo.CurrentCulture, "Review Assistant below v3.7.521, BugReport", ProductInfo.Instance.ProductName);

			// When mailing fails, the report can only leave the machine through a file the user
			// saves; the message adds the elevation state when it can be told.
			if (!SendMail.Send(mailTo, mailFrom, mailSubject, mailBody, null, IntPtr.Zero))
			{
				StringBuilder builder = new StringBuilder(
@"Review assistant can't send a report automatically.
Please, send this information to support manually
");

				bool? elevated = IsProcessElevated();
				// null means elevation couldn't be determined, so the Elevation block is left out.
				if (elevated != null)
				{
					builder.Append(
@"Elevation
");
					builder.Append(elevated.Value ? "Process is running as Administrator.\r\n" : "Process is not running as Administrator.\r\n");
					builder.Append(
@"
"
						);
				}

				builder.Append(
@"Do you want to save file?");

				MessageBoxResult result = MessageBox.Show(builder.ToString(), "Review Assistant", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
				if (result == MessageBoxResult.Yes)
				{
					SaveFileDialog dlg = new SaveFileDialog();
					dlg.FileName = "Document";
					dlg.Filter = "Text files (.txt)|*.txt|All files (*.*)|*.*";
					dlg.FilterIndex = 1;
					dlg.Title = "Please choose a name for the file to save the review assistant error report";
					bool? filePathResult = dlg.ShowDialog();
					if (filePathResult != null && filePathResult == true)
					{
						try
						{
							// false makes the writer overwrite an existing file instead of
							// appending to it.
							using (StreamWriter writer = new StreamWriter(dlg.FileName, false))
							{
								writer.Write(mailBody);
							}
						}
						catch (Exception ex)
						{
							// A save failure is shown, but the contact page below is still opened.
							MessageWindow.Show(string.Format("Failed to save the file to {0}.", dlg.FileName), MessageIconType.Error, ex.Message);
						}


						try
						{ 
							MiscUtils.OpenLink(ProductInfo.Instance.DevartContactPage);
							// Opening the contact page counts as success even if the file save
							// failed; false comes back only when the user declines, cancels the
							// file dialog or the link can't be opened, and HandleException then
							// shows its dialog again.
							return true;
						}
						catch (Exception ex)
						{
							MessageWindow.Show(string.Format("Failed to launch URL {0}.", ProductInfo.Instance.DevartContactPage), MessageIconType.Error, ex.Message);
						}
					}
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whether the process token is elevated, or null when that can't be told: before
		/// OS major version 6, when the process or token handle can't be obtained, when
		/// GetTokenInformation fails or reports a size other than TOKEN_ELEVATION's, or on any
		/// exception, which is traced.
		/// </summary>
		private static bool? IsProcessElevated()
		{
			try
			{
				if (Environment.OSVersion.Version.Major < 6)
				{
					return null;
				}

				bool success = false;
				IntPtr tokenHandle = IntPtr.Zero;
				IntPtr currentProcessHandle = UnsafeNativeMethods.GetCurrentProcess();
				if (currentProcessHandle == IntPtr.Zero)
				{
					return null;
				}

				success = UnsafeNativeMethods.OpenProcessToken(currentProcessHandle, TokenQuery, out tokenHandle);
				if (!success)
				{
					return null;
				}

				try
				{
					NativeMethods.TOKEN_ELEVATION elevation = new NativeMethods.TOKEN_ELEVATION();
					elevation.TokenIsElevated = 0;
					uint dwReturnLength = 0;
					int dwSize = Marshal.SizeOf(elevation);
					// Unmanaged buffer for the API to fill; the inner finally frees it, while the
					// outer finally closes the token handle.
					IntPtr elevationPtr = Marshal.AllocHGlobal(dwSize);
					try
					{
						Marshal.StructureToPtr(elevation, elevationPtr, true);
						success = UnsafeNativeMethods.GetTokenInformation(tokenHandle, NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevation, elevationPtr,
							(uint)dwSize, out dwReturnLength);
						if (!success || dwSize != dwReturnLength)
						{
							return null;
						}

						elevation = (NativeMethods.TOKEN_ELEVATION)Marshal.PtrToStructure(elevationPtr, typeof(NativeMethods.TOKEN_ELEVATION));
					}
					finally
					{
						Marshal.FreeHGlobal(elevationPtr);
					}

					return (elevation.TokenIsElevated != 0);
				}
				finally
				{
					UnsafeNativeMethods.CloseHandle(tokenHandle);
				}
			}
			catch (Exception ex)
			{
				TraceException(ex);
			}

			return null;
		}

		/// <summary>
		/// Sections are appended in a fixed order: description, exception, assemblies, OS and
		/// hardware, then process. The 10000 capacity is only a starting size.
		/// </summary>
		private static string GetErrorReport(Exception ex)
		{
			StringBuilder builder = new StringBuilder(10000);

			GetDescription(builder);
			GetExceptionInfo(builder, ex);
			GetAssembliesInfo(builder);
			GetOSInfo(builder);
			GetProcessInfo(builder);

			return builder.ToString();
		}

		private static void GetDescription(StringBuilder builder)
		{
			// GetCallingAssembly returns the assembly whose code called this method.
			Assembly executingAssembly = Assembly.GetCallingAssembly();
			string HostExePath = Process.GetCurrentProcess().MainModule.ModuleName;
			string ide = "Microsoft Visual Studio";
			// TrimStart with an empty array trims whitespace, which drops header's leading
			// newline, so its separator follows the first one on the same line, with the title on
			// the next.
			builder.AppendFormat(
@"{1} {0}
{2}
", header.TrimStart(new char[0]), headerSeparator, Environment.NewLine
);
			if (!string.IsNullOrEmpty(HostExePath))
				builder.Append("Location of " + HostExePath + Environment.NewLine);
			if (!string.IsNullOrEmpty(ide))
				builder.Append("Location of " + ide + Environment.NewLine);
			builder.Append("ReviewAssistant" + Environment.NewLine);
			builder.Append(executingAssembly.FullName);
			builder.Append(Environment.NewLine);
			builder.Append(executingAssembly.Location);
			builder.Append(@" is a 
");
			builder.Append(executingAssembly.GlobalAssemblyCache.ToString());
			builder.Append(Environment.NewLine);
			builder.Append("Version ");
			builder.Append(Environment.Version);
		}

		private static void GetExceptionInfo(StringBuilder builder, Exception ex)
		{
			builder.AppendFormat("{0} {1}" + Environment.NewLine + "{2}" + Environment.NewLine,
				Environment.NewLine, header, headerSeparator
			);
			ExceptionInfoGenerator.GenerateExceptionInfo(builder, ex);
		}

		private static void GetAssembliesInfo(StringBuilder builder)
		{
			builder.AppendFormat("{0} {1}" + Environment.NewLine + "{2}" + Environment.NewLine,
				Environment.NewLine, header, headerSeparator
			);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				AssemblyName assemblyName = a.GetName();

				builder.AppendFormat("Assembly {0}, version '{1}'" + Environment.NewLine + "at {2}{3}", assemblyName.FullName, assemblyName.Version,
					(assemblyName.CodeBase ?? string.Empty).Replace("file:///", string.Empty), Environment.NewLine
				);
			}
		}

		private static void GetOSInfo(StringBuilder builder)
		{
			builder.AppendFormat("{0} {1}" + Environment.NewLine + "{2}" + Environment.NewLine,
				Environment.NewLine, header, headerSeparator
			);

			GetEnvironmentInfo(builder);

			builder.Append(Environment.NewLine);
			// Only the first processor's name goes on the Machine line; GetEnvironmentInfo lists
			// every CPU.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(
					@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
			if (key != null)
			{
				builder.Append("Machine: " + key.GetValue("ProcessorNameString") + Environment.NewLine);
				key.Close();
			}
			builder.Append("OS: " + Environment.OSVersion + Environment.NewLine);
			if (Environment.OSVersion.Version.Major >= 6)
			{
				string uacSettings = "Undefined";
				key = Registry.LocalMachine.OpenSubKey(
					@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System");
				if (key != null)
				{
					// EnableLUA 0 means off and 1 means on, and any other value is flagged; a
					// missing key or value leaves Undefined.
					object value = key.GetValue("EnableLUA");
					if (value != null)
					{
						if (value.ToString() == "0")
						{
							uacSettings = "Turned Off";
						}
						else if (value.ToString() == "1")
						{
							uacSettings = "Turned On";
						}
						else
						{
							uacSettings = "Unexpected Value";
						}
					}
					key.Close();
				}
				builder.Append("UAC Settings: " + uacSettings + Environment.NewLine);

				GetTokenElevationInfo(builder);
			}
		}

		/// <summary>
		/// Appends the token elevation type of this process (default, full or limited), or a line
		/// saying why it can't be read.
		/// </summary>
		private static void GetTokenElevationInfo(StringBuilder builder)
		{
			IntPtr tokenHandle = IntPtr.Zero;
			Process currentProcess = Process.GetCurrentProcess();
			IntPtr hProcess = IntPtr.Zero;
			try
			{
				hProcess = currentProcess.Handle;
				// A zero handle is turned into an InvalidOperationException, so it takes the same
				// reporting path as a failing Handle getter.
				if (hProcess == IntPtr.Zero)
				{
					throw new InvalidOperationException("Property 'Handle' != IntPtr.Zero is required to get the process Token elevation type.");
				}
			}
			catch (NotSupportedException ex)
			{
				builder.AppendFormat("The token elevation type of the current process can't be defined: {0} {1}", ex.Message, Environment.NewLine);
				return;
			}
			catch (InvalidOperationException ex)
			{
				builder.AppendFormat("The token elevation type of the current process can't be defined: {0} {1}", ex.Message, Environment.NewLine);
				return;
			}

			if (!UnsafeNativeMethods.OpenProcessToken(hProcess, TokenQuery, out tokenHandle))
			{
				builder.AppendLine("Failed to obtain the process Token handle.");
				return;
			}

			NativeMethods.TOKEN_ELEVATION_TYPE elevationType = NativeMethods.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
			// The elevation type is read as a 32-bit value, so the buffer size and the expected
			// returned size are both the size of an int.
			uint elevationSize = (uint)Marshal.SizeOf(typeof(int));
			uint elevationResultSize;
			IntPtr pElevationType = Marshal.AllocHGlobal((int)elevationSize);
			try
			{
				bool success = UnsafeNativeMethods.GetTokenInformation(tokenHandle,
					NativeMethods.TOKEN_INFORMATION_CLASS.TokenElevationType,
					pElevationType,
					elevationSize,
					out elevationResultSize);
				if (!success || elevationSize != elevationResultSize)
				{
					builder.AppendLine("Failed to obtain the process Token elevation type.");
				}
				else
				{
					elevationType = (NativeMethods.TOKEN_ELEVATION_TYPE)Marshal.ReadInt32(pElevationType);
					string elevationFriendlyName = "TokenElevationTypeDefault";
					// Any value other than full or limited is reported as default.
					if (elevationType == NativeMethods.TOKEN_ELEVATION_TYPE.TokenElevationTypeFull)
					{
						elevationFriendlyName = "TokenElevationTypeFull";
					}
					else if (elevationType == NativeMethods.TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited)
					{
						elevationFriendlyName = "TokenElevationTypeLimited";
					}

					builder.AppendLine("Process Token elevation type: " + elevationFriendlyName);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pElevationType);
			}
		}

		private static void GetEnvironmentInfo(StringBuilder builder)
		{
			Version osVersion = Environment.OSVersion.Version;
			NativeMethods.SYSTEMINFO sysInfo = new NativeMethods.SYSTEMINFO();
			// True from OS version 5.1 on, where the WOW64 check is tried.
			bool checkForArch64 =
				((osVersion.Major > 5) ||
				((osVersion.Major == 5) && (osVersion.Minor >= 1)))
				;

			bool isWow64 = checkForArch64;
			// Inside WOW64 a 32-bit process sees emulated system info, so the native call reports
			// the machine's real architecture; otherwise GetSystemInfo fills sysInfo below.
			if (checkForArch64 && UnsafeNativeMethods.IsWow64Process(System.Diagnostics.Process.GetCurrentProcess().Handle, ref isWow64))
			{
				if (isWow64)
				{
					builder.Append("Running as a 32 bit process on a 64 bit OS." + Environment.NewLine);
					UnsafeNativeMethods.GetNativeSystemInfo(ref sysInfo);
				}
			}

			if (!isWow64)
			{
				UnsafeNativeMethods.GetSystemInfo(ref sysInfo);
			}

			// Indexed by wProcessorArchitecture; the trailing comments give each entry's index.
			string[] processorArch = new string[] {
				"x86",							//  0
				"MIPS R",						//  1
				"Alpha",						//  2
				"PPC ",							//  3
				"Unknown Processor (SHx)",		//  4
				"ARM ",							//  5
				"Intel Itanium",				//  6
				"x64",							//  7
				"Unknown Processor (IA64)",		//  8
				"Unknown Processor (unidentified32)",			//  9
				"Unknown Processor (unidentified64)",			// 10
			};

			builder.Append("Processor architecture: ");
			// A value inside the table prints its entry, 0xFFFF prints Unknown and anything else
			// prints the raw number: 0 gives x86 and 20 gives 20.
			if (sysInfo.wProcessorArchitecture >= 0 && sysInfo.wProcessorArchitecture < processorArch.Length)
			{
				builder.Append(processorArch[sysInfo.wProcessorArchitecture]);
			}
			else
				if (sysInfo.wProcessorArchitecture == ushort.MaxValue)
			{
				builder.Append("Unknown");
			}
			else
			{
				builder.Append(sysInfo.wProcessorArchitecture);
			}
			builder.AppendFormat("\r\n" + "Number of Processors: {0}" + Environment.NewLine,
				sysInfo.dwNumberOfProcessors, Environment.NewLine);

			RegistryKey cpuRoot = Registry.LocalMachine.OpenSubKey(
				@"HARDWARE\DESCRIPTION\System\CentralProcessor");
			if (cpuRoot != null)
			{
				// CPU subkeys are named 0, 1, 2 and so on, so the loop stops at the first missing
				// number.
				for (int i = 0; ; i++)
				{
					RegistryKey cpu = cpuRoot.OpenSubKey(i.ToString());
					if (cpu == null)
					{
						break;
					}

					builder.AppendFormat("CPU {0}: {1}, {2} MHz" + Environment.NewLine,
						cpu.GetValue("ProcessorNameString"),
						cpu.GetValue("~Mhz"),
						Environment.NewLine
					);
					cpu.Close();
				}

				cpuRoot.Close();
			}

			builder.Append(Environment.NewLine);

			ulong totalPhys = 0;
			ulong availPhys = 0;

			// GlobalMemoryStatusEx needs dwLength set to the struct size before the call, and
			// older systems use GlobalMemoryStatus instead; if the Ex call fails, both figures
			// stay 0.
			if (osVersion.Major >= 5)
			{
				NativeMethods.MEMORYSTATUSEX stat = new NativeMethods.MEMORYSTATUSEX();
				stat.dwLength = (uint)Marshal.SizeOf(stat);
				if (UnsafeNativeMethods.GlobalMemoryStatusEx(ref stat))
				{
					totalPhys = stat.ullTotalPhys;
					// The page-file figure is what the report prints under the CommitLimit label.
					availPhys = stat.ullAvailPageFile;
				}
			}
			else
			{
				NativeMethods.MEMORYSTATUS stat = new NativeMethods.MEMORYSTATUS();
				UnsafeNativeMethods.GlobalMemoryStatus(ref stat);
				totalPhys = stat.dwTotalPhys;
				availPhys = stat.dwAvailPageFile;
			}

			// Shifting right by 20 divides by 1,048,576, giving whole megabytes: 8589934592 bytes
			// prints 8192.
			builder.AppendFormat("RAM (MB): {0}", totalPhys >> 20);
			builder.Append(Environment.NewLine);
			builder.AppendFormat("CommitLimit (MB): {0}", availPhys >> 20);
			builder.Append(Environment.NewLine);
		}

		private static void GetProcessInfo(StringBuilder builder)
		{
			Process p = Process.GetCurrentProcess();
			int processesByName = 0;
			try
			{
				// Counts processes that share this process's name, this one included; an exception
				// leaves 0, which sends the count to the native enumeration below.
				Process[] processesByNameArray = Process.GetProcessesByName(p.ProcessName);
				if (processesByNameArray != null)
				{
					processesByName = processesByNameArray.Length;
				}
			}
			catch (InvalidOperationException) { }

			if (processesByName == 0)
			{
				try
				{
					IList<Process> processes = GetProcessesByName();
					if (processes != null)
					{
						processesByName = processes.Count;
					}
				}
				catch { }
			}

			builder.Append(Environment.NewLine);
			// Zero only when both counting methods failed or found nothing.
			if (processesByName > 0)
			{
				builder.Append("Instances of this application running on this machine: " + processesByName);
			}
			else
			{
				builder.Append("There is no other instance running on this machine.");
			}

			builder.Append(Environment.NewLine);
			builder.Append("Thread Culture: " + CultureInfo.CurrentCulture.EnglishName);
			builder.Append(Environment.NewLine);
			builder.Append("Start Time: ");
			try
			{
				// Invariant formatting keeps report times the same whatever the user's culture;
				// StartTime can throw when the process start time can't be read.
				builder.Append(p.StartTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
			}
			catch (InvalidOperationException)
			{
				builder.Append("Not Available.");
			}
			builder.Append(Environment.NewLine);
			builder.Append("Report Time: " + DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
		}

		private static IList<Process> GetProcessesByName()
		{
			// 500 four-byte ids make the 2000-byte buffer passed to EnumProcesses; cbNeeded comes
			// back in bytes, so dividing by 4 gives the ids filled: 480 bytes means 120 ids.
			uint[] pids = new uint[500];
			uint cbNeeded;
			if (!UnsafeNativeMethods.EnumProcesses(pids, 2000, out cbNeeded))
			{
				return null;
			}

			List<Process> processes = new List<Process>();

			cbNeeded /= 4;
			for (int idx = 0; idx < cbNeeded; idx++)
			{
				try
				{
					// Ids 0 and 1 are skipped; processes that can't be opened are traced and left
					// out.
					if (pids[idx] > 1)
					{
						processes.Add(Process.GetProcessById((int)pids[idx]));
					}
				}
				catch (Win32Exception ex)
				{
					Tracer.WriteError(ex);
				}
			}

			string processPath = Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
			// Walks backwards so RemoveAt never shifts entries still to be visited. A process
			// stays only when its main module file name equals processPath, ignoring case; one
			// whose module can't be read is dropped.
			for (int idx = processes.Count - 1; idx >= 0; idx--)
			{
				try
				{
					string processOtherPath = processes[idx].MainModule.FileName;
					if (string.Compare(processPath, processOtherPath, StringComparison.InvariantCultureIgnoreCase) != 0)
					{
						processes.RemoveAt(idx);
					}
				}
				catch (Win32Exception ex)
				{
					Tracer.WriteError(ex);
					processes.RemoveAt(idx);
				}
			}

			// An empty list comes back as null, which the caller treats like a failed enumeration.
			if (processes.Count == 0)
			{
				return null;
			}

			return processes;
		}

		#endregion
	}
}
