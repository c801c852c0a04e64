using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
	/// <summary>
	/// Provides helper methods for working with Microsoft SQL Server databases and MS LocalDB.
	/// </summary>
	public static class MsSqlDatabaseHelper
	{
		/// <summary>
		/// Gets value indicating wherher a connection string points to a database that contains at least one table.
		/// </summary>
		/// <param name="connectionString">Connection string.</param>
		/// <returns>True if the database contains a non-zero amount of the tables;
		/// False if there are no tables or an error occurred while getting the tables' count.</returns>
		public static bool HasTables(string connectionString)
		{
			try
			{
				using (var connection = new SqlConnection(connectionString))
				{
					// The migrations history table is excluded, so a database holding only that
					// table still counts as empty.
					using (var command = new SqlCommand("select count(*) from sys.tables t where t.name != '__MigrationHistory'", connection))
					{
						connection.Open();
						// A failed connection or query yields false, the same as an empty
						// database.
						int? tablesCount = (int?)command.ExecuteScalar();
						if (tablesCount.HasValue && tablesCount.Value > 0)
							return true;
					}
				}
			}
			catch
			{
				// Return default value.
			}

			return false;
		}

		/// <summary>
		/// Determines whether the connection string points to the MS LocalDB data source.
		/// </summary>
		public static bool IsLocalDb(string connectionString)
		{
			if (string.IsNullOrEmpty(connectionString))
				return false;

			try
			{
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
				// DataSource must start with the LocalDb instance prefix, compared
				// case-insensitively; a malformed string yields false.
				return builder.DataSource.StartsWith(@"(LocalDb)\", StringComparison.InvariantCultureIgnoreCase);
			}
			catch
			{
				// Connection string is incorrect.
			}

			return false;
		}

		/// <summary>
		/// Gets the LocalDB catalog name of a database file: its name without the extension.
		/// </summary>
		public static string GetLocalDbAlias(this string mdfPath)
		{
			return Path.GetFileNameWithoutExtension(mdfPath);
		}

		/// <summary>
		/// Determines whether the server has the first migration applied.
		/// </summary>
		/// <param name="connectionString">Connection string.</param>
		public static bool CheckFirstMigration(string connectionString)
		{
			try
			{
				using (var connection = new SqlConnection(connectionString))
				{
					using (var command = new SqlCommand(
						"select top 1 h.MigrationId from __MigrationHistory h where h.ContextKey = 'Devart.ReviewAssistant.Common.Entities.ReviewAssistantContext' order by h.Timestamp", connection))
					{
						connection.Open();
						string result = command.ExecuteScalar() as string;
						return !string.IsNullOrEmpty(result) && result == "201405020828305_InitialCreate";
					}
				}
			}
			catch
			{
				// Return default value.
			}

			return false;
		}

		/// <summary>
		/// Determines whether the database given by the connection string exists.
		/// </summary>
		/// <param name="connectionString">Connection string.</param>
		public static bool IsDatabaseExist(string connectionString)
		{
			// Any failure to open, such as a missing database, bad credentials or an unreachable
			// server, reports false.
			try
			{
				using (var connection = new SqlConnection(connectionString))
				{
					connection.Open();
					return connection.State == ConnectionState.Open;
				}
			}
			catch
			{
				// Return default value.
			}

			return false;
		}
	}
}
