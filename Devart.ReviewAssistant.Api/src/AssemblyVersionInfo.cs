/// <summary>
/// The version every assembly of the product carries.
/// </summary>
internal static class AssemblyVersionInfo {
  public const string Version = "3.6.430.0";
}
