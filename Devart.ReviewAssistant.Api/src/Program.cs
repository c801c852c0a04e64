/*
 * Runs the command-line tool: parses the arguments, picks a command from the first verb, binds the
 * remaining options to it and executes it. On failure it prints an error and, unless the code is
 * StdNotFound, usage text. The process then exits with an ApiErrorCode value.
 */
using System.Diagnostics.CodeAnalysis;
using Devart.ReviewAssistant.Api;

  internal sealed class Program 
  { 
     [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Console.WriteLine(System.String)", Justification = "Code will be hard to read if we not suppress it.")]
     public static void Main() 

     { 
         ApiErrorCode return_code = ApiErrorCode.Success; 
         ICommand command = null; 
         try 
         { 
           System.Collections.Generic.List<Devart.Common.CommandLineArgument> arguments = Devart.Common.CommandLineParser.Parse(System.Environment.CommandLine); 
           // No arguments, or a first argument whose name contains "?" or "h", shows help;
           // Environment.Exit ends the process, so nothing below runs.
           if (arguments.Count == 0 || arguments[0].ArgumentName.Contains("?") || arguments[0].ArgumentName.Contains("h")) 
           { 
 
               HelpPrinter.WriteHelp();
              // An empty command line counts as misuse (InvalidArgs), while an explicit help
              // request exits with Success.
              System.Environment.Exit(arguments.Count == 0 ? (int)ApiErrorCode.InvalidArgs : (int)ApiErrorCode.Success); 
           } 

           command = GetCommandForVerb(arguments[0].ArgumentName); 
           if (command == null) 
           { 

               throw new Devart.ReviewAssistant.Api.ReviewAssistantApiException(ApiErrorCode.InvalidArgs, "Specified command is not supported."); 
           } 

           // Drops the verb so the binder sees only the command's options.
           arguments.RemoveAt(0); 
           ArgumentBinder.HandleArguments(arguments, command, System.Globalization.CultureInfo.CurrentCulture); 
           command.Execute (); 
         } 
         catch (System.Exception e) 
         { 
           // Defaults to OtherError; only a ReviewAssistantApiException supplies its own exit code
           // and a short message, while other exceptions print full details.
           return_code = ApiErrorCode.OtherError; 
             ReviewAssistantApiException rae = e as Devart.ReviewAssistant.Api.ReviewAssistantApiException; 
             if (rae != null) 
             { 
               System.Console.Error.WriteLine(e.Message); 
               return_code = rae.GetExitCode (); 
             } 
             else 
             { 
               
                  System.Console.Error.WriteLine("An error occured. Error details: " + e.ToString()); 
             } 

           // Print help. 

             if (return_code != ApiErrorCode.StdNotFound) 
             { 
               
                  System.Console.WriteLine(); 
                 // Shows the command's own usage once the verb was resolved, otherwise the general
                 // help.
                 if (command != null) 
                 { 
                   command.ShowUsage (); 
                 } 
                 else 
                 {
                   HelpPrinter.WriteHelp(); 
                 } 
             } 
         } 

         System.Environment.Exit((int)return_code); 
     }

     /// <summary>
     /// Maps a verb to a new command, ignoring case; unknown verbs give null.
     /// </summary>
     private static ICommand GetCommandForVerb(string verb) 
     { 
         switch (verb.ToUpperInvariant())
         { 
           case "PROJECTS": 
               return new ProjectsCommand(); 
           case "REVIEWS": 
               return new ReviewsListCommand(); 
           case "USERS": 
               return new UsersCommand(); 
           default: 
               return null; 
         } 
     } 
  }
