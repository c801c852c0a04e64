/*
 * Adds no options; only the shared ParametersBase options apply.
 */
namespace Devart.ReviewAssistant.Api 
{ 
   public class UsersParameters : ParametersBase 
   { 
      public UsersParameters () 
      { 
      }}}
