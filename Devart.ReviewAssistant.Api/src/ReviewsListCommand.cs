/*
 * Lists reviews that match command-line filters and writes them as a Reviews document. Bound
 * options are held in a ReviewsParameters instance, which CreateFilter turns into a ReviewsFilter.
 * Role and status names are converted at that point, so bad names fail before the service is
 * called. The service result is then written element by element. Verbose mode adds participants,
 * repositories and comment and defect counters to each review.
 */
using System.Collections.Generic;
using System.Globalization;
using Devart.Common;
using Devart.ReviewAssistant.Api;
using Devart.ReviewAssistant.Api.Localization;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

internal sealed class ReviewsListCommand : CommandBase {
  /// <summary>
  /// Exposed through GetParameters; CreateFilter and WriteReview read it during Execute.
  /// </summary>
  private readonly ReviewsParameters cmdParameters = new ReviewsParameters();

  public ReviewsListCommand() {
  }

  protected override string CommandName { get { return S.ReviewsCmd; } }
  protected override ParametersBase GetParameters { get { return cmdParameters; } }

  /// <summary>
  /// Builds the filter first, so an unknown role or status throws InvalidArgs before any service
  /// call. If the service result is a failure, nothing is written and that result is returned
  /// unchanged.
  /// </summary>
  protected override OperationResult Execute(IOutputWriter resultWriter, IReviewAssistantService raService, LoginInfo loginInfo) {
    ReviewsFilter filter = CreateFilter();
    ReviewsApiInfo reviewList;
    OperationResult res = raService.GetReviews(loginInfo, filter, out reviewList);
    if (!res.IsOk) {
      return res;
    }
    // The Reviews root element stays open while each review is appended, and an empty list still
    // yields an empty Reviews element.
    resultWriter.BeginDocument();
    resultWriter.BeginElement(S.Reviews);
    foreach (ReviewApiInfo review in reviewList.Reviews) {
      WriteReview(resultWriter, review);
    }
    resultWriter.EndElement();
    resultWriter.EndDocument();
    return OperationResult.Ok;
  }
  
  /// <summary>
  /// Turns role names into ReviewRole values, ignoring case. An empty input list gives an empty
  /// result. Any name that is not recognised throws InvalidArgs.
  /// </summary>
  private static List<ReviewRole> GetRoles(List<string> roles) {
    List<ReviewRole> reviewerRolesList = new List<ReviewRole>();
    // Assignee is matched against its description text before falling back to TryParse on enum
    // member names, so either spelling is accepted.
    string authorRoleStr = EnumDescription.FromValue(ReviewRole.Assignee).Description;
    foreach (string role in roles) {
      if (authorRoleStr.Equals(role, System.StringComparison.OrdinalIgnoreCase)) {
        reviewerRolesList.Add(ReviewRole.Assignee);
        continue;
      }
      
      ReviewRole rr;
      // Case-insensitive: "reviewer" and "REVIEWER" both give ReviewRole.Reviewer.
      bool ok = System.Enum.TryParse(role, true, out rr);
      if (ok) {
        reviewerRolesList.Add(rr);
      } else {
        throw new ReviewAssistantApiException(ApiErrorCode.InvalidArgs, 
          string.Format(CultureInfo.CurrentCulture, S.UnsupportedRole, role));
      }
    }
    return reviewerRolesList;
  }

  /// <summary>
  /// Same rule as for roles: case-insensitive parsing, and the first unknown status throws
  /// InvalidArgs.
  /// </summary>
  private static List<ReviewStatus> GetStatuses(List<string> statuses) {
    List<ReviewStatus> statusList = new List<ReviewStatus>();
    foreach (string statusStr in statuses) {
      ReviewStatus status;
      bool ok = System.Enum.TryParse(statusStr, true, out status);
      if (ok) {
        statusList.Add(status);
      } else {
        throw new ReviewAssistantApiException(ApiErrorCode.InvalidArgs, 
          string.Format(CultureInfo.CurrentCulture,S.UnsupportedStatus, statusStr));
      }
    }
    return statusList;
  }

  private void WriteReview(IOutputWriter resultWriter, ReviewApiInfo review) {
    // Each review becomes one Review element with id, title, project and status attributes;
    // verbose output nests three child elements inside it.
    resultWriter.BeginElement(S.Review);
    resultWriter.WriteAttribute(S.ReviewAttId, review.Review.Id.ToString());
    resultWriter.WriteAttribute(S.ReviewAttTitle, review.Review.Title);
    resultWriter.WriteAttribute(S.ReviewAttProjectId, review.Project.Id.ToString());
    resultWriter.WriteAttribute(S.ReviewAttProject, review.Project.Name);
    resultWriter.WriteAttribute(S.ReviewAttStatus, review.Review.Status.ToString());
    // Without verbose mode each review is a single element holding only attributes.
    if (cmdParameters.VerboseMode) {
      resultWriter.BeginElement(S.ReviewPeople);
      foreach (ParticipantApiInfo participant in review.Participants) {
        resultWriter.BeginElement(S.ReviewParticipant);
        resultWriter.WriteAttribute(S.ParticipantAttId, participant.Id.ToString());
        resultWriter.WriteAttribute(S.ParticipantAttName, participant.Name);
        // Role is written as its description text, the same text GetRoles accepts for Assignee.
        resultWriter.WriteAttribute(S.ReviewAttRole, EnumDescription.FromValue(participant.Role).Description);
        // Only reviewers carry a status attribute, taken from their State.
        if (participant.Role == ReviewRole.Reviewer) {
          resultWriter.WriteAttribute(S.ReviewAttStatus, participant.State.ToString());
        }
        resultWriter.EndElement();
      }
      resultWriter.EndElement();
      resultWriter.BeginElement(S.ReviewRepositories);
      foreach (RepositoryApiInfo repository in review.Repositories) {
        resultWriter.BeginElement(S.ReviewRepo);
        resultWriter.WriteAttribute(S.RepoAttId, repository.Id.ToString());
        resultWriter.WriteAttribute(S.RepoAttName, repository.Name);
        resultWriter.WriteAttribute(S.ReviewAttRevisions, repository.Revisions);
        resultWriter.EndElement();
      }
      resultWriter.EndElement();
      resultWriter.BeginElement(S.ReviewCounters);
      // Counters use InvariantCulture so the numbers read the same whatever the user's locale.
      resultWriter.WriteAttribute(S.CommentAttTotal, review.CommentsTotal.ToString(CultureInfo.InvariantCulture));
      resultWriter.WriteAttribute(S.CommentAttOpen, review.CommentsOpen.ToString(CultureInfo.InvariantCulture));
      resultWriter.WriteAttribute(S.DefectAttTotal, review.Defects.ToString(CultureInfo.InvariantCulture));
      resultWriter.WriteAttribute(S.DefectAttOpen, review.DefectsOpen.ToString(CultureInfo.InvariantCulture));
      resultWriter.EndElement();
    }
    // Closes the Review element in both verbose and plain mode.
    resultWriter.EndElement();
  }

  private ReviewsFilter CreateFilter() {
    // Copies each option one to one into the filter; only roles and statuses are converted from
    // text.
    ReviewsFilter filter = new ReviewsFilter();
    filter.Comments = cmdParameters.Comment;
    filter.Titles = cmdParameters.Title;
    filter.Projects = cmdParameters.Project;
    filter.Revisions = cmdParameters.Revision;
    filter.Users = cmdParameters.User;
    filter.CreatedSince = cmdParameters.CreatedSince;
    filter.CreatedTill = cmdParameters.CreatedTill;
    filter.ModifiedSince = cmdParameters.ModifiedSince;
    filter.ModifiedTill = cmdParameters.ModifiedTill;
    filter.VerboseMode = cmdParameters.VerboseMode;
    filter.Roles = GetRoles(cmdParameters.Role);
    filter.Statuses = GetStatuses(cmdParameters.Status);
    filter.Limit = cmdParameters.Limit;

    return filter;
  }
}
