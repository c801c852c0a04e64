/*
 * Adds a verbose switch and a list of project names or ids to the shared options. The list is
 * created in the constructor and exposed without a setter, so callers fill the existing list.
 */
namespace Devart.ReviewAssistant.Api 
{ 
  public sealed class ProjectsParameters : ParametersBase 
  { 
     private bool m_IsVerbose; 
     private System.Collections.Generic.List<string> m_Projects; 
     /// <summary>
     /// Creating the list here means Projects never returns null; an empty list is what
     /// ProjectsCommand reads as no filter.
     /// </summary>
     public ProjectsParameters () 
      { 
         PropertySetProjects (new System.Collections.Generic.List<string>()); 
      } 

      [CommandOption("verbose", "v")]
      public bool IsVerbose 
      { 

         get 
         { 
            return m_IsVerbose; 
         } 

         set 
         { 
            m_IsVerbose = value; 
         } 
      } 

      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Now it is hard to do it without generic list.")]
       [CommandOption("project", "pr")]
      public System.Collections.Generic.List<string> Projects 
      { 

         get 
         { 
            return m_Projects; 
         } 
      } 

      /// <summary>
      /// Only the constructor calls this, so the list reference never changes afterwards.
      /// </summary>
      private void PropertySetProjects(System.Collections.Generic.List<string> value) 
      { 
         m_Projects = value; 
      }}}
