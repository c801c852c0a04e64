using System.Collections.Generic;
using System.Text;

namespace Devart.Common {
  /// <summary>
  /// Splits a whole command line (Environment.CommandLine, program path first) into arguments.
  /// </summary>
  public static class CommandLineParser {
    /// <summary>
    /// Drops the program path. A token starting with '-' or '/' is an option and takes the next
    /// token as its value unless that one is an option too; any other token is an argument of its
    /// own. Double quotes group words and are removed.
    /// </summary>
    public static List<CommandLineArgument> Parse(string commandLine) {
      List<string> tokens = Split(commandLine);
      List<CommandLineArgument> arguments = new List<CommandLineArgument>();
      for (int i = 1; i < tokens.Count; i++) {
        if (!IsOption(tokens[i])) {
          arguments.Add(new CommandLineArgument(tokens[i], null));
          continue;
        }
        string name = tokens[i].Substring(1);
        string value = null;
        if (i + 1 < tokens.Count && !IsOption(tokens[i + 1])) {
          value = tokens[++i];
        }
        arguments.Add(new CommandLineArgument(name, value));
      }
      return arguments;
    }

    private static bool IsOption(string token) {
      return token.Length > 1 && (token[0] == '-' || token[0] == '/');
    }

    private static List<string> Split(string commandLine) {
      List<string> tokens = new List<string>();
      StringBuilder token = null;
      bool quoted = false;
      foreach (char c in commandLine ?? string.Empty) {
        if (c == '"') {
          quoted = !quoted;
          token = token ?? new StringBuilder();
        } else if (char.IsWhiteSpace(c) && !quoted) {
          if (token != null) {
            tokens.Add(token.ToString());
          }
          token = null;
        } else {
          (token = token ?? new StringBuilder()).Append(c);
        }
      }
      if (token != null) {
        tokens.Add(token.ToString());
      }
      return tokens;
    }
  }
}
