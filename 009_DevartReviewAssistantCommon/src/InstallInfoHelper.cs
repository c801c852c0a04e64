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

		private static string ReadInstallValue(string valueName)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DevartReview"))
				return key == null ? null : key.GetValue(valueName) as string;
		}
	}
}
