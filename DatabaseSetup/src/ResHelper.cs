/*
 * Maps fixed keys to the English texts of the database settings window and returns one by key. The
 * table is built once and never changed.
 */
using System.Collections.Generic;

namespace DatabaseSetup
{
	/// <summary>
	/// Texts of the database settings window by key.
	/// </summary>
	static class ResHelper
	{
		/// <summary>
		/// Filled when the class is first used. Keys are compared exactly and case-sensitively, so
		/// a caller must spell a key as it appears here.
		/// </summary>
		static readonly Dictionary<string, string> strings = new Dictionary<string, string>
		{
			{ "ReadSettingsFailed", "The server settings could not be read." },
			{ "NoSQLDBFound", "The local database file was not found." },
			{ "MigrationFromSQLiteMayTakeALongTime", "The data will be moved from the SQLite database when the server starts. This may take a long time." },
			{ "VersionNotRecorded", "The database version is not recorded." },
			{ "DBConnectionHasBeenSuccessfullyCreated", "The database connection has been created successfully." },
			{ "NowsqlserviceName", "Note: the Review Assistant server runs as a Windows service under the system account." },
			{ "IntegratedSecurityMechanismIsNotSupportedWindowsAuthenticationIsNotAppliedForDatabaseAccessFromTheSystemAccountAnAccessPermissionIsNotSetted", "Integrated security is not supported: Windows authentication does not apply to database access from the system account, and no access permission is set." },
			{ "ForDatabaseAccessInTheSqlServerAuthenticationModeTheUserMustBeAdded", "For database access in SQL Server authentication mode, the user must be added to the database." },
		};

		public static string GetString(string key)
		{
			// A key that is not in the table throws KeyNotFoundException, and a null key throws
			// ArgumentNullException; no fallback text is returned.
			return strings[key];
		}
	}
}
