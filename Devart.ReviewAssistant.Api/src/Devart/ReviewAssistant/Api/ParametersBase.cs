/*
 * Holds the command-line options shared by every command: a help flag, login credentials, a server
 * address and two output-format switches. Derived parameter classes add the options for their own
 * command. Each public property is tagged with a CommandOption attribute that carries a long name
 * and, for most, a short one. The properties only store and return their values in plain backing
 * fields, with no validation or defaults beyond the language defaults (false or null).
 */
namespace Devart.ReviewAssistant.Api 
{ 
   public abstract class ParametersBase 
   { 
      private bool m_ShowHelp; 
      private string m_Login; 
      private string m_Password; 
      private string m_ServerUrl; 
      private bool m_UseUtf8ForOutput; 
      private bool m_XmlForOutput; 
      /// <summary>
      /// Protected, so the class can only be created through a derived parameters class.
      /// </summary>
      protected ParametersBase() 
      { 
      } 

      [CommandOption("help", "?")]
      public bool ShowHelp 
      { 

         get 
         { 
            return m_ShowHelp; 
         } 

         set 
         { 
            m_ShowHelp = value; 
         } 
      } 

      /// <summary>
      /// Stays null until the option supplies a value; nothing here checks that it was given.
      /// </summary>
      [CommandOption("login", "l")]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Login", Justification = "Name of command, nothing else.")]
       public string Login 
      { 

         get 
         { 
            return m_Login; 
         } 

         set 
         { 
            m_Login = value; 
         } 
      } 

      [CommandOption("password", "pw")]
      public string Password 
      { 

         get 
         { 
            return m_Password; 
         } 

         set 
         { 
            m_Password = value; 
         } 
      } 

      /// <summary>
      /// Kept as the raw string; it is never parsed or checked as a URI here.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "This value stores as string.")]
       [CommandOption("server", "s")]
      public string ServerUrl 
      { 

         get 
         { 
            return m_ServerUrl; 
         } 

         set 
         { 
            m_ServerUrl = value; 
         } 
      } 

      /// <summary>
      /// The utf8 and xml switches are independent booleans, so both can be true at once; this
      /// class does not choose between them.
      /// </summary>
      [CommandOption("utf8")]
      public bool UseUtf8ForOutput 
      { 

         get 
         { 
            return m_UseUtf8ForOutput; 
         } 

         set 
         { 
            m_UseUtf8ForOutput = value; 
         } 
      } 

      [CommandOption("xml")]
      public bool XmlForOutput 
      { 

         get 
         { 
            return m_XmlForOutput; 
         } 

         set 
         { 
            m_XmlForOutput = value; 
         } 
      }}}
