/*
 * Three ways a project filter can be set: none, all, or specified.
 */
namespace Devart.ReviewAssistant.Contracts
{
    public enum ProjectFilterType
    {
        None,
        All,
        Specified
    }
}
