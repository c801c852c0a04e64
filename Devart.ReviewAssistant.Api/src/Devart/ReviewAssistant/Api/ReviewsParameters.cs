/*
 * Holds the filter options for a reviews query on top of the shared ones: lists of projects,
 * statuses, users, roles, titles, comments and revisions, four date bounds, a verbose switch and
 * an optional result limit. The constructor creates every list once, and the list properties have
 * only getters, so option values are added to those lists and never replace them. Dates and the
 * limit are plain settable properties. Each public property carries a CommandOption attribute
 * naming its option.
 */
namespace Devart.ReviewAssistant.Api 
{ 
  public sealed class ReviewsParameters : ParametersBase 
  { 
     /// <summary>
     /// The list fields are assigned only through their private PropertySet helpers, each called
     /// once from the constructor.
     /// </summary>
     private System.Collections.Generic.List<string> m_Projects; 
     /// <summary>
     /// The four DateTime fields default to DateTime.MinValue when no option sets them, and that
     /// value cannot be told apart from an explicit MinValue.
     /// </summary>
     private System.DateTime m_CreatedSince; 
     private System.DateTime m_CreatedTill; 
     private System.DateTime m_ModifiedSince; 
     private System.DateTime m_ModifiedTill; 
     private System.Collections.Generic.List<string> m_ReviewStatuses; 
     private System.Collections.Generic.List<string> m_Users; 
     private System.Collections.Generic.List<string> m_Roles; 
     private System.Collections.Generic.List<string> m_Titles; 
     private System.Collections.Generic.List<string> m_Comments; 
     private System.Collections.Generic.List<string> m_Revisions; 
     private bool m_VerboseMode; 
     /// <summary>
     /// Nullable, so null means no limit was given, unlike the DateTime fields.
     /// </summary>
     private System.Nullable<int> m_Limit; 
     /// <summary>
     /// Each list is created here so that none of the list getters ever returns null; an unused
     /// option leaves its list empty rather than null.
     /// </summary>
     public ReviewsParameters () 
      { 
         PropertySetStatus (new System.Collections.Generic.List<string>()); 
         PropertySetUser (new System.Collections.Generic.List<string>()); 
         PropertySetRole (new System.Collections.Generic.List<string>()); 
         PropertySetRevision (new System.Collections.Generic.List<string>()); 
         PropertySetTitle (new System.Collections.Generic.List<string>()); 
         PropertySetComment (new System.Collections.Generic.List<string>()); 
         PropertySetProject (new System.Collections.Generic.List<string>()); 
      } 

      /// <summary>
      /// The getter hands out the live list, so whatever adds values to it changes this object's
      /// state directly.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       [CommandOption("project", "pr")]
      public System.Collections.Generic.List<string> Project 
      { 

         get 
         { 
            return m_Projects; 
         } 
      } 

      /// <summary>
      /// Like the other PropertySet helpers, only the constructor calls this.
      /// </summary>
      private void PropertySetProject(System.Collections.Generic.List<string> value) 
      { 
         m_Projects = value; 
      } 

      /// <summary>
      /// Option names for the date bounds start with a capital letter, while the other options in
      /// this class are lower case.
      /// </summary>
      [CommandOption("CreatedSince", "cs")]
      public System.DateTime CreatedSince 
      { 

         get 
         { 
            return m_CreatedSince; 
         } 

         set 
         { 
            m_CreatedSince = value; 
         } 
      } 

      /// <summary>
      /// Paired with CreatedSince; nothing here checks that the upper bound is not earlier than the
      /// lower one.
      /// </summary>
      [CommandOption("CreatedTill", "ct")]
      public System.DateTime CreatedTill 
      { 

         get 
         { 
            return m_CreatedTill; 
         } 

         set 
         { 
            m_CreatedTill = value; 
         } 
      } 

      /// <summary>
      /// Modification-date lower bound; set independently of the creation bounds above.
      /// </summary>
      [CommandOption("ModifiedSince", "ms")]
      public System.DateTime ModifiedSince 
      { 

         get 
         { 
            return m_ModifiedSince; 
         } 

         set 
         { 
            m_ModifiedSince = value; 
         } 
      } 

      /// <summary>
      /// Paired with ModifiedSince, with the same lack of an ordering check between the two bounds.
      /// </summary>
      [CommandOption("ModifiedTill", "mt")]
      public System.DateTime ModifiedTill 
      { 

         get 
         { 
            return m_ModifiedTill; 
         } 

         set 
         { 
            m_ModifiedTill = value; 
         } 
      } 

      /// <summary>
      /// Status values are kept as raw strings; nothing here checks them against known statuses.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       [CommandOption("status", "st")]
      public System.Collections.Generic.List<string> Status 
      { 

         get 
         { 
            return m_ReviewStatuses; 
         } 
      } 

      private void PropertySetStatus(System.Collections.Generic.List<string> value) 
      { 
         m_ReviewStatuses = value; 
      } 

      /// <summary>
      /// Holds the raw strings given for the user option, without lookup or validation.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       [CommandOption("user", "u")]
      public System.Collections.Generic.List<string> User 
      { 

         get 
         { 
            return m_Users; 
         } 
      } 

      private void PropertySetUser(System.Collections.Generic.List<string> value) 
      { 
         m_Users = value; 
      } 

      /// <summary>
      /// Given only one option name, as is limit; the other list options here also have a short
      /// form.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       [CommandOption("role")]
      public System.Collections.Generic.List<string> Role 
      { 

         get 
         { 
            return m_Roles; 
         } 
      } 

      private void PropertySetRole(System.Collections.Generic.List<string> value) 
      { 
         m_Roles = value; 
      } 

      /// <summary>
      /// Titles are collected as given; how they are matched is not decided here.
      /// </summary>
      [CommandOption("title", "t")]
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       public System.Collections.Generic.List<string> Title 
      { 

         get 
         { 
            return m_Titles; 
         } 
      } 

      private void PropertySetTitle(System.Collections.Generic.List<string> value) 
      { 
         m_Titles = value; 
      } 

      /// <summary>
      /// Same pattern as the other list options: a live list, filled in place.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       [CommandOption("comment", "c")]
      public System.Collections.Generic.List<string> Comment 
      { 

         get 
         { 
            return m_Comments; 
         } 
      } 

      private void PropertySetComment(System.Collections.Generic.List<string> value) 
      { 
         m_Comments = value; 
      } 

      /// <summary>
      /// Revision values are stored as plain strings, not parsed into numbers.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       [CommandOption("revision", "r")]
      public System.Collections.Generic.List<string> Revision 
      { 

         get 
         { 
            return m_Revisions; 
         } 
      } 

      private void PropertySetRevision(System.Collections.Generic.List<string> value) 
      { 
         m_Revisions = value; 
      } 

      /// <summary>
      /// Uses the same "verbose" and "v" names as ProjectsParameters.IsVerbose, but under a
      /// different property name.
      /// </summary>
      [CommandOption("verbose", "v")]
      public bool VerboseMode 
      { 

         get 
         { 
            return m_VerboseMode; 
         } 

         set 
         { 
            m_VerboseMode = value; 
         } 
      } 

      /// <summary>
      /// Stays null unless the option sets it; zero or negative values are not rejected here.
      /// </summary>
      [CommandOption("limit")]
      public System.Nullable<int> Limit 
      { 

         get 
         { 
            return m_Limit; 
         } 

         set 
         { 
            m_Limit = value; 
         } 
      }}}
