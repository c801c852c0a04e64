/*
 * Lists the projects the service returns for the logged-in user, optionally narrowed to projects
 * given by id or name, and writes them through IOutputWriter as a Projects element holding one
 * Project element each. Execute fetches all hierarchy data in one call, builds a user lookup keyed
 * by Guid, sorts the projects by name and passes each match to WriteProject. In verbose mode
 * WriteProject adds the repositories, sorted by creation time, and the project users, sorted by
 * full name. The three static selector fields hold delegates made on first use and shared by all
 * instances. A failed service result is returned before anything is written.
 */
using System.Runtime.CompilerServices;
using Devart.ReviewAssistant.Api;

  internal sealed class ProjectsCommand : CommandBase 
  { 
     /// <summary>
     /// Cached OrderBy key selectors, created on first use inside Execute and WriteProject and then
     /// reused for all later calls.
     /// </summary>
     private static System.Func<Devart.ReviewAssistant.Contracts.ProjectInfo, string> projectNameSelector; 
     private static System.Func<Devart.ReviewAssistant.Models.Repository, System.DateTime> repositoryCreatedSelector; 
     private static System.Func<System.Collections.Generic.KeyValuePair<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User>, string> userFullNameSelector; 
     /// <summary>
     /// The object GetParameters returns; Execute reads its Projects list and WriteProject reads
     /// IsVerbose.
     /// </summary>
     private readonly ProjectsParameters parameters = new ProjectsParameters(); 
  protected override string CommandName  
    {  
      get { return "Show projects accessible for current user."; }
      }
  protected override ParametersBase GetParameters  
    {  
      get { return parameters; }
     }
     protected override Devart.ReviewAssistant.Contracts.OperationResult Execute (IOutputWriter outputWriter, Devart.ReviewAssistant.Contracts.IReviewAssistantService service, Devart.ReviewAssistant.Contracts.LoginInfo loginInfo) 
     { 

         Devart.ReviewAssistant.Contracts.DataFilter df = new Devart.ReviewAssistant.Contracts.DataFilter { Version = -1, ProjectFilter = new Devart.ReviewAssistant.Contracts.ProjectFilter(true) }; 
           // allData is used only after the result is checked as OK.
           Devart.ReviewAssistant.Contracts.OperationResult result = service.GetHierarchyData(loginInfo, df, out Devart.ReviewAssistant.Contracts.HierarchyData allData); 
         // Returning before BeginDocument means a failure leaves no half-opened document in the
         // output.
         if (!result.IsOk) 
         { 
           
            return result; 
         } 

         outputWriter.BeginDocument (); 
         outputWriter.BeginElement ("Projects"); 
         // An empty Projects list means no filter, so every project is written.
         bool showAllProjects = parameters.Projects.Count == 0; 
           System.Collections.Generic.List<string> filteredProjectNames = new System.Collections.Generic.List<string>(); 
         // Both the requested values and the project values are upper-cased with the invariant
         // culture, which makes the match case-insensitive: "alpha" selects a project named
         // "Alpha".
         foreach (string projectsKeyValue in parameters.Projects) 
         { 
           
            filteredProjectNames.Add(projectsKeyValue.ToUpperInvariant()); 
         } 

         // Users.Add throws ArgumentException if two users share an Id.
         System.Collections.Generic.Dictionary<System.Guid, Devart.ReviewAssistant.Models.User> users = CreateUsersDictionary(allData); 
         Devart.ReviewAssistant.Contracts.ProjectInfo[] projects = allData.Projects; 
         if (projectNameSelector == null) 
         { 
           projectNameSelector = new System.Func<Devart.ReviewAssistant.Contracts.ProjectInfo, string>(GetProjectName); 
         } 

         // OrderBy is stable, so projects with the same name keep the order the service returned
         // them in.
         foreach (Devart.ReviewAssistant.Contracts.ProjectInfo pi in System.Linq.Enumerable.OrderBy<Devart.ReviewAssistant.Contracts.ProjectInfo, string>(projects, projectNameSelector)) 
           {
             
               // Guid.ToString gives lower-case hex with hyphens; upper-casing both sides lets an
               // id typed in either case match.
               string upperCaseId = pi.Project.Id.ToString().ToUpperInvariant(); 
             string upperCaseName = pi.Project.Name.ToUpperInvariant(); 
             // One combined test, so a project is written once even when both its id and its name
             // were requested. A requested value that matches nothing is simply ignored.
             if (showAllProjects || filteredProjectNames.Contains(upperCaseId) || filteredProjectNames.Contains(upperCaseName)) 
             { 
               
                  WriteProject(outputWriter, users, pi); 
             } 
         } 

         // Closes the Projects element opened before the loop, so the document stays balanced even
         // when no project matched.
         outputWriter.EndElement (); 
         outputWriter.EndDocument (); 
         return Devart.ReviewAssistant.Contracts.OperationResult.Ok; 
     } 

     /// <summary>
     /// Maps each user's Id to the User record, so WriteProject can find full names by the UserId
     /// held in each project membership.
     /// </summary>
     private static System.Collections.Generic.Dictionary<System.Guid, Devart.ReviewAssistant.Models.User> CreateUsersDictionary(Devart.ReviewAssistant.Contracts.HierarchyData allData) 
     { 
         System.Collections.Generic.Dictionary<System.Guid, Devart.ReviewAssistant.Models.User> users = new System.Collections.Generic.Dictionary<System.Guid, Devart.ReviewAssistant.Models.User>(); 
         foreach (Devart.ReviewAssistant.Models.User user in allData.Users) 
         { 
           
            users.Add(user.Id, user); 
         } 

         return users; 
     } 

     /// <summary>
     /// Always writes a Project element with Id and Name. In verbose mode it adds Repositories and
     /// Users child elements, which are written even when empty or when the source list is null.
     /// </summary>
     private void WriteProject(IOutputWriter outputWriter, System.Collections.Generic.Dictionary<System.Guid, Devart.ReviewAssistant.Models.User> users, Devart.ReviewAssistant.Contracts.ProjectInfo projectInfo) 
     { 
         outputWriter.BeginElement ("Project"); 
         outputWriter.WriteAttribute ("Id", projectInfo.Project.Id.ToString()); 
         outputWriter.WriteAttribute ("Name", projectInfo.Project.Name); 
         if (parameters.IsVerbose) 
         { 
           outputWriter.BeginElement ("Repositories"); 
             // A null Repositories list still yields an empty Repositories element, because it was
             // opened above and is closed after this block.
             if (projectInfo.Repositories != null) 
             { 
               if (repositoryCreatedSelector == null) 
               { 
                 repositoryCreatedSelector = new System.Func<Devart.ReviewAssistant.Models.Repository, System.DateTime>(GetRepositoryCreated); 
               } 

               // Deleted repositories are sorted with the rest and skipped inside the loop, so
               // they do not change the order of the ones shown.
               foreach (Devart.ReviewAssistant.Models.Repository repository in System.Linq.Enumerable.OrderBy<Devart.ReviewAssistant.Models.Repository, System.DateTime>(projectInfo.Repositories, repositoryCreatedSelector)) 
               { 
                 if (!repository.IsDeleted) 
                   {
                     outputWriter.BeginElement ("Repository"); 
                     outputWriter.WriteAttribute ("Id", repository.Id.ToString()); 
                     outputWriter.WriteAttribute ("Description", repository.Description); 
                     outputWriter.WriteAttribute ("Type", repository.Info.Type.ToString()); 
                     outputWriter.WriteAttribute ("Host", repository.Info.Host); 
                     outputWriter.WriteAttribute ("RemoteDirectory", repository.Info.RemoteDirectory); 
                     outputWriter.WriteAttribute ("WorkingDirectory", repository.WorkingDirectory); 
                     outputWriter.EndElement (); 
                 } 
               } 
           } 

           // Closing Repositories before opening Users makes the two elements siblings under
           // Project.
           outputWriter.EndElement (); 
           outputWriter.BeginElement ("Users"); 
             if (projectInfo.Users != null) 
             { 
               // Pairs each project membership with its User record, so each output row can carry
               // the role from one and the full name from the other.
               System.Collections.Generic.Dictionary<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User> usersDictionary = new System.Collections.Generic.Dictionary<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User>(); 
                 foreach (Devart.ReviewAssistant.Models.ProjectUser projectUser in projectInfo.Users) 
                 { 
                   
                     // The indexer throws KeyNotFoundException if a project user's UserId is
                     // missing from allData.Users.
                     usersDictionary.Add(projectUser, users[projectUser.UserId]); 
                 } 

                 if (userFullNameSelector == null) 
                 { 
                   userFullNameSelector = new System.Func<System.Collections.Generic.KeyValuePair<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User>, string>(GetUserFullName); 
                 } 

                 // OrderBy is lazy; the sort runs when the foreach below enumerates it.
                 System.Linq.IOrderedEnumerable<System.Collections.Generic.KeyValuePair<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User>> orderedUsers = System.Linq.Enumerable.OrderBy<System.Collections.Generic.KeyValuePair<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User>, string>(usersDictionary, userFullNameSelector); 
                 foreach (System.Collections.Generic.KeyValuePair<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User> pu in orderedUsers) 
                   {
                     outputWriter.BeginElement ("User"); 
                     outputWriter.WriteAttribute ("Id", pu.Key.UserId.ToString()); 
                     outputWriter.WriteAttribute ("FullName", pu.Value.FullName); 
                     outputWriter.WriteAttribute ("Role", pu.Key.Role.ToString()); 
                     outputWriter.EndElement (); 
                 } 
           } 

           // Closes Users; the final EndElement below then closes Project whether or not verbose
           // mode ran.
           outputWriter.EndElement (); 
         } 

         outputWriter.EndElement (); 
     }
     /// <summary>
     /// Key selector for sorting user pairs; it reads only the User half, so the role plays no part
     /// in the order.
     /// </summary>
     private static string GetUserFullName(System.Collections.Generic.KeyValuePair<Devart.ReviewAssistant.Models.ProjectUser, Devart.ReviewAssistant.Models.User> pair) 
     { 
         return pair.Value.FullName; 
     }
     /// <summary>
     /// Sort key for repositories: the creation time from the repository's RowInfo.
     /// </summary>
     private static System.DateTime GetRepositoryCreated(Devart.ReviewAssistant.Models.Repository repository) 
     { 
         return repository.RowInfo.Created; 
     }
     /// <summary>
     /// Sort key for projects; the name is ordered as is, not upper-cased as in the filter.
     /// </summary>
     private static string GetProjectName(Devart.ReviewAssistant.Contracts.ProjectInfo projectInfo) 
     { 
         return projectInfo.Project.Name; 
     }}
