/*
 * Entity Framework context for the review data, with one DbSet per model type. The database
 * initializer is registered once per application. The connection string and command timeout come
 * from static properties, which must be set before the first instance is created. Beyond tracked
 * queries it offers a key/value store over DatabaseParameters and raw SqlCommand helpers that join
 * a transaction opened through BeginTransaction. Each instance pipes the SQL Entity Framework
 * emits into SqlLog through SqlStringWriter, which hides string parameter values and keeps the log
 * near 8000 characters.
 */
using System;
using System.Data;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Text;
using System.Linq;
using System.Data.Entity.Core.Objects;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class ReviewAssistantContext : DbContext
    {
        #region Static

        private static CreateAndMigrateDatabaseInitializer _databaseInitializer;

        /// <summary>
        /// Runs once per application domain before first use, so the initializer is registered for
        /// this context type before any instance touches the database.
        /// </summary>
        static ReviewAssistantContext()
        {
            _databaseInitializer = new CreateAndMigrateDatabaseInitializer();
            Database.SetInitializer<ReviewAssistantContext>(_databaseInitializer);
        }

        public static string ConnectionString { get; set; }
        /// <summary>
        /// Copied into Database.CommandTimeout by each new instance; changing it later leaves
        /// existing contexts unchanged.
        /// </summary>
        public static int CommandTimeout { get; set; }

        public static CreateAndMigrateDatabaseInitializer DatabaseInitializer { get { return _databaseInitializer; } }

        #endregion

        public StringBuilder SqlLog { get; private set; }

        #region DbSets

        public DbSet<Comment> Comments { get; set; }
        public DbSet<CommentPosition> CommentPositions { get; set; }
        public DbSet<DatabaseParameter> DatabaseParameters { get; set; }
        public DbSet<FileItem> FileItems { get; set; }
        public DbSet<LogEntry> LogEntries { get; set; }
        public DbSet<MailQueueLogEntry> MailQueueLogEntries { get; set; }
        public DbSet<NotifyQueueLogEntry> NotifyQueueLogEntries { get; set; }
        public DbSet<ProjectUser> ProjectUsers { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<Reply> Replies { get; set; }
        public DbSet<Repository> Repositories { get; set; }
        public DbSet<ReviewAssignee> ReviewAssignees { get; set; }
        public DbSet<ReviewEdition> ReviewEditions { get; set; }
        public DbSet<ReviewRepository> ReviewRepositories { get; set; }
        public DbSet<Reviewer> Reviewers { get; set; }
        public DbSet<Review> Reviews { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<Watcher> Watchers { get; set; }

        #endregion

        #region Constructors

        public ReviewAssistantContext()
            : base(ConnectionString)
        {
            Database.CommandTimeout = CommandTimeout;
            // With automatic change detection off, Entity Framework does not scan all tracked
            // entities for edits when calls such as Add or SaveChanges run.
            Configuration.AutoDetectChangesEnabled = false;

            SqlLog = new StringBuilder();
            SqlStringWriter logWriter = new SqlStringWriter(SqlLog);
            Database.Log += sql => logWriter.AppendLine(sql);
        }

        #endregion

        public bool UseRecompileOption { get; set; }

        #region Context Operations

        public static ReviewAssistantContext Create()
        {
            return new ReviewAssistantContext();
        }

        public string GetTableName<T>() where T : class
        {
            ObjectContext objectContext = ((System.Data.Entity.Infrastructure.IObjectContextAdapter)this).ObjectContext;
            return objectContext.CreateObjectSet<T>().EntitySet.Name;
        }

        public string GetDatabaseParameter(string key)
        {
            // Runs a count query and then a query for the first match; the result is null both
            // when the key has no row and when the stored value is null.
            var parameter = DatabaseParameters.Where(p => p.Key == key);
            if (parameter.Count() > 0)
                return parameter.First().Value;
            return null;
        }

        public void SetDatabaseParameter(string key, string value)
        {
            // Updates the existing row or adds a new one, then saves at once; that SaveChanges
            // also writes any other pending changes on this context.
            var parameter = DatabaseParameters.Where(p => p.Key == key);
            if (parameter.Count() > 0)
            {
                parameter.First().Value = value;
            }
            else
            {
                DatabaseParameters.Add(new DatabaseParameter { Key = key, Value = value });
            }
            SaveChanges();
        }

        /// <summary>
        /// Reads the current value (null when the key is missing), passes it through updateFunction
        /// and writes the result back. For example, a stored "3" with v =&gt; (int.Parse(v) +
        /// 1).ToString() becomes "4". Unlike SetDatabaseParameter it does not call SaveChanges, so
        /// the caller must save.
        /// </summary>
        public void UpdateDatabaseParameter(string key, Func<string, string> updateFunction)
        {
            var parameter = DatabaseParameters.Where(p => p.Key == key);
            string value = null;
            bool notEmpty = parameter.Count() > 0;
            if (notEmpty)
                value = parameter.First().Value;
            value = updateFunction.Invoke(value);
            if (notEmpty)
            {
                parameter.First().Value = value;
            }
            else
            {
                DatabaseParameters.Add(new DatabaseParameter { Key = key, Value = value });
            }
        }

        /// <summary>
        /// Assigns each value to the parameter already declared under that name, for example by
        /// GetCommand, then runs the command; a null values array runs it with the parameters left
        /// as they are.
        /// </summary>
        public void ExecuteNonQuery(SqlCommand command, params ParamValue[] values)
        {
            if (values != null)
            {
                foreach (ParamValue paramValue in values)
                {
                    command.Parameters[paramValue.Name].Value = paramValue.Value;
                }
            }
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Builds a raw command on the context's own connection and declares each name and SQL type
        /// with no value. It attaches the open transaction only if BeginTransaction has already
        /// run, so commands built earlier carry none.
        /// </summary>
        public SqlCommand GetCommand(string commandText, params Tuple<string, SqlDbType>[] parameters)
        {
            SqlCommand command = (SqlCommand)Database.Connection.CreateCommand();
            command.CommandText = commandText.ToString();
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(parameter.Item1, parameter.Item2);
                }
            }
            if (_activeTransaction != null)
            {
                command.Transaction = _activeTransaction.UnderlyingTransaction as SqlTransaction;
            }

            return command;
        }

        public SqlCommand GetDeleteCommand(string tableName, params Tuple<string, SqlDbType>[] columns)
        {
            if (columns == null || columns.Length == 0)
                throw new ArgumentException();

            StringBuilder builder = new StringBuilder();
            builder.Append("DELETE FROM ");
            builder.Append(tableName);
            builder.Append(" WHERE ");
            bool first = true;
            foreach (var column in columns)
            {
                if (!first)
                {
                    builder.Append(" AND ");
                }
                builder.Append(column.Item1);
                builder.Append(" = @");
                builder.Append(column.Item1);
                first = false;
            }
            return GetCommand(builder.ToString(), columns);
        }

        #region Transaction operations

        private System.Data.Entity.DbContextTransaction _activeTransaction;

        public void BeginTransaction()
        {
            _activeTransaction = Database.BeginTransaction();
        }

        /// <summary>
        /// Must follow BeginTransaction, since it calls Commit or Rollback on the stored
        /// transaction; it then clears the transaction so later commands run without one.
        /// </summary>
        public void EndTransaction(bool commit)
        {
            if (commit)
            {
                _activeTransaction.Commit();
            }
            else
            {
                _activeTransaction.Rollback();
            }
            _activeTransaction = null;
        }

        #endregion

        #endregion

        /// <summary>
        /// Takes the log text from Entity Framework and appends it to the context's SqlLog one line
        /// at a time, dropping blank lines, hiding string values and trimming old text.
        /// </summary>
        private class SqlStringWriter
        {
            private StringBuilder _sqlLog;

            public SqlStringWriter(StringBuilder sqlLog)
            {
                _sqlLog = sqlLog;
            }

            public void AppendLine(string text)
            {
                string[] lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    // In a string parameter line, the quoted value is replaced by its length, so
                    // -- @p0: 'abc' (Type = String, Size = 3) becomes -- @p0: Len = 3 (Type =
                    // String, Size = 3). The first and last quotes bound the value, which covers
                    // any quotes inside it.
                    if (line.IndexOf("(Type = String, Size = ") >= 0)
                    {
                        int index1 = line.IndexOf("'");
                        int index2 = line.LastIndexOf("'");
                        // With fewer than two quotes the indexes are equal or both -1, so the line
                        // is logged unchanged; two adjacent quotes give Len = 0.
                        if (index2 > index1)
                        {
                            _sqlLog.Append(line.Substring(0, index1));
                            _sqlLog.Append("Len = ");
                            _sqlLog.Append(index2 - index1 - 1);
                            _sqlLog.AppendLine(line.Substring(index2 + 1));
                            continue;
                        }
                    }
                    _sqlLog.AppendLine(line);
                }
                CheckLength();
            }

            private void CheckLength()
            {
                // Once past 8000 characters, the log drops its oldest 2000 plus any whitespace
                // that then leads it, so 8100 characters shrink to about 6100. Each call trims
                // only once, so a very large append can leave the log above 8000.
                if (_sqlLog.Length > 8000)
                {
                    _sqlLog.Remove(0, 2000);
                    int i = 0;
                    while (i < _sqlLog.Length && Char.IsWhiteSpace(_sqlLog[i]))
                        i++;
                    if (i > 0)
                        _sqlLog.Remove(0, i);
                }
            }
        }
    }
}
