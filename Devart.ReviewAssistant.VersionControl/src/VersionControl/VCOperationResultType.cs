namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Outcome of an operation of a version control connection.
    /// </summary>
    public enum VCOperationResultType
    {
        Success,
        Canceled,
        CommonError
    }
}
