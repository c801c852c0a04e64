/*
 * Initializes the Review Assistant database in one of three ways: an existing database is brought
 * up to date with the Code First migrations, a missing one is created from the model, or, with
 * ApplyOnlyFirstMigration, only the first pending migration runs. A LocalDB file database is
 * backed up to a .bak file before a full migration. Afterwards the first migration id read from
 * the database is saved in the HKLM value DatabaseMigrationId.
 */
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using Devart.ReviewAssistant.Common;
using System.Data.Entity.Migrations;
using System.Linq;
using Configuration = Devart.ReviewAssistant.Data.Migrations.Configuration;
using System.Collections.Generic;
using Devart.Common;

namespace Devart.ReviewAssistant.Data
{
    public class CreateAndMigrateDatabaseInitializer : CreateDatabaseIfNotExists<ReviewAssistantContext>
    {
        /// <summary>
        /// When true, migration stops at the first pending migration; for a missing database
        /// InitializeDatabase returns right after it, without calling the base initializer or
        /// writing the registry value.
        /// </summary>
        public bool ApplyOnlyFirstMigration { get; set; }

        public override void InitializeDatabase(ReviewAssistantContext context)
        {
            bool databaseExists = context.Database.Exists();
            if (databaseExists)
            {
                MigrateDatabase(context);
            }
            else if (ApplyOnlyFirstMigration)
            {
                MigrateDatabase(context);
                return;
            }

            base.InitializeDatabase(context);

            if (!databaseExists)
            {
                context.SaveChanges();
            }

            var migrator = new DbMigrator(new Configuration());
            IEnumerable<string> migrations = migrator.GetDatabaseMigrations();
            if (migrations != null && migrations.Count() > 0)
            {
                // Runs for both existing and newly created databases; with no migration history
                // nothing is written.
                RegistryHelper.SetHKLM64StringValue(ProductPaths.RegistryKey, "DatabaseMigrationId", migrations.First());
            }
        }

        private void MigrateDatabase(ReviewAssistantContext context)
        {
            var migrator = new DbMigrator(new Configuration());
            var pendingMigrations = migrator.GetPendingMigrations();
            if (!pendingMigrations.Any())
                return;

            // A database that exists and has tables but no migration history was not built by
            // these migrations, so applying them is refused instead of running over that schema.
            if (context.Database.Exists() && migrator.GetDatabaseMigrations().Count() == 0 &&
                MsSqlDatabaseHelper.HasTables(ReviewAssistantContext.ConnectionString))
            {
                var text = string.Format("'{0}' database does not have Review Assistant schema migrations",
                    new SqlConnectionStringBuilder(ReviewAssistantContext.ConnectionString).InitialCatalog);
                throw new InvalidOperationException(text);
            }

            if (ApplyOnlyFirstMigration)
            {
                migrator.Update(pendingMigrations.First());
                return;
            }

            var connectionStringBuilder = new SqlConnectionStringBuilder(ReviewAssistantContext.ConnectionString);
            // Backup happens only for LocalDB with an attached file that already exists, e.g.
            // AttachDBFilename Review.mdf gives Review.bak in the same folder.
            if (connectionStringBuilder.DataSource.StartsWith("(localdb)", StringComparison.InvariantCultureIgnoreCase) &&
                File.Exists(connectionStringBuilder.AttachDBFilename))
            {
                var backUpPath = Path.ChangeExtension(connectionStringBuilder.AttachDBFilename, ".bak");
                BackUpDatabase(backUpPath);
            }

            migrator.Update();
        }

        private void BackUpDatabase(string backUpPath)
        {
            using (var connection = new SqlConnection(ReviewAssistantContext.ConnectionString))
            {
                // DB_NAME() resolves to the database the connection opens, and WITH INIT
                // overwrites earlier backup sets in the file, so each run keeps only the latest
                // backup.
                var backupCommand =
                    "DECLARE @db SYSNAME = DB_NAME() BACKUP DATABASE @db TO DISK = @backUpPath WITH INIT";

                using (var command = new SqlCommand(backupCommand, connection))
                {
                    command.Parameters.AddWithValue("@backUpPath", backUpPath);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
