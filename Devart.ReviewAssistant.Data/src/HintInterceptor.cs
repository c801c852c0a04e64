/*
 * Intercepts data reader commands and appends a recompile hint to SELECT statements when the
 * owning ReviewAssistantContext has UseRecompileOption set, so SQL Server builds a fresh plan for
 * each execution. For example, "SELECT * FROM Reviews" becomes "SELECT * FROM Reviews OPTION
 * (RECOMPILE)", and other commands pass through unchanged.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;

namespace Devart.ReviewAssistant.Data
{
    public class HintInterceptor : DbCommandInterceptor
    {
        public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            var reviewAssistantContext = interceptionContext.DbContexts
                .FirstOrDefault(db => db is ReviewAssistantContext) as ReviewAssistantContext;

            if (reviewAssistantContext != null && reviewAssistantContext.UseRecompileOption &&
                command.CommandText.StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
            {
                command.CommandText = command.CommandText + " OPTION (RECOMPILE)";
            }

            base.ReaderExecuting(command, interceptionContext);
        }
    }
}
