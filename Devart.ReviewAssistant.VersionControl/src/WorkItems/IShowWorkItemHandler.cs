using System;

namespace Devart.ReviewAssistant.WorkItems
{
    /// <summary>
    /// Opens the work items whose URI has the scheme <see cref="WorkItemUriScheme"/>.
    /// </summary>
    public interface IShowWorkItemHandler
    {
        string WorkItemUriScheme { get; }

        IServiceProvider ServiceProvider { get; set; }

        void NavigateToWorkItem(WorkItem workItem);
    }
}
