namespace Devart.ReviewAssistant.Api {
  /// <summary>
  /// Exit codes of the program.
  /// </summary>
  public enum ApiErrorCode {
    Success = 0,
    InvalidArgs = 1,
    OtherError = 2,
    /// <summary>
    /// The one code after which the command's usage is not printed.
    /// </summary>
    StdNotFound = 3
  }
}
