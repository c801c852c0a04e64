/*
 * Holds one validation error message for a view model. The message is set once in the constructor
 * and read back through Message, for example when errors are joined for display.
 */
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    public class EntityViewModelError
    {
        private readonly string message;

        public EntityViewModelError(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get { return this.message; }
        }
    }
}
