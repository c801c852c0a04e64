using System.Linq;
using Devart.ReviewAssistant.Api;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

/// <summary>
/// Lists the users the server returns, by name, deleted users left out.
/// </summary>
internal sealed class UsersCommand : CommandBase {
  private readonly UsersParameters parameters = new UsersParameters();

  protected override string CommandName { get { return "Show users registered on the server."; } }
  protected override ParametersBase GetParameters { get { return parameters; } }

  /// <summary>
  /// When the request fails, nothing is written, so a failed call leaves no partial document and
  /// the server's result is passed back unchanged.
  /// </summary>
  protected override OperationResult Execute(IOutputWriter outputWriter, IReviewAssistantService service, LoginInfo loginInfo) {
    // The same request as the projects command: the whole hierarchy, users included.
    DataFilter filter = new DataFilter { Version = -1, ProjectFilter = new ProjectFilter(true) };
    HierarchyData data;
    OperationResult result = service.GetHierarchyData(loginInfo, filter, out data);
    if (!result.IsOk) {
      return result;
    }
    outputWriter.BeginDocument();
    outputWriter.BeginElement("Users");
    // Deleted users are dropped before sorting. OrderBy is stable, so users with equal names keep
    // the order the server sent them in.
    foreach (User user in data.Users.Where(u => !u.IsDeleted).OrderBy(u => u.Name)) {
      outputWriter.BeginElement("User");
      outputWriter.WriteAttribute("Id", user.Id.ToString());
      outputWriter.WriteAttribute("Name", user.Name);
      outputWriter.WriteAttribute("FullName", user.FullName);
      outputWriter.WriteAttribute("Email", user.Email);
      // bool.ToString writes True or False, capitalised.
      outputWriter.WriteAttribute("IsAdmin", user.IsAdmin.ToString());
      outputWriter.EndElement();
    }
    outputWriter.EndElement();
    outputWriter.EndDocument();
    return OperationResult.Ok;
  }
}
