// Stand-in for the Review Assistant server's implementation of IReviewAssistantService, which is
// not part of this code. It does for real what the clients call (contract and product version,
// login, the project hierarchy, the filtered reviews) over ServerData; licence operations refuse;
// every other operation throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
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

        public OperationResult GetData(LoginInfo loginInfo, DataFilter filter, out ReviewAssistantData data) { throw new NotSupportedException(); }

        public OperationResult GetReviewStatus(LoginInfo loginInfo, DataFilterType clientFilterType, string projectId, int reviewNumericId, int commentNumericId, out ReviewStatusData statusData) { throw new NotSupportedException(); }

        public OperationResult SendHierarchy(LoginInfo loginInfo, HierarchyData hierarchyData) { throw new NotSupportedException(); }

        public OperationResult SendComments(LoginInfo loginInfo, CommentsData commentsData, out Dictionary<Guid, int> generatedNumericIds) { throw new NotSupportedException(); }

        public OperationResult SendReview(LoginInfo loginInfo, ref ReviewInfo reviewInfo) { throw new NotSupportedException(); }

        public OperationResult GetRevisionsInformation(Guid repositoryId, string[] revisions, DateTime? startTime, out Dictionary<string, RevisionInfo> revisionsInfo) { throw new NotSupportedException(); }

        public OperationResult GetLogData(LoginInfo loginInfo, LogFilter logFilter, out CommentLogData commentLogData, out ReviewLogData reviewLogData) { throw new NotSupportedException(); }

        public IList<string> GetAvailableDomains(LoginInfo loginInfo) { throw new NotSupportedException(); }

        public OperationResult GetReport(LoginInfo loginInfo, ReportParameters parameters, out ReportData data) { throw new NotSupportedException(); }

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
