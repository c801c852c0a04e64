using System;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// An error of a version control client. It carries the outcome that the connection reports.
    /// </summary>
    public class VCException : Exception
    {
        public VCException(string message)
            : this(message, null)
        {
        }

        public VCException(string message, Exception innerException)
            : this(message, innerException, VCOperationResultType.CommonError, false)
        {
        }

        /// <param name="mustBeShown">True when the error is shown to the user even where other errors are passed over.</param>
        public VCException(string message, Exception innerException, VCOperationResultType operationResultType, bool mustBeShown)
            : base(message, innerException)
        {
            OperationResultType = operationResultType;
            MustBeShown = mustBeShown;
        }

        public VCOperationResultType OperationResultType { get; private set; }

        public bool MustBeShown { get; private set; }

        public static VCException CreateOperationCanceledException()
        {
            return new VCException(new OperationCanceledException().Message, null, VCOperationResultType.Canceled, false);
        }
    }
}
