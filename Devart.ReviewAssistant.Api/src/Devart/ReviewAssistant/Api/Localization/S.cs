namespace Devart.ReviewAssistant.Api.Localization {
  /// <summary>
  /// The texts of the program: its help, the names of the XML it writes and its messages.
  /// </summary>
  internal static class S {
    /// <summary>
    /// A verbatim string, so its line breaks and indentation print exactly as written, and a double
    /// quote inside it would have to be doubled.
    /// </summary>
    public const string PrintHelp =
@"Review Assistant command-line client: asks the server and prints XML.

Usage: ra <command> [options]

Commands:
  projects   Show projects accessible for current user.
  reviews    Show reviews matching the given filters.
  users      Show users registered on the server.

Options of every command:
  -server, -s URL        server address, e.g. http://localhost:85/review_assistant/
  -login, -l NAME        user name
  -password, -pw TEXT    password
  -utf8                  write the output in UTF-8
  -xml                   write the output as XML (the only format)
  -help, -?              show the options of the command

projects:
  -verbose, -v           add the repositories and members of each project
  -project, -pr NAME|ID  show this project only (repeatable)

reviews (list options are repeatable):
  -project, -pr NAME|ID  -status, -st STATUS  -user, -u NAME  -role ROLE
  -title, -t TEXT  -comment, -c TEXT  -revision, -r REVISION
  -CreatedSince, -cs DATE  -CreatedTill, -ct DATE
  -ModifiedSince, -ms DATE  -ModifiedTill, -mt DATE
  -limit N               at most N reviews
  -verbose, -v           add people, repositories and comment counts

Exit codes: 0 success, 1 invalid arguments, 2 other error.";

    public const string ReviewsCmd = "Show reviews matching the given filters.";
    public const string UsageOptions = "Options:";
    public const string ServerNotGiven = "The server address is not given (-server).";
    /// <summary>
    /// The texts with {0} are composite format strings taking one argument; a literal brace in them
    /// would have to be doubled, or formatting throws.
    /// </summary>
    public const string UnknownOption = "Unknown option: {0}.";
    public const string InvalidOptionValue = "Option {0} needs a valid value.";
    public const string UnsupportedRole = "Unsupported role: {0}.";
    public const string UnsupportedStatus = "Unsupported status: {0}.";

    /// <summary>
    /// From here down are the element and attribute names of the XML output. Renaming one changes
    /// what every reader of that XML has to match.
    /// </summary>
    public const string Reviews = "Reviews";
    public const string Review = "Review";
    public const string ReviewAttId = "Id";
    public const string ReviewAttTitle = "Title";
    public const string ReviewAttProjectId = "ProjectId";
    public const string ReviewAttProject = "Project";
    public const string ReviewAttStatus = "Status";
    public const string ReviewAttRole = "Role";
    public const string ReviewAttRevisions = "Revisions";
    public const string ReviewPeople = "People";
    public const string ReviewParticipant = "Participant";
    /// <summary>
    /// Id and Name repeat across Participant and Repository, which is allowed because an attribute
    /// name only has to be unique within its own element.
    /// </summary>
    public const string ParticipantAttId = "Id";
    public const string ParticipantAttName = "Name";
    public const string ReviewRepositories = "Repositories";
    public const string ReviewRepo = "Repository";
    public const string RepoAttId = "Id";
    public const string RepoAttName = "Name";
    public const string ReviewCounters = "Counters";
    public const string CommentAttTotal = "Comments";
    public const string CommentAttOpen = "CommentsOpen";
    public const string DefectAttTotal = "Defects";
    public const string DefectAttOpen = "DefectsOpen";
  }
}
