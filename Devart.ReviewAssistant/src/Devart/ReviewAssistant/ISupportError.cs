using System.Collections.Generic;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A view model that validates itself and keeps the errors found.
    /// </summary>
    public interface ISupportError
    {
        IList<EntityViewModelError> Errors { get; }

        bool Validate();
    }
}
