namespace Devart.ReviewAssistant
{
    public static class FilterTreeViewModel
    {
        /// <summary>
        /// Joins the ids of a review, a review repository and a file path into one key.
        /// </summary>
        public const string CombinedIdSeparator = "|";
    }
}
