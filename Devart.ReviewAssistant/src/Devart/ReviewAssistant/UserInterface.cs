namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Punctuation that joins texts shown to the user.
    /// </summary>
    public static class UserInterface
    {
        public const string Colon = ": ";
    }
}
