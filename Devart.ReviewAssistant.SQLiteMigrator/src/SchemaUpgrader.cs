/*
 * Upgrades a SQLite database in place from the schema version stored in its settings table up to
 * version 29, one version at a time. Migrate reads DBVersion from sysSettings and rejects newer
 * files. A file already at 29 is left untouched. Otherwise it copies the file to a ".bak" sibling
 * and calls UpdateSchemaVersion for each missing version. Each step runs in its own transaction on
 * the shared _Connection and applies an embedded SQL script, row-copying code, or both, then
 * records the new DBVersion before committing. The helpers build parameterized commands from
 * name/type tuples and bind values by name, so one prepared command can be reused for many rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Devart.Common;
using Devart.Data.SQLite;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Data;

/// <summary>
/// The connection string alone decides which database is migrated; the file name is used only for
/// the backup copy, and the two are not checked against each other.
/// </summary>
public sealed class SchemaUpgrader
{
	/// <summary>
	/// Path of the database file; read only when building the ".bak" copy.
	/// </summary>
	private string _FileName;
	/// <summary>
	/// Created closed in the constructor; Migrate opens and closes it around each phase, and every
	/// helper issues commands on it, so the helpers work only while Migrate holds it open.
	/// </summary>
	private SQLiteConnection _Connection;

	/// <summary>
	/// Does no validation and does not open the connection; a bad connection string surfaces when
	/// Migrate first opens it, or earlier if the provider checks it on construction.
	/// </summary>
	public SchemaUpgrader(string fileName, string connectionString)
	{
		_FileName = fileName;
		_Connection = new SQLiteConnection(connectionString);
	}

	/// <summary>
	/// The resource name is the text from ResourceStrings.go(-1121710014) followed by the script
	/// name, and the whole stream is returned as one string. If no resource matches,
	/// GetManifestResourceStream returns null and the StreamReader constructor throws
	/// ArgumentNullException.
	/// </summary>
	public static string ReadScriptResource(string script)
	{
		using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceStrings.go(-1121710014) + script))
		using (var reader = new StreamReader(stream))
			return reader.ReadToEnd();
	}

	/// <summary>
	/// Both success paths return true; every failure surfaces as an exception, never as false. For
	/// example, a file at version 26 runs steps 27, 28 and 29 and then the final statement.
	/// </summary>
	public bool Migrate()
	{
		// The version is read in its own open/close so the connection is closed again before the
		// version checks can throw.
		_Connection.Open();
		int dbVersion;
		try
		{
			using (var command = _Connection.CreateCommand())
			{
				command.CommandText = "SELECT [Value] FROM [sysSettings] WHERE [Key] = @Key";
				command.Parameters.AddWithValue("Key", "DBVersion");
				// Any failure here becomes the InvalidOperationException below: a missing table, a
				// missing DBVersion row (ExecuteScalar returns null, so ToString throws), or a
				// non-numeric value.
				dbVersion = int.Parse(command.ExecuteScalar().ToString());
			}
		}
		catch (Exception exc)
		{
			throw new InvalidOperationException("The specified file is not valid Review Assistant database.", exc);
		}
		finally
		{
			_Connection.Close();
		}
		// 29 is the highest version this class knows, so a newer file is rejected before anything
		// is copied or changed.
		if (dbVersion > 29)
			throw new InvalidOperationException("The version of the database is more than the version of the current migrator.");
		// An up-to-date file is neither reopened nor backed up.
		if (dbVersion >= 29)
			return true;
		_Connection.Open();
		try
		{
			var fileName = _FileName;
			// Insert at the end of the string appends ".bak", so "data.db" becomes "data.db.bak".
			// An existing backup is deleted first because File.Copy without the overwrite flag
			// throws when the destination exists.
			if (File.Exists(fileName.Insert(fileName.Length, ".bak")))
				File.Delete(fileName.Insert(fileName.Length, ".bak"));
			// The copy is taken before any step runs, so it holds the file as it was before this
			// migration.
			File.Copy(fileName, fileName.Insert(fileName.Length, ".bak"));
			// Each version commits separately. If a step throws, earlier steps stay committed and
			// DBVersion names the last committed one, so a later run starts from the next version.
			for (var version = dbVersion + 1; version <= 29; version++)
				UpdateSchemaVersion(version);
			// Runs after the final step's transaction has committed, so it is not rolled back with
			// any version step.
			ExecuteNonQuery(ResourceStrings.go(-1121708194));
		}
		finally
		{
			// Closes the connection whether the steps succeed or throw.
			_Connection.Close();
		}
		return true;
	}

	/// <summary>
	/// The temporary command declares no parameters, so callers of this overload pass none; the
	/// command is disposed once every row has been handed to readAction.
	/// </summary>
	private void ExecuteReader(string askCommand, Action<SQLiteDataReader> readAction, params ParamValue[] parameters)
	{
		using (var command = _Connection.CreateCommand())
		{
			command.CommandText = askCommand;
			ExecuteReader(command, readAction, parameters);
		}
	}

	/// <summary>
	/// Each named parameter must already be declared on the command (by AddCommand or
	/// InsertCommand). Only its Value is set, so the declared SqlDbType stays. readAction runs once
	/// per row while the reader is open, and callbacks in this class issue further commands on the
	/// same connection during that time.
	/// </summary>
	private void ExecuteReader(SQLiteCommand command, Action<SQLiteDataReader> readAction, params ParamValue[] parameters)
	{
		if (parameters != null)
			foreach (var parameter in parameters)
				command.Parameters[parameter.Name].Value = parameter.Value;
		using (var reader = command.ExecuteReader())
			while (reader.Read())
				readAction(reader);
	}

	/// <summary>
	/// Binds values the same way as the reader overload and returns whatever the provider gives for
	/// the first column of the first row.
	/// </summary>
	private object ExecuteScalar(SQLiteCommand command, params ParamValue[] parameters)
	{
		if (parameters != null)
			foreach (var parameter in parameters)
				command.Parameters[parameter.Name].Value = parameter.Value;
		return command.ExecuteScalar();
	}

	/// <summary>
	/// Binding works as in the other helpers. A prepared command can be passed again with new
	/// values, which is how per-row inserts reuse one command.
	/// </summary>
	private void ExecuteNonQuery(SQLiteCommand command, params ParamValue[] parameters)
	{
		if (parameters != null)
			foreach (var parameter in parameters)
				command.Parameters[parameter.Name].Value = parameter.Value;
		command.ExecuteNonQuery();
	}

	/// <summary>
	/// The arguments reach the format string in a different order from the parameters: table is
	/// {0}, definition is {1} and name is {2}. For example, ExecuteFormatted(a, b, c) runs
	/// string.Format(format, b, c, a).
	/// </summary>
	private void ExecuteFormatted(string name, string table, string definition)
	{
		ExecuteNonQuery(string.Format(ResourceStrings.go(-1121708213), table, definition, name));
	}

	/// <summary>
	/// Returns a command the caller owns and must dispose. Each tuple declares one parameter by
	/// name and SqlDbType, and a null array declares none.
	/// </summary>
	private SQLiteCommand AddCommand(string commandText, Tuple<string, SqlDbType>[] parameters)
	{
		var command = _Connection.CreateCommand();
		command.CommandText = commandText.ToString();
		if (parameters != null)
		{
			foreach (var tuple in parameters)
				command.Parameters.Add(tuple.Item1, tuple.Item2);
		}
		return command;
	}

	private SQLiteCommand InsertCommand(string tableName, Tuple<string, SqlDbType>[] parameters)
	{
		if (parameters == null || parameters.Length == 0)
			throw new ArgumentException();

		var commandText = new StringBuilder("INSERT INTO ");
		commandText.Append(tableName);
		commandText.Append('(');
		foreach (var tuple in parameters)
		{
			commandText.Append(tuple.Item1);
			commandText.Append(',');
		}
		// Overwrites the comma left after the last column with the closing parenthesis.
		commandText[commandText.Length - 1] = ')';
		commandText.Append(" VALUES(");
		foreach (var tuple in parameters)
		{
			commandText.Append('@');
			commandText.Append(tuple.Item1);
			commandText.Append(',');
		}
		commandText[commandText.Length - 1] = ')';
		return AddCommand(commandText.ToString(), parameters);
	}

	/// <summary>
	/// Upserts one sysSettings value. When comparer is given, it receives the current value and its
	/// result replaces value. Convert.ToString turns a missing row (null) into an empty string, so
	/// comparer then sees "".
	/// </summary>
	private void UpdateSetting(string key, string value, Func<string, string> comparer)
	{
		var command = AddCommand("SELECT [Value] FROM [sysSettings] WHERE [Key] = @Key", new Tuple<string, SqlDbType>[] { Tuple.Create("Key", SqlDbType.VarChar) });
		var settingsValue = Convert.ToString(ExecuteScalar(command, new ParamValue("Key", key)));
		// A stored empty string counts as missing, so that case takes the INSERT branch.
		var match = !string.IsNullOrEmpty(settingsValue);
		if (comparer != null)
			value = comparer(settingsValue);
		var insertText = string.Empty;
		if (match)
			insertText = "UPDATE [sysSettings] SET [Value] = @Value WHERE [Key] = @Key";
		else
			insertText = "INSERT INTO [sysSettings]([Key], [Value]) VALUES(@Key, @Value)";
		command = AddCommand(insertText, new Tuple<string, SqlDbType>[] { Tuple.Create("Key", SqlDbType.VarChar), Tuple.Create("Value", SqlDbType.VarChar) });
		ExecuteNonQuery(command, new ParamValue("Key", key), new ParamValue("Value", value));
	}

	/// <summary>
	/// Runs a statement with a throwaway command; that command declares no parameters, so callers
	/// here pass none.
	/// </summary>
	private void ExecuteNonQuery(string commandText, params ParamValue[] parameters)
	{
		using (var command = _Connection.CreateCommand())
		{
			command.CommandText = commandText;
			ExecuteNonQuery(command, parameters);
		}
	}

	/// <summary>
	/// Treats the sysSettings entry under the key from ResourceStrings.go(-1121685434) as a
	/// counter: it reads it, adds one, writes it back and returns the new value. Stored "41"
	/// becomes 42, which is written and returned; a missing or non-numeric value yields 1.
	/// </summary>
	private int GetNumberInSettings()
	{
		var number = 0;
		UpdateSetting(ResourceStrings.go(-1121685434), null, key =>
		{
			// TryParse leaves number at 0 on failure, so the increment starts a fresh counter at
			// 1.
			int.TryParse(key, out number);
			number++;
			return number.ToString();
		});
		return number;
	}

	/// <summary>
	/// Runs one version step plus the DBVersion update in a single transaction, so the schema
	/// change and its version number commit or roll back together. Only 8 through 29 are handled.
	/// Because Migrate starts at dbVersion + 1, a file below version 7 reaches the default branch
	/// and throws.
	/// </summary>
	private void UpdateSchemaVersion(int version)
	{
		// The transaction is not in a using block. It is set to null after Commit, so the finally
		// block rolls back only when something before the commit threw.
		var transaction = _Connection.BeginTransaction();
		try
		{
			switch (version)
			{
			case 8: UpdateToV8(); break;
			case 9: UpdateToV9(); break;
			case 10: UpdateToV10(); break;
			case 11: UpdateToV11(); break;
			case 12: UpdateToV12(); break;
			case 13: UpdateToV13(); break;
			case 14: UpdateToV14(); break;
			case 15: UpdateToV15(); break;
			case 16: UpdateToV16(); break;
			case 17: UpdateToV17(); break;
			case 18: UpdateToV18(); break;
			case 19: UpdateToV19(); break;
			case 20: UpdateToV20(); break;
			case 21: UpdateToV21(); break;
			case 22: UpdateToV22(); break;
			case 23: UpdateToV23(); break;
			case 24: UpdateToV24(); break;
			case 25: UpdateToV25(); break;
			case 26: UpdateToV26(); break;
			case 27: UpdateToV27(); break;
			case 28: UpdateToV28(); break;
			case 29: UpdateToV29(); break;
			default: throw new InvalidOperationException(string.Format("The version of the database schema {0} unsupported.", version));
			}
			// Written inside the transaction, so a failed step never leaves a raised version
			// number behind.
			UpdateSetting("DBVersion", version.ToString(), null);
			transaction.Commit();
			transaction = null;
		}
		finally
		{
			if (transaction != null)
				transaction.Rollback();
		}
	}

	/// <summary>
	/// Script-only steps read the named embedded script and execute it as a single command inside
	/// the step's transaction.
	/// </summary>
	private void UpdateToV8()
	{
		ExecuteScript("update8.sql");
	}

	/// <summary>
	/// After the script, this step reads rows and keeps, for each Id, only the one with the latest
	/// Modified, then inserts each survivor. Text3 is always an empty string and reader column 2 is
	/// never read. For example, two rows with the same Id modified at 10:00 and 11:00 yield one
	/// insert carrying the 11:00 row.
	/// </summary>
	private void UpdateToV9()
	{
		ExecuteScript("update9.sql");
		// Serves only as the shape of the anonymous element type handed to AnonymousTypeHelper;
		// its own field values are not inserted by this method.
		var emptyRecord = new { Text1 = string.Empty, Text2 = string.Empty, Text3 = string.Empty, Id = Guid.Empty, Created = DateTime.MinValue, Modified = DateTime.MinValue, OwnerId = Guid.Empty };
		var latestRecords = AnonymousTypeHelper.CreateDictionary(Guid.Empty, emptyRecord);
		ExecuteReader(ResourceStrings.go(-1121708593), record =>
		{
			var current = new { Text1 = record.GetString(0), Text2 = record.GetString(1), Text3 = string.Empty, Id = record.GetGuid(3), Created = record.GetDateTime(4), Modified = record.GetDateTime(5), OwnerId = record.GetGuid(6) };
			var latest = AnonymousTypeHelper.GetNull(emptyRecord);
			// The comparison is strict, so on equal Modified values the row read first is kept.
			if (!latestRecords.TryGetValue(current.Id, out latest) || latest.Modified < current.Modified)
				latestRecords[current.Id] = current;
		});
		using (var command = InsertCommand(ResourceStrings.go(-1121682064), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121684966), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121684982), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121684935), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121684948), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121683507), SqlDbType.VarChar),
		}))
		{
			// Dictionary value order is not specified, so rows are inserted in no guaranteed
			// order.
			foreach (var item in latestRecords.Values)
			{
				ExecuteNonQuery(command,
					new ParamValue(ResourceStrings.go(-1121684966), item.Id.ToString()),
					new ParamValue(ResourceStrings.go(-1121684982), item.Text3),
					new ParamValue(ResourceStrings.go(-1121684935), item.Text1),
					new ParamValue(ResourceStrings.go(-1121684948), item.Text2),
					new ParamValue(ResourceStrings.go(-1121682371), item.Created),
					new ParamValue(ResourceStrings.go(-1121682389), item.Modified),
					new ParamValue(ResourceStrings.go(-1121683507), item.OwnerId.ToString()));
			}
		}
	}

	private void UpdateToV10()
	{
		ExecuteScript(ResourceStrings.go(-1121708723));
	}

	private void UpdateToV11()
	{
		ExecuteScript("update11.sql");
	}

	/// <summary>
	/// Reads a Guid-to-Guid map, then copies each source row into an item table and creates a new
	/// companion activity row with a fresh Guid. mapping remembers item-to-activity pairs so that
	/// the third copy can redirect its references to the new activity rows. Formatted statements
	/// and plain statements follow the copies.
	/// </summary>
	private void UpdateToV12()
	{
		var parentGuids = new Dictionary<Guid, Guid>();
		var mapping = new Dictionary<Guid, Guid>();
		ExecuteScript(ResourceStrings.go(-1121708779));
		ExecuteReader(ResourceStrings.go(-1121708751), record =>
		{
			// Add throws on a duplicate key, which aborts and rolls back the whole step.
			parentGuids.Add(record.GetGuid(0), record.GetGuid(1));
		});
		using (var itemCommand = InsertCommand(ResourceStrings.go(-1121683455), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121689248), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121686090), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121709914), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121685027), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121683472), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121685442), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121689316), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685459), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685490), SqlDbType.VarChar),
		}))
		using (var activityCommand = InsertCommand(ResourceStrings.go(-1121681594), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121685027), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121683472), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121683507), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121683490), SqlDbType.VarChar),
		}))
		{
			ExecuteReader(ResourceStrings.go(-1121708850), record =>
			{
				var itemGuid = record.GetGuid(0);
				var activityGuid = Guid.NewGuid();
				// The parentGuids indexer throws KeyNotFoundException when column 11 has no entry,
				// rolling back the step.
				ExecuteNonQuery(itemCommand,
					new ParamValue(ResourceStrings.go(-1121685427), itemGuid.ToString()),
					new ParamValue(ResourceStrings.go(-1121689248), record.GetValue(1)),
					new ParamValue(ResourceStrings.go(-1121686090), record.GetValue(2)),
					new ParamValue(ResourceStrings.go(-1121709914), record.GetValue(3)),
					new ParamValue(ResourceStrings.go(-1121682371), record.GetValue(4)),
					new ParamValue(ResourceStrings.go(-1121682389), record.GetValue(5)),
					new ParamValue(ResourceStrings.go(-1121685027), record.GetValue(6)),
					new ParamValue(ResourceStrings.go(-1121683472), record.GetValue(7)),
					new ParamValue(ResourceStrings.go(-1121685442), record.GetValue(8)),
					new ParamValue(ResourceStrings.go(-1121689316), record.GetValue(9)),
					new ParamValue(ResourceStrings.go(-1121685459), record.GetValue(10)),
					new ParamValue(ResourceStrings.go(-1121685490), parentGuids[record.GetGuid(11)].ToString()));
				ExecuteNonQuery(activityCommand,
					new ParamValue(ResourceStrings.go(-1121685427), activityGuid.ToString()),
					new ParamValue(ResourceStrings.go(-1121682371), record.GetValue(4)),
					new ParamValue(ResourceStrings.go(-1121682389), record.GetValue(5)),
					new ParamValue(ResourceStrings.go(-1121685027), record.GetValue(6)),
					new ParamValue(ResourceStrings.go(-1121683472), 0),
					new ParamValue(ResourceStrings.go(-1121683507), record.GetValue(11)),
					new ParamValue(ResourceStrings.go(-1121683490), itemGuid.ToString()));
				// Add throws if the same item Guid appears twice in the source rows.
				mapping.Add(itemGuid, activityGuid);
			});
		}
		using (var scopedCommand = InsertCommand(ResourceStrings.go(-1121681672), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121685027), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121683472), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121688758), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121688721), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121688801), SqlDbType.VarChar),
		}))
		{
			ExecuteReader(ResourceStrings.go(-1121709026), record =>
			{
				Guid activityGuid;
				// Rows whose column 7 Guid was not copied above are skipped silently rather than
				// inserted with a dangling reference.
				if (mapping.TryGetValue(record.GetGuid(7), out activityGuid))
				{
					ExecuteNonQuery(scopedCommand,
						new ParamValue(ResourceStrings.go(-1121685427), record.GetValue(0)),
						new ParamValue(ResourceStrings.go(-1121682371), record.GetValue(1)),
						new ParamValue(ResourceStrings.go(-1121682389), record.GetValue(2)),
						new ParamValue(ResourceStrings.go(-1121685027), record.GetValue(3)),
						new ParamValue(ResourceStrings.go(-1121683472), record.GetValue(4)),
						new ParamValue(ResourceStrings.go(-1121688758), record.GetValue(5)),
						new ParamValue(ResourceStrings.go(-1121688721), record.GetValue(6)),
						new ParamValue(ResourceStrings.go(-1121688801), activityGuid.ToString()));
				}
			});
		}
		// Recall the argument order: name, then table, then definition, placed into the format as
		// {2}, {0} and {1}.
		ExecuteFormatted(ResourceStrings.go(-1121711205), ResourceStrings.go(-1121681797), ResourceStrings.go(-1121711218));
		ExecuteFormatted(ResourceStrings.go(-1121711254), ResourceStrings.go(-1121682030), ResourceStrings.go(-1121711332));
		ExecuteFormatted(ResourceStrings.go(-1121711390), ResourceStrings.go(-1121682222), ResourceStrings.go(-1121711469));
		ExecuteFormatted(ResourceStrings.go(-1121711545), ResourceStrings.go(-1121682064), ResourceStrings.go(-1121711519));
		ExecuteFormatted(ResourceStrings.go(-1121711665), ResourceStrings.go(-1121711638), ResourceStrings.go(-1121711726));
		ExecuteFormatted(ResourceStrings.go(-1121711797), ResourceStrings.go(-1121711755), ResourceStrings.go(-1121711844));
		ExecuteFormatted(ResourceStrings.go(-1121711916), ResourceStrings.go(-1121681422), ResourceStrings.go(-1121711929));
		ExecuteNonQuery(ResourceStrings.go(-1121711949));
		ExecuteNonQuery(ResourceStrings.go(-1121712046));
		ExecuteNonQuery(ResourceStrings.go(-1121712010));
		ExecuteNonQuery(ResourceStrings.go(-1121712115));
		ExecuteNonQuery(ResourceStrings.go(-1121712093));
		ExecuteNonQuery(ResourceStrings.go(-1121710144));
		ExecuteNonQuery(ResourceStrings.go(-1121710106));
		ExecuteNonQuery(ResourceStrings.go(-1121710204));
		ExecuteNonQuery(ResourceStrings.go(-1121710173));
	}

	/// <summary>
	/// Copies several sources into new tables, collecting (Guid, flag, timestamp) entries on the
	/// way. After all copies, the entries are sorted by timestamp and each receives the next number
	/// from the settings counter. Entries with flag true go through modifiedCommand and false
	/// through updatedCommand, so numbering follows time order across both sources.
	/// </summary>
	private void UpdateToV13()
	{
		ExecuteScript(ResourceStrings.go(-1121710272));
		var versionByGuid = new Dictionary<Guid, Guid>();
		ExecuteReader(ResourceStrings.go(-1121710228), record =>
		{
			// Uses the indexer, so a later row with the same key overwrites the earlier one
			// instead of throwing.
			versionByGuid[record.GetGuid(0)] = record.GetGuid(1);
		});
		var attachmentGuids = new List<Tuple<Guid, bool, DateTime>>();
		ExecuteReader(ResourceStrings.go(-1121710294), record =>
		{
			attachmentGuids.Add(Tuple.Create(record.GetGuid(0), true, record.GetDateTime(1)));
		});
		using (var reviewCommand = InsertCommand(ResourceStrings.go(-1121682030), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121709914), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121685485), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121685027), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121683472), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121685490), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685442), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685459), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121683490), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685405), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121683507), SqlDbType.VarChar),
		}))
		{
			ExecuteReader(ResourceStrings.go(-1121710400), record =>
			{
				var panelGuid = record.GetGuid(0);
				var createTimestamp = record.GetDateTime(3);
				attachmentGuids.Add(Tuple.Create(panelGuid, false, createTimestamp));
				// Stays DBNull when no mapping exists for this Guid, so the column is written as
				// NULL.
				var version = (object)DBNull.Value;
				if (versionByGuid.ContainsKey(panelGuid))
					version = versionByGuid[panelGuid];
				ExecuteNonQuery(reviewCommand,
					new ParamValue(ResourceStrings.go(-1121685427), panelGuid.ToString()),
					new ParamValue(ResourceStrings.go(-1121709914), record.GetValue(1)),
					new ParamValue(ResourceStrings.go(-1121685485), record.GetValue(2)),
					new ParamValue(ResourceStrings.go(-1121682371), createTimestamp),
					new ParamValue(ResourceStrings.go(-1121682389), record.GetValue(4)),
					new ParamValue(ResourceStrings.go(-1121685027), record.GetValue(5)),
					new ParamValue(ResourceStrings.go(-1121683472), record.GetValue(6)),
					new ParamValue(ResourceStrings.go(-1121685490), record.GetValue(7)),
					new ParamValue(ResourceStrings.go(-1121685442), record.GetValue(8)),
					new ParamValue(ResourceStrings.go(-1121685459), record.GetValue(9)),
					new ParamValue(ResourceStrings.go(-1121683490), record.GetValue(10)),
					new ParamValue(ResourceStrings.go(-1121685405), record.GetValue(11)),
					new ParamValue(ResourceStrings.go(-1121683507), version));
			});
		}
		ExecuteFormatted(ResourceStrings.go(-1121711545), ResourceStrings.go(-1121682064), ResourceStrings.go(-1121710485));
		ExecuteFormatted(ResourceStrings.go(-1121711390), ResourceStrings.go(-1121682222), ResourceStrings.go(-1121711469));
		using (var recordCommand = InsertCommand(ResourceStrings.go(-1121682254), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121709995), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121686774), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121685027), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121686728), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121683490), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121684966), SqlDbType.VarChar),
		}))
		{
			// Both readers feed the same recordCommand. This one fills the -1121683490 parameter
			// from column 7 and sets the -1121684966 parameter to NULL.
			ExecuteReader(ResourceStrings.go(-1121710629), record =>
			{
				ExecuteNonQuery(recordCommand,
					new ParamValue(ResourceStrings.go(-1121685427), record.GetValue(0)),
					new ParamValue(ResourceStrings.go(-1121709995), record.GetValue(1)),
					new ParamValue(ResourceStrings.go(-1121686774), record.GetValue(2)),
					new ParamValue(ResourceStrings.go(-1121682371), record.GetValue(3)),
					new ParamValue(ResourceStrings.go(-1121682389), record.GetValue(4)),
					new ParamValue(ResourceStrings.go(-1121685027), record.GetValue(5)),
					new ParamValue(ResourceStrings.go(-1121686728), record.GetValue(6)),
					new ParamValue(ResourceStrings.go(-1121683490), record.GetValue(7)),
					new ParamValue(ResourceStrings.go(-1121684966), DBNull.Value));
			});
			// This source swaps the two reference parameters and shifts column 1 by 3, so a stored
			// 0 becomes 3 and 2 becomes 5.
			ExecuteReader(ResourceStrings.go(-1121710672), record =>
			{
				ExecuteNonQuery(recordCommand,
					new ParamValue(ResourceStrings.go(-1121685427), record.GetValue(0)),
					new ParamValue(ResourceStrings.go(-1121709995), record.GetInt32(1) + 3),
					new ParamValue(ResourceStrings.go(-1121686774), record.GetValue(2)),
					new ParamValue(ResourceStrings.go(-1121682371), record.GetValue(3)),
					new ParamValue(ResourceStrings.go(-1121682389), record.GetValue(4)),
					new ParamValue(ResourceStrings.go(-1121685027), record.GetValue(5)),
					new ParamValue(ResourceStrings.go(-1121686728), record.GetValue(6)),
					new ParamValue(ResourceStrings.go(-1121683490), DBNull.Value),
					new ParamValue(ResourceStrings.go(-1121684966), record.GetValue(7)));
			});
		}
		// List.Sort is unstable, so entries with equal timestamps may be numbered in either order.
		attachmentGuids.Sort((val1, val2) => val1.Item3.CompareTo(val2.Item3));
		using (var updatedCommand = AddCommand(ResourceStrings.go(-1121710825), new Tuple<string, SqlDbType>[] { Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar), Tuple.Create(ResourceStrings.go(-1121685434), SqlDbType.VarChar) }))
		using (var modifiedCommand = AddCommand(ResourceStrings.go(-1121710889), new Tuple<string, SqlDbType>[] { Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar), Tuple.Create(ResourceStrings.go(-1121685434), SqlDbType.VarChar) }))
		{
			foreach (var tuple in attachmentGuids)
			{
				var command = tuple.Item2 ? modifiedCommand : updatedCommand;
				// GetNumberInSettings upserts the counter on every call, so each entry gets the
				// next value, and that value persists in sysSettings within this transaction.
				ExecuteNonQuery(command, new ParamValue(ResourceStrings.go(-1121685427), tuple.Item1), new ParamValue(ResourceStrings.go(-1121685434), GetNumberInSettings()));
			}
		}
		ExecuteNonQuery(ResourceStrings.go(-1121710954));
		ExecuteNonQuery(ResourceStrings.go(-1121710934));
		ExecuteNonQuery(ResourceStrings.go(-1121712093));
		ExecuteNonQuery(ResourceStrings.go(-1121710144));
		ExecuteNonQuery(ResourceStrings.go(-1121710106));
	}

	/// <summary>
	/// Builds a lookup keyed by a Guid pair from the text after the last ';' in column 0. "a;b;c"
	/// gives "c", text without ';' is kept whole, and "abc;" gives "" and is skipped. Later rows
	/// overwrite earlier ones for the same key. Names come from a direct lookup first and fall back
	/// to this map.
	/// </summary>
	private void UpdateToV14()
	{
		ExecuteScript(ResourceStrings.go(-1121711027));
		var attachmentPanels = new Dictionary<Tuple<Guid, Guid>, string>();
		ExecuteReader(ResourceStrings.go(-1121710999), record =>
		{
			if (!record.IsDBNull(0))
			{
				var value = record.GetString(0);
				var lastIndex = value.LastIndexOf(';');
				if (lastIndex >= 0)
					value = value.Substring(lastIndex + 1);
				if (!string.IsNullOrEmpty(value))
				{
					var key = Tuple.Create(record.GetGuid(1), record.GetGuid(2));
					attachmentPanels[key] = value;
				}
			}
		});
		using (var lookupCommand = AddCommand(ResourceStrings.go(-1121713222), new Tuple<string, SqlDbType>[] { Tuple.Create(ResourceStrings.go(-1121684966), SqlDbType.VarChar) }))
		using (var insertCommand = AddCommand(ResourceStrings.go(-1121713405), new Tuple<string, SqlDbType>[] { Tuple.Create(ResourceStrings.go(-1121684966), SqlDbType.VarChar), Tuple.Create(ResourceStrings.go(-1121684982), SqlDbType.VarChar) }))
		{
			ExecuteReader(ResourceStrings.go(-1121713416), record =>
			{
				var panelGuid = record.GetGuid(0);
				// A null result (no row) triggers the fallback below. A DBNull result is not null,
				// and its ToString is empty, so such rows are skipped.
				var value = ExecuteScalar(lookupCommand, new ParamValue(ResourceStrings.go(-1121684966), panelGuid.ToString()));
				string name = null;
				if (value != null)
					name = value.ToString();
				else
					attachmentPanels.TryGetValue(Tuple.Create(record.GetGuid(1), record.GetGuid(2)), out name);
				if (!string.IsNullOrEmpty(name))
				{
					ExecuteNonQuery(insertCommand, new ParamValue(ResourceStrings.go(-1121684966), panelGuid.ToString()),
						new ParamValue(ResourceStrings.go(-1121684982), name));
				}
			});
		}
		// Each row with a non-empty name produces a new row with a fresh Guid and the fixed values
		// 2 and 0. Column 2 supplies both timestamps, and the remaining reference parameters are
		// passed as null.
		using (var nameCommand = InsertCommand(ResourceStrings.go(-1121682030), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121709914), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121685485), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121685027), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121683472), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121685490), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685442), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685459), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121683490), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121685405), SqlDbType.Int),
			Tuple.Create(ResourceStrings.go(-1121683507), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121684982), SqlDbType.VarChar),
		}))
		{
			ExecuteReader(ResourceStrings.go(-1121713522), record =>
			{
				var panelGuid = record.GetGuid(0);
				var name = record.GetString(1);
				if (!string.IsNullOrEmpty(name))
				{
					ExecuteNonQuery(nameCommand,
						new ParamValue(ResourceStrings.go(-1121685427), Guid.NewGuid().ToString()),
						new ParamValue(ResourceStrings.go(-1121709914), 2),
						new ParamValue(ResourceStrings.go(-1121685485), name),
						new ParamValue(ResourceStrings.go(-1121682371), record.GetValue(2)),
						new ParamValue(ResourceStrings.go(-1121682389), record.GetValue(2)),
						new ParamValue(ResourceStrings.go(-1121685027), record.GetValue(3)),
						new ParamValue(ResourceStrings.go(-1121683472), 0),
						new ParamValue(ResourceStrings.go(-1121685490), record.GetValue(4)),
						new ParamValue(ResourceStrings.go(-1121685442), record.GetValue(5)),
						new ParamValue(ResourceStrings.go(-1121685459), null),
						new ParamValue(ResourceStrings.go(-1121683490), panelGuid.ToString()),
						new ParamValue(ResourceStrings.go(-1121685405), 0),
						new ParamValue(ResourceStrings.go(-1121683507), null),
						new ParamValue(ResourceStrings.go(-1121684982), null));
				}
			});
		}
	}

	private void UpdateToV15()
	{
		ExecuteScript(ResourceStrings.go(-1121713537));
	}

	private void UpdateToV16()
	{
		ExecuteScript(ResourceStrings.go(-1121713637));
	}

	/// <summary>
	/// Shifts stored timestamps by the difference between normalized UtcNow and Now. At UTC+3 that
	/// difference is -3 hours, so 12:00 becomes 09:00. The offset is computed once from the current
	/// time, so every row gets the same shift whatever its own date. Each table's rows are read
	/// fully into a list before its updates run.
	/// </summary>
	private void UpdateToV17()
	{
		var utc = DateTimeHelper.Normalize(DateTime.UtcNow, true) - DateTimeHelper.Normalize(DateTime.Now, true);
		var tables = new string[]
		{
			ResourceStrings.go(-1121683020),
			ResourceStrings.go(-1121682929),
			ResourceStrings.go(-1121683165),
			ResourceStrings.go(-1121683327),
			ResourceStrings.go(-1121683455),
			ResourceStrings.go(-1121681422),
			ResourceStrings.go(-1121681594),
			ResourceStrings.go(-1121681672),
			ResourceStrings.go(-1121682030),
			ResourceStrings.go(-1121681797),
			ResourceStrings.go(-1121682222),
			ResourceStrings.go(-1121682254),
		};
		var emptyRange = new { Id = Guid.Empty, Created = DateTime.MinValue, Modified = DateTime.MinValue };
		foreach (var table in tables)
		{
			var ranges = AnonymousTypeHelper.CreateList(emptyRange);
			// The query text is the text from ResourceStrings.go(-1121713657) with the table name
			// appended directly.
			ExecuteReader(ResourceStrings.go(-1121713657) + table, record =>
			{
				ranges.Add(new { Id = record.GetGuid(0), Created = DateTimeHelper.Normalize(record.GetDateTime(1)), Modified = DateTimeHelper.Normalize(record.GetDateTime(2)) });
			});
			// The update text is a format string with the table name placed at {0}.
			using (var command = AddCommand(string.Format(ResourceStrings.go(-1121713712), table), new Tuple<string, SqlDbType>[]
			{
				Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
				Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
				Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
			}))
			{
				foreach (var range in ranges)
				{
					ExecuteNonQuery(command,
						new ParamValue(ResourceStrings.go(-1121685427), range.Id),
						new ParamValue(ResourceStrings.go(-1121682371), DateTimeHelper.SafeAdd(range.Created, utc)),
						new ParamValue(ResourceStrings.go(-1121682389), DateTimeHelper.SafeAdd(range.Modified, utc)));
				}
			}
		}
		// One more table, which also carries a name column, gets the same read-then-shift
		// treatment and is written through its own update command.
		var emptyItem = new { Id = Guid.Empty, Name = string.Empty, Created = DateTime.MinValue, Modified = DateTime.MinValue };
		var items = AnonymousTypeHelper.CreateList(emptyItem);
		ExecuteReader(ResourceStrings.go(-1121713779), record =>
		{
			items.Add(new { Id = record.GetGuid(0), Name = record.GetString(1), Created = DateTimeHelper.Normalize(record.GetDateTime(2)), Modified = DateTimeHelper.Normalize(record.GetDateTime(3)) });
		});
		using (var command = AddCommand(ResourceStrings.go(-1121713849), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121684966), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121684982), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121682371), SqlDbType.DateTime),
			Tuple.Create(ResourceStrings.go(-1121682389), SqlDbType.DateTime),
		}))
		{
			foreach (var item in items)
			{
				ExecuteNonQuery(command,
					new ParamValue(ResourceStrings.go(-1121684966), item.Id),
					new ParamValue(ResourceStrings.go(-1121684982), item.Name),
					new ParamValue(ResourceStrings.go(-1121682371), DateTimeHelper.SafeAdd(item.Created, utc)),
					new ParamValue(ResourceStrings.go(-1121682389), DateTimeHelper.SafeAdd(item.Modified, utc)));
			}
		}
	}

	private void UpdateToV18()
	{
		ExecuteScript(ResourceStrings.go(-1121713928));
	}

	private void UpdateToV19()
	{
		ExecuteScript(ResourceStrings.go(-1121713948));
	}

	private void UpdateToV20()
	{
		ExecuteScript(ResourceStrings.go(-1121714048));
	}

	private void UpdateToV21()
	{
		ExecuteScript("update21.sql");
	}

	private void UpdateToV22()
	{
		ExecuteScript("update22.sql");
	}

	private void UpdateToV23()
	{
		ExecuteScript(ResourceStrings.go(-1121714060));
	}

	/// <summary>
	/// Both lookups are read before update24.sql runs, so they reflect the tables as they were
	/// before the script. localGuids holds column 0 of rows whose column 1 is true. Each
	/// localUserGuids entry pairs column 1 with a flag that is true only when columns 1 and 2 match
	/// and column 3 is in localGuids.
	/// </summary>
	private void UpdateToV24()
	{
		var localGuids = new HashSet<Guid>();
		ExecuteReader(ResourceStrings.go(-1121714160), record =>
		{
			if (record.GetBoolean(1))
				localGuids.Add(record.GetGuid(0));
		});
		var localUserGuids = new Dictionary<Guid, Tuple<Guid, bool>>();
		ExecuteReader(ResourceStrings.go(-1121714130), record =>
		{
			// Add throws on a duplicate column 0 Guid, which rolls back the step.
			localUserGuids.Add(record.GetGuid(0), Tuple.Create(record.GetGuid(1), record.GetGuid(1) == record.GetGuid(2) && localGuids.Contains(record.GetGuid(3))));
		});
		ExecuteScript("update24.sql");
		ExecuteFormatted(ResourceStrings.go(-1121712245), ResourceStrings.go(-1121683455), ResourceStrings.go(-1121712196));
		ExecuteFormatted(ResourceStrings.go(-1121712368), ResourceStrings.go(-1121681594), ResourceStrings.go(-1121712324));
		ExecuteFormatted(ResourceStrings.go(-1121712405), ResourceStrings.go(-1121681672), ResourceStrings.go(-1121712493));
		ExecuteFormatted(ResourceStrings.go(-1121711205), ResourceStrings.go(-1121681797), ResourceStrings.go(-1121712523));
		ExecuteFormatted(ResourceStrings.go(-1121711916), ResourceStrings.go(-1121681422), ResourceStrings.go(-1121712678));
		ExecuteFormatted(ResourceStrings.go(-1121711254), ResourceStrings.go(-1121682030), ResourceStrings.go(-1121712644));
		ExecuteFormatted(ResourceStrings.go(-1121711390), ResourceStrings.go(-1121682222), ResourceStrings.go(-1121712777));
		ExecuteFormatted(ResourceStrings.go(-1121711545), ResourceStrings.go(-1121682064), ResourceStrings.go(-1121712861));
		ExecuteFormatted(ResourceStrings.go(-1121712995), ResourceStrings.go(-1121682254), ResourceStrings.go(-1121713023));
		ExecuteFormatted(ResourceStrings.go(-1121713028), ResourceStrings.go(-1121682269), ResourceStrings.go(-1121713125));
		ExecuteFormatted(ResourceStrings.go(-1121713149), ResourceStrings.go(-1121682353), ResourceStrings.go(-1121713125));
		ExecuteNonQuery(ResourceStrings.go(-1121713120));
		ExecuteNonQuery(ResourceStrings.go(-1121649672));
		ExecuteNonQuery(ResourceStrings.go(-1121649774));
		ExecuteNonQuery(ResourceStrings.go(-1121649743));
		ExecuteNonQuery(ResourceStrings.go(-1121649834));
		ExecuteNonQuery(ResourceStrings.go(-1121649806));
		ExecuteNonQuery(ResourceStrings.go(-1121649889));
		ExecuteNonQuery(ResourceStrings.go(-1121649859));
		ExecuteNonQuery(ResourceStrings.go(-1121649957));
		ExecuteNonQuery(ResourceStrings.go(-1121649922));
		ExecuteNonQuery(ResourceStrings.go(-1121650027));
		// Runs after the script and the formatted statements. Each collected pair gets a new row
		// with a fresh Guid, and pairs whose flag is true also run localCommand with their key.
		using (var insertCommand = InsertCommand(ResourceStrings.go(-1121683393), new Tuple<string, SqlDbType>[]
		{
			Tuple.Create(ResourceStrings.go(-1121685427), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121683490), SqlDbType.VarChar),
			Tuple.Create(ResourceStrings.go(-1121686728), SqlDbType.VarChar),
		}))
		using (var localCommand = AddCommand(ResourceStrings.go(-1121649999), new Tuple<string, SqlDbType>[] { Tuple.Create(ResourceStrings.go(-1121683490), SqlDbType.VarChar) }))
		{
			// Dictionary enumeration order is not specified, so inserts happen in no guaranteed
			// order.
			foreach (var pair in localUserGuids)
			{
				var key = pair.Key;
				var value = pair.Value;
				ExecuteNonQuery(insertCommand,
					new ParamValue(ResourceStrings.go(-1121685427), Guid.NewGuid().ToString()),
					new ParamValue(ResourceStrings.go(-1121683490), key.ToString()),
					new ParamValue(ResourceStrings.go(-1121686728), value.Item1.ToString()));
				if (value.Item2)
					ExecuteNonQuery(localCommand, new ParamValue(ResourceStrings.go(-1121683490), key.ToString()));
			}
		}
	}

	private void UpdateToV25()
	{
		ExecuteScript("update25.sql");
	}

	private void UpdateToV26()
	{
		ExecuteScript("update26.sql");
	}

	private void UpdateToV27()
	{
		ExecuteScript("update27.sql");
	}

	private void UpdateToV28()
	{
		ExecuteScript("update28.sql");
	}

	private void UpdateToV29()
	{
		ExecuteScript(ResourceStrings.go(-1121650238));
	}

	/// <summary>
	/// The whole resource text becomes one command's text with an empty parameter array, and the
	/// command is disposed after execution.
	/// </summary>
	private void ExecuteScript(string script)
	{
		using (var command = AddCommand(ReadScriptResource(script), new Tuple<string, SqlDbType>[0]))
			command.ExecuteNonQuery();
	}
}
