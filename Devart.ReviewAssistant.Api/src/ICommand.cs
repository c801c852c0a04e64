/*
 * Contract for a command: expose its parameters, run, and print its usage.
 */
using Devart.ReviewAssistant.Api;

   interface ICommand 
   { 
      ParametersBase GetParameters (); 
         void Execute (); 
         void ShowUsage ();
   }
