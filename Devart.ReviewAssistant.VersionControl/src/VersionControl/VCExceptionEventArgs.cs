using System;
namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Defines a class for storing information about an exception in version control connection.
    /// </summary>
    public class VCExceptionEventArgs : EventArgs
    {
        private VCException exception;

        /// <summary>
        /// Initializes a new instance of the <see cref="VCExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="exception">The exception in version control connection.</param>
        public VCExceptionEventArgs(VCException exception)
        {
            ExceptionInternal(exception);
        }

        /// <summary>
        /// Gets the exception in version control connection.
        /// </summary>
        public VCException Exception
        {
            get
            {
                return this.exception;
            }
        }

        // Use safe property accesors.
        private void ExceptionInternal(VCException value)
        {
            this.exception = value;
        }
    }
}
