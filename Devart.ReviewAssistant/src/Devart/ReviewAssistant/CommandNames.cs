namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The commands of review links, upper case.
    /// </summary>
    public static class CommandNames
    {
        /// <summary>
        /// A link to a review or to a comment of it; the links name it "comment".
        /// </summary>
        public const string Comment = "COMMENT";
    }
}
