namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Placeholders of the third-party diff tool's arguments; VsDiffExecutor puts the base file for
  /// the base ones and the compared file for the mine ones.
  /// </summary>
  internal static class VsDiffCommandArgs
  {
    public const string BaseFile = "$(BaseFile)";
    public const string BaseTempFile = "$(BaseTempFile)";
    public const string MineFile = "$(MineFile)";
    public const string MineTempFile = "$(MineTempFile)";
  }
}
