namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Texts of the package's own failures.
  /// </summary>
  internal static class AddonResources
  {
    public const string ServiceFailedText = "The {0} service cannot be obtained.";
  }
}
