namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// View modes of <see cref="RevisionsDialog"/>
    /// </summary>
    public enum RevisionsDialogMode
    {
        /// <summary>
        /// Adding revisions.
        /// </summary>
        Add = 0,

        /// <summary>
        /// Editing revisions.
        /// </summary>
        Edit = 1,

        /// <summary>
        /// Viewing revisions.
        /// </summary>
        View = 2
    }
}
