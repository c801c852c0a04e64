namespace Devart.Common {
  /// <summary>
  /// One argument of a command line: a verb or an option name (without its leading '-' or '/')
  /// and the value that follows the option, or null when none follows.
  /// </summary>
  public sealed class CommandLineArgument {
    public CommandLineArgument(string argumentName, string argumentValue) {
      ArgumentName = argumentName;
      ArgumentValue = argumentValue;
    }

    public string ArgumentName { get; private set; }

    public string ArgumentValue { get; private set; }
  }
}
