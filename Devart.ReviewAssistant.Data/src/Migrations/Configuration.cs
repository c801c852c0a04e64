/*
 * Migration settings for the context: schema changes are applied automatically, migration commands
 * may run for up to 180 seconds, and seeding adds no data.
 */
using System.Data.Entity.Migrations;

namespace Devart.ReviewAssistant.Data.Migrations
{
    public sealed class Configuration : DbMigrationsConfiguration<ReviewAssistantContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
            CommandTimeout = 180;
        }

        protected override void Seed(ReviewAssistantContext context)
        {
        }
    }
}
