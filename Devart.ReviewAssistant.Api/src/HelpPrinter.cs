/*
 * Writes the localized general help text to standard output.
 */
using System;
using Devart.Common;
using Devart.ReviewAssistant.Api;
using Devart.ReviewAssistant.Api.Localization;

internal static class HelpPrinter {
  internal static void WriteHelp() {
    Console.WriteLine(S.PrintHelp);
  }
}
