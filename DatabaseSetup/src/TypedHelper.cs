namespace DatabaseSetup
{
	/// <summary>
	/// Format texts of the database settings window; {0} is the database name.
	/// </summary>
	static class TypedHelper
	{
		public const string DBContainsDataButNoTableWereFound = "The database '{0}' contains data, but no Review Assistant tables were found.";
	}
}
