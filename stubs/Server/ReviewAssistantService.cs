// Stand-in for the Review Assistant server's implementation of IReviewAssistantService, which is
// not part of this code. It does for real what the clients call (contract and product version,
// login, the project hierarchy, the filtered reviews, the client store's loading (the reviews the
// board's filter takes, with their comments and the projects' own) and sending of projects, users (a
// user's own record too), reviews, comments (of a review or of a project), replies and positions, the
// revisions' review state, the reports, the review of a link) over ServerData; licence operations
// refuse; every other operation throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace StandIn.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ReviewAssistantService : IReviewAssistantService
    {
        private readonly ServerData data;

        public ReviewAssistantService(ServerData data)
        {
            this.data = data;
        }

        public int GetContractVersion()
        {
            return ContractInfo.ContractVersion;
        }

        public string GetProductVersion()
        {
            return InstallInfoHelper.ReviewAssistantVersion;
        }

        public OperationResult CheckLogin(LoginInfo loginInfo)
        {
            return Login(loginInfo) == null ? new OperationResult(OperationResultStatus.InvalidLogin) : OperationResult.Ok;
        }

        /// <summary>
        /// The projects the user may see (all for an administrator, else those the user is a member
        /// of) as the project filter selects them, and every user without the password.
        /// </summary>
        public OperationResult GetHierarchyData(LoginInfo loginInfo, DataFilter filter, out HierarchyData data)
        {
            data = null;
            User user = Login(loginInfo);
            if (user == null)
            {
                return new OperationResult(OperationResultStatus.InvalidLogin);
            }
            ProjectFilter projectFilter = filter.ProjectFilter ?? new ProjectFilter(true);
            data = new HierarchyData
            {
                Projects = Visible(user).Where(p => projectFilter.FilterType == ProjectFilterType.All
                    || (projectFilter.FilterType == ProjectFilterType.Specified && p.Project.Id == projectFilter.ProjectId)).ToArray(),
                Users = this.data.Users.Select(WithoutPassword).ToArray(),
                RemovedProjects = new Guid[0],
                CurrentUserGuid = user.Id
            };
            return OperationResult.Ok;
        }

        /// <summary>
        /// Reviews of the projects the user may see, matching every given part of the filter: an
        /// empty list or an unset date matches all. Users and roles select reviews with a participant
        /// of one of the users (by login, full name or id) in one of the roles.
        /// </summary>
        public OperationResult GetReviews(LoginInfo loginInfo, ReviewsFilter filter, out ReviewsApiInfo data)
        {
            data = null;
            User user = Login(loginInfo);
            if (user == null)
            {
                return new OperationResult(OperationResultStatus.InvalidLogin);
            }
            HashSet<Guid> projects = new HashSet<Guid>(Visible(user).Select(p => p.Project.Id));
            IEnumerable<StoredReview> reviews = this.data.Reviews.Where(r => projects.Contains(r.Info.Project.Id)
                && (filter.Projects.Count == 0 || filter.Projects.Any(p => Same(p, r.Info.Project.Name) || Same(p, r.Info.Project.Id.ToString())))
                && (filter.Statuses.Count == 0 || filter.Statuses.Contains(r.Info.Review.Status))
                && (filter.Users.Count == 0 && filter.Roles.Count == 0 || r.Info.Participants.Any(p => IsSelected(p, filter)))
                && (filter.Titles.Count == 0 || filter.Titles.Any(t => Contains(r.Info.Review.Title, t)))
                && (filter.Comments.Count == 0 || r.Comments.Any(c => filter.Comments.Any(t => Contains(c.Text, t))))
                && (filter.Revisions.Count == 0 || r.Info.Repositories.Any(x => x.Revisions.Split(';').Any(v => filter.Revisions.Any(f => Same(f, v)))))
                && InRange(r.Info.Review.RowInfo.Created, filter.CreatedSince, filter.CreatedTill)
                && InRange(r.Info.Review.RowInfo.Modified, filter.ModifiedSince, filter.ModifiedTill));
            if (filter.Limit.HasValue)
            {
                reviews = reviews.Take(filter.Limit.Value);
            }
            data = new ReviewsApiInfo { Reviews = reviews.Select(r => Shown(r.Info, filter.VerboseMode)).ToList() };
            return OperationResult.Ok;
        }

        public OperationResult GetLicenseInformation(LoginInfo loginInfo, out LicenseData[] licensesInfo)
        {
            licensesInfo = new LicenseData[0];
            return new OperationResult(OperationResultStatus.AccessDenied, "The stand-in server holds no licence.");
        }

        public OperationResult SetPaidLicense(string licenseKey)
        {
            return new OperationResult(OperationResultStatus.AccessDenied, "The stand-in server takes no licence key.");
        }

        /// <summary>
        /// What the user may see: the hierarchy, the reviews of those projects that the board's
        /// filter takes, their comments and the projects' own, with replies and positions.
        /// </summary>
        public OperationResult GetData(LoginInfo loginInfo, DataFilter filter, out ReviewAssistantData data)
        {
            data = null;
            HierarchyData hierarchy;
            OperationResult result = GetHierarchyData(loginInfo, filter, out hierarchy);
            if (result.IsError)
            {
                return result;
            }
            HashSet<Guid> projects = new HashSet<Guid>(hierarchy.Projects.Select(p => p.Project.Id));
            List<StoredReview> reviews = this.data.Reviews.Where(r => projects.Contains(r.Full.Review.ProjectId) && IsMatched(r, hierarchy.CurrentUserGuid, filter.FilterType)).ToList();
            List<Comment> comments = reviews.SelectMany(r => r.Comments).ToList();
            comments.AddRange(this.data.ProjectComments.Where(c => projects.Contains(c.ProjectId)));
            HashSet<Guid> commentIds = new HashSet<Guid>(comments.Select(c => c.Id));
            data = new ReviewAssistantData
            {
                HierarchyData = hierarchy,
                ReviewsData = new ReviewsData { Reviews = reviews.Select(r => r.Full).ToArray(), RemovedReviews = new Guid[0] },
                CommentsData = new CommentsData
                {
                    Comments = comments.ToArray(),
                    Replies = this.data.Replies.Where(r => commentIds.Contains(r.CommentId)).ToArray(),
                    Positions = this.data.Positions.Where(p => commentIds.Contains(p.CommentId)).ToArray()
                }
            };
            return OperationResult.Ok;
        }

        /// <summary>
        /// The review of that number (and its comment, when one is asked for) in the project named
        /// by its name or id among those the user may see, with the board filter that shows it: the
        /// archive if it is closed, else the reviews; the user's own if the user takes part. Review 0
        /// with a comment is the project's own comment, shown under the client's filter. The
        /// stand-in keeps no row versions.
        /// </summary>
        public OperationResult GetReviewStatus(LoginInfo loginInfo, DataFilterType clientFilterType, string projectId, int reviewNumericId, int commentNumericId, out ReviewStatusData statusData)
        {
            statusData = null;
            User user = Login(loginInfo);
            if (user == null)
            {
                return new OperationResult(OperationResultStatus.InvalidLogin);
            }
            ProjectInfo project = Visible(user).FirstOrDefault(p => Same(projectId, p.Project.Name) || Same(projectId, p.Project.Id.ToString()));
            StoredReview review = data.Reviews.FirstOrDefault(r => project != null && r.Info.Project.Id == project.Project.Id && r.Info.Review.NumericId == reviewNumericId);
            Comment comment = review != null ? review.Comments.FirstOrDefault(c => c.NumericId == commentNumericId)
                : data.ProjectComments.FirstOrDefault(c => reviewNumericId == 0 && project != null && c.ProjectId == project.Project.Id && c.NumericId == commentNumericId);
            if ((review == null && comment == null) || (commentNumericId != 0 && comment == null))
            {
                return new OperationResult(OperationResultStatus.DataNotFound);
            }
            bool mine = review != null && review.Info.Participants.Any(p => p.Id == user.Id && p.Role != ReviewRole.Watcher);
            statusData = new ReviewStatusData
            {
                ProjectId = project.Project.Id,
                ReviewId = review == null ? Guid.Empty : review.Info.Review.Id,
                CommentId = comment == null ? Guid.Empty : comment.Id,
                FilterType = review == null ? clientFilterType
                    : review.Info.Review.Status == ReviewStatus.Closed ? (mine ? DataFilterType.MyClosed : DataFilterType.AllClosed)
                    : (mine ? DataFilterType.MyReviews : DataFilterType.AllReviews)
            };
            return OperationResult.Ok;
        }

        /// <summary>
        /// Keeps the projects (with their members and repositories) and the users sent: a known id
        /// is replaced, a new one added; a user sent without a password keeps the stored one. Only an
        /// administrator may send other users or make one an administrator; a user may send their own.
        /// </summary>
        public OperationResult SendHierarchy(LoginInfo loginInfo, HierarchyData hierarchyData)
        {
            User user = Login(loginInfo);
            if (user == null)
            {
                return new OperationResult(OperationResultStatus.InvalidLogin);
            }
            if (hierarchyData.Users != null && hierarchyData.Users.Any(u => u.Id != user.Id) && !user.IsAdmin)
            {
                return new OperationResult(OperationResultStatus.AccessDenied);
            }
            foreach (User sent in hierarchyData.Users ?? new User[0])
            {
                User stored = data.Users.FirstOrDefault(u => u.Id == sent.Id);
                sent.Password = sent.Password ?? (stored == null ? null : stored.Password);
                sent.IsAdmin = sent.IsAdmin && user.IsAdmin;
                Replace(data.Users, u => u.Id == sent.Id, sent);
            }
            foreach (ProjectInfo sent in hierarchyData.Projects ?? new ProjectInfo[0])
            {
                Replace(data.Projects, p => p.Project.Id == sent.Project.Id, sent);
            }
            return OperationResult.Ok;
        }

        /// <summary>
        /// Keeps the comments, replies and positions sent; a new comment gets the next number of
        /// its review, or of its project when it has no review, which is returned by the comment's
        /// id. Comments are dated as they are kept.
        /// </summary>
        public OperationResult SendComments(LoginInfo loginInfo, CommentsData commentsData, out Dictionary<Guid, int> generatedNumericIds)
        {
            generatedNumericIds = new Dictionary<Guid, int>();
            if (Login(loginInfo) == null)
            {
                return new OperationResult(OperationResultStatus.InvalidLogin);
            }
            foreach (Comment comment in commentsData.Comments ?? new Comment[0])
            {
                StoredReview review = data.Reviews.FirstOrDefault(r => r.Full.Review.Id == comment.ReviewId);
                if (review == null && comment.ReviewId != null)
                {
                    return new OperationResult(OperationResultStatus.DataNotFound);
                }
                List<Comment> comments = review != null ? review.Comments : data.ProjectComments;
                Comment known = comments.FirstOrDefault(c => c.Id == comment.Id);
                comment.NumericId = known != null ? known.NumericId : comments.Where(c => c.ProjectId == comment.ProjectId).Select(c => c.NumericId).DefaultIfEmpty(0).Max() + 1;
                comment.RowInfo.Created = known != null ? known.RowInfo.Created : DateTimeHelper.Now;
                comment.RowInfo.Modified = DateTimeHelper.Now;
                Replace(comments, c => c.Id == comment.Id, comment);
                generatedNumericIds[comment.Id] = comment.NumericId;
            }
            foreach (Reply reply in commentsData.Replies ?? new Reply[0])
            {
                Replace(data.Replies, r => r.Id == reply.Id, reply);
            }
            foreach (CommentPosition position in commentsData.Positions ?? new CommentPosition[0])
            {
                Replace(data.Positions, p => p.CommentId == position.CommentId && p.Revision == position.Revision, position);
            }
            return OperationResult.Ok;
        }

        /// <summary>
        /// Keeps the review with all its parts, dated as it is kept, and takes its participants and
        /// repositories (with the revisions of their editions) from them; a new review gets the
        /// next number of its project.
        /// </summary>
        public OperationResult SendReview(LoginInfo loginInfo, ref ReviewInfo reviewInfo)
        {
            if (Login(loginInfo) == null)
            {
                return new OperationResult(OperationResultStatus.InvalidLogin);
            }
            Review review = reviewInfo.Review;
            StoredReview known = data.Reviews.FirstOrDefault(r => r.Full.Review.Id == review.Id);
            if (known == null)
            {
                review.NumericId = data.Reviews.Where(r => r.Full.Review.ProjectId == review.ProjectId).Select(r => r.Full.Review.NumericId).DefaultIfEmpty(0).Max() + 1;
                ProjectInfo project = data.Projects.First(p => p.Project.Id == review.ProjectId);
                review.RowInfo.Created = DateTimeHelper.Now;
                data.Reviews.Add(known = new StoredReview { Comments = new List<Comment>(), Info = new ReviewApiInfo { Project = project.Project } });
            }
            else
            {
                review.NumericId = known.Full.Review.NumericId;
                review.RowInfo.Created = known.Full.Review.RowInfo.Created;
            }
            review.RowInfo.Modified = DateTimeHelper.Now;
            ReviewInfo sent = known.Full = reviewInfo;
            known.Info.Review = review;
            known.Info.Participants = (reviewInfo.Assignees ?? new ReviewAssignee[0]).Select(a => Participant(a.UserId, ReviewRole.Assignee, ReviewerStatus.Waiting))
                .Concat((reviewInfo.Reviewers ?? new Reviewer[0]).Select(r => Participant(r.UserId, ReviewRole.Reviewer, r.Status)))
                .Concat(review.ModeratorId.HasValue ? new[] { Participant(review.ModeratorId.Value, ReviewRole.Moderator, ReviewerStatus.Waiting) } : new ParticipantApiInfo[0])
                .Concat((reviewInfo.Watchers ?? new Watcher[0]).Select(w => Participant(w.UserId, ReviewRole.Watcher, ReviewerStatus.Waiting))).ToList();
            known.Info.Repositories = (reviewInfo.Repositories ?? new ReviewRepository[0]).Select(x => new RepositoryApiInfo
            {
                Id = x.RepositoryId,
                Name = data.Projects.SelectMany(p => p.Repositories).First(r => r.Id == x.RepositoryId).Description,
                Revisions = string.Join(";", (sent.Editions ?? new ReviewEdition[0]).Where(e => e.ReviewRepositoryId == x.Id && e.Revisions != null)
                    .SelectMany(e => e.Revisions.RevisionIds).Distinct())
            }).ToList();
            return OperationResult.Ok;
        }

        private ParticipantApiInfo Participant(Guid userId, ReviewRole role, ReviewerStatus state)
        {
            return new ParticipantApiInfo { Id = userId, Name = data.Users.First(u => u.Id == userId).FullName, Role = role, State = state };
        }

        /// <summary>
        /// Each asked revision of the repository with the reviews that hold it and the state they
        /// give it, by the rule of the code-coverage report. The client asks without a start time.
        /// </summary>
        public OperationResult GetRevisionsInformation(Guid repositoryId, string[] revisions, DateTime? startTime, out Dictionary<string, RevisionInfo> revisionsInfo)
        {
            revisionsInfo = new Dictionary<string, RevisionInfo>();
            foreach (string revision in revisions)
            {
                List<StoredReview> holding = Reports.Holding(data.Reviews, repositoryId, revision);
                revisionsInfo[revision] = new RevisionInfo { RelatedReviews = holding.Select(r => r.Info.Review.Id).ToList(), Status = Reports.StatusOf(holding) };
            }
            return OperationResult.Ok;
        }

        public OperationResult GetLogData(LoginInfo loginInfo, LogFilter logFilter, out CommentLogData commentLogData, out ReviewLogData reviewLogData) { throw new NotSupportedException(); }

        public IList<string> GetAvailableDomains(LoginInfo loginInfo) { throw new NotSupportedException(); }

        /// <summary>
        /// A report over the projects the user owns (an administrator: every project), or over the
        /// one project asked for, which the user must own.
        /// </summary>
        public OperationResult GetReport(LoginInfo loginInfo, ReportParameters parameters, out ReportData data)
        {
            data = null;
            User user = Login(loginInfo);
            if (user == null)
            {
                return new OperationResult(OperationResultStatus.InvalidLogin);
            }
            HashSet<Guid> owned = new HashSet<Guid>(this.data.Projects.Where(p => user.IsAdmin || p.Users.Any(m => m.UserId == user.Id && m.Role == ProjectRole.Owner))
                .Select(p => p.Project.Id));
            if (owned.Count == 0 || (parameters.ProjectId.HasValue && !owned.Contains(parameters.ProjectId.Value)))
            {
                return new OperationResult(OperationResultStatus.AccessDenied);
            }
            data = Reports.Get(parameters, this.data.Reviews.Where(r => owned.Contains(r.Info.Project.Id)));
            return OperationResult.Ok;
        }

        public OperationResult SetNewPassword(string userLogin, string newPassword) { throw new NotSupportedException(); }

        /// <summary>
        /// The user of that login and password, or null.
        /// </summary>
        private User Login(LoginInfo loginInfo)
        {
            return data.Users.FirstOrDefault(u => !u.IsDeleted && loginInfo != null && Same(u.Name, loginInfo.UserName) && u.Password == loginInfo.Password);
        }

        private IEnumerable<ProjectInfo> Visible(User user)
        {
            return data.Projects.Where(p => user.IsAdmin || p.Users.Any(m => m.UserId == user.Id));
        }

        /// <summary>
        /// Whether the board's review filter takes the review for the user, by the user's roles in it
        /// and verdict as its reviewer.
        /// </summary>
        private static bool IsMatched(StoredReview review, Guid userId, DataFilterType filterType)
        {
            List<ParticipantApiInfo> own = review.Info.Participants.Where(p => p.Id == userId).ToList();
            ReviewerStatus? verdict = own.Where(p => p.Role == ReviewRole.Reviewer).Select(p => (ReviewerStatus?)p.State).FirstOrDefault();
            return ReviewFilters.IsReviewMatched(filterType, review.Info.Review.Status, own.Select(p => p.Role).ToList(), verdict);
        }

        private bool IsSelected(ParticipantApiInfo participant, ReviewsFilter filter)
        {
            User user = data.Users.First(u => u.Id == participant.Id);
            return (filter.Users.Count == 0 || filter.Users.Any(n => Same(n, user.Name) || Same(n, user.FullName) || Same(n, user.Id.ToString())))
                && (filter.Roles.Count == 0 || filter.Roles.Contains(participant.Role));
        }

        private static ReviewApiInfo Shown(ReviewApiInfo info, bool verbose)
        {
            return verbose ? info : new ReviewApiInfo { Review = info.Review, Project = info.Project };
        }

        private static User WithoutPassword(User user)
        {
            var copy = (User)user.Clone();
            copy.Password = null;
            return copy;
        }

        private static bool InRange(DateTime value, DateTime since, DateTime till)
        {
            return (since == DateTime.MinValue || value >= since) && (till == DateTime.MinValue || value <= till);
        }

        private static void Replace<T>(List<T> items, Predicate<T> match, T item)
        {
            int index = items.FindIndex(match);
            if (index < 0)
            {
                items.Add(item);
            }
            else
            {
                items[index] = item;
            }
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
