namespace Devart.ReviewAssistant.Interfaces
{
    public static class CQADConstants
    {
        /// <summary>
        /// The tag of the menu item that sorts a user grid by user name.
        /// </summary>
        public const string SETTINGS_KEY_SortByUserNameGrid = "SortByUserNameGrid";
    }
}
