namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// The value of a version control query together with the outcome of the query.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public class VCOperationResult<T>
    {
        public VCOperationResult(VCOperationResultType resultType, T value)
        {
            ResultType = resultType;
            Value = value;
        }

        public VCOperationResultType ResultType { get; private set; }

        public T Value { get; private set; }
    }
}
