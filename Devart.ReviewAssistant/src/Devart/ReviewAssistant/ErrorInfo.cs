using System;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A failure with the name of the operation it happened in.
    /// </summary>
    public class ErrorInfo
    {
        public ErrorInfo(Exception exception, string caller)
        {
            Exception = exception;
            Caller = caller;
        }

        public Exception Exception { get; private set; }

        public string Caller { get; private set; }
    }
}
