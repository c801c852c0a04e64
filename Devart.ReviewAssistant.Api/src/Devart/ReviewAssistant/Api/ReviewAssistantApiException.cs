/*
 * Exception carrying an ApiErrorCode and optional extra text. Message builds its text from that
 * code plus the text, and GetExitCode returns the stored code to callers in the same assembly.
 */
namespace Devart.ReviewAssistant.Api 
{ 
  public sealed class ReviewAssistantApiException : System.Exception 
  { 
     private readonly ApiErrorCode m_ReturnCode; 
     private readonly string m_AdditionalInformation; 
     internal ReviewAssistantApiException (ApiErrorCode returnCode, string additionalInformation) 
     { 
         m_ReturnCode = returnCode; 
         m_AdditionalInformation = additionalInformation; 
     } 

     public override string Message 
     { 
         get 
         { 
             // Codes other than the two handled below leave this empty, so the message may be only
             // the extra text, or an empty string.
             string message = string.Empty; 
           switch (GetExitCode ())
           { 
             case ApiErrorCode.OtherError: 
                   message = "Token file not found. Author must be logged in before sending any request." + System.Environment.NewLine; 
                   break; 
               case ApiErrorCode.InvalidArgs: 
                   message = "Specified command is not supported." + System.Environment.NewLine; 
                   break; 
           } 

             // Null or whitespace-only extra text is dropped. Example: InvalidArgs with "x" gives
             // the fixed sentence, a newline, then "x".
             if (!string.IsNullOrWhiteSpace(m_AdditionalInformation)) 
             { 
               
                  message += m_AdditionalInformation; 
             } 

             return message; 
         } 
     } 

     internal ApiErrorCode GetExitCode ()  
     {  
       return m_ReturnCode; 
      }}}
