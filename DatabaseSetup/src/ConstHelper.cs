namespace DatabaseSetup
{
	/// <summary>
	/// Fixed texts and names of the database settings window.
	/// </summary>
	static class ConstHelper
	{
		public const string AutoLocalDBDisabled = " (no local database file found)";
		public const string DefaultServerHint = @"Data Source=(local);Initial Catalog=ReviewAssistant;Integrated Security=True";
		// The migrations table of the server's database; it holds one row once the first
		// migration is recorded.
		public const string VersionsTableName = "__MigrationHistory";
		public const string ConnectionShouldBeSqlServer = "\r\n\r\nThe connection string must point to a SQL Server database. Save it anyway?";
	}
}
