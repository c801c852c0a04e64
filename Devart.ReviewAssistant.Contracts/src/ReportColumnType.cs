/*
 * Kinds of values a report column can hold, including links and revision fields.
 */
namespace Devart.ReviewAssistant.Contracts
{
    public enum ReportColumnType
    {
        String,
        Int,
        Double,
        DateTime,
        RevisionStatus,
        RevisionId,
        ReviewLink,
        UriLink
    }
}
