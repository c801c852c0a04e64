using System;
using System.IO;
using Microsoft.Win32;

namespace Devart.ReviewAssistant.Common
{
	/// <summary>
	/// Where and which version of the product is installed, as the installer writes it to
	/// HKLM\SOFTWARE\DevartReview; without that key, the folder and version of this assembly.
	/// </summary>
	public static class InstallInfoHelper
	{
		public static string ReviewAssistantInstallLocation
		{
			get { return ReadInstallValue("InstallLocation") ?? Path.GetDirectoryName(typeof(InstallInfoHelper).Assembly.Location); }
		}

		public static string ReviewAssistantVersion
		{
			get { return ReadInstallValue("Version") ?? typeof(InstallInfoHelper).Assembly.GetName().Version.ToString(); }
		}

		/// <summary>
		/// The folder of Code Compare, the diff tool of the same maker, as its installer writes it
		/// to HKLM\SOFTWARE\Devart\CodeCompare; null when it is not installed.
		/// </summary>
		public static string CodeCompareInstallLocation
		{
			get { return ReadInstallValue(@"SOFTWARE\Devart\CodeCompare", "InstallLocation"); }
		}

		public static bool IsCodeCompareInstalled()
		{
			string location = CodeCompareInstallLocation;
			return !string.IsNullOrEmpty(location) && File.Exists(Path.Combine(location, "Devart.CodeCompare.Commands.exe"));
		}

		/// <summary>
		/// Whether Code Compare is integrated into the IDE, so that the IDE's diff windows are its own.
		/// </summary>
		public static bool IsCodeCompareIntegrated()
		{
			return IsCodeCompareInstalled() && ReadInstallValue(@"SOFTWARE\Devart\CodeCompare", "VSIntegration") == "1";
		}

		private static string ReadInstallValue(string valueName)
		{
			return ReadInstallValue(@"SOFTWARE\DevartReview", valueName);
		}

		private static string ReadInstallValue(string keyName, string valueName)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
				return key == null ? null : key.GetValue(valueName) as string;
		}
	}
}
