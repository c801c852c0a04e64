/*
 * Holds the fixed locations the product uses: a config folder name, a default port, a registry key
 * path, shared and per-user application data folders, and the install folder, all computed once
 * during type initialization.
 */
using System;
using System.Globalization;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
	public static class ProductPaths
	{
		public static readonly string ConfigFolderName = @"DevartReview";
		public static readonly int DefaultPort = 85;
		/// <summary>
		/// Static initializers run in declaration order, so ConfigFolderName must stay above the
		/// fields that read it.
		/// </summary>
		public static readonly string RegistryKey = @"SOFTWARE\" + ConfigFolderName;
		public static readonly string CommonAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			string.Format(CultureInfo.InvariantCulture, @"Devart\{0}", ConfigFolderName));
		public static readonly string ProgramFilesAppFolder = InstallInfoHelper.ReviewAssistantInstallLocation;
		public static readonly string UserAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
			string.Format(CultureInfo.InvariantCulture, @"Devart\{0}", ConfigFolderName));

		/// <summary>
		/// The server's LocalDB database file in CommonAppDataFolder; null when that file is not there.
		/// </summary>
		public static string GetServerLocalDbFilePath()
		{
			string path = Path.Combine(CommonAppDataFolder, "ReviewAssistant.mdf");
			return File.Exists(path) ? path : null;
		}
	}
}
