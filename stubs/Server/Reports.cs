// Stand-in for the Review Assistant server's reports, which are not part of this code: the report
// types of the reports screen (Devart.ReviewAssistant.Reports), computed from the reviews of ServerData. Reviews count in a
// period by their creation date; the project histories take every review, the full one of every
// project.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace StandIn.Server
{
    public static class Reports
    {
        private const ReportColumnOptions Sum = ReportColumnOptions.ShowSum;

        /// <summary>
        /// The report over the given reviews (those of the projects the user may report on).
        /// </summary>
        public static ReportData Get(ReportParameters parameters, IEnumerable<StoredReview> reviews)
        {
            IEnumerable<StoredReview> ofProject = reviews.Where(r => parameters.ProjectId == null || r.Info.Project.Id == parameters.ProjectId);
            IEnumerable<StoredReview> inPeriod = ofProject.Where(r => r.Info.Review.RowInfo.Created >= parameters.StartDate && r.Info.Review.RowInfo.Created < parameters.EndDate);
            switch (parameters.ReportType)
            {
                case ReportType.ReviewersStatistics: return Participants(inPeriod, ReviewRole.Reviewer, "Reviewer");
                case ReportType.AuthorsStatistics: return Participants(inPeriod, ReviewRole.Assignee, "Author");
                case ReportType.UserStatus: return UserStatus(inPeriod);
                case ReportType.ReviewStatus: return ReviewRows(inPeriod);
                case ReportType.SingleProjectHistory: return ReviewRows(ofProject);
                case ReportType.FullProjectHistory: return ReviewRows(reviews);
                case ReportType.CodeCoverage: return CodeCoverage((CodeCoverageReportParameters)parameters, ofProject);
                default: return Details(inPeriod);
            }
        }

        /// <summary>
        /// Per user in the role: the reviews, their comments and defects.
        /// </summary>
        private static ReportData Participants(IEnumerable<StoredReview> reviews, ReviewRole role, string name)
        {
            var rows = reviews.SelectMany(r => r.Info.Participants.Where(p => p.Role == role).Select(p => new { p, r }))
                .GroupBy(x => x.p.Id)
                .Select(g => Row(new ReportUserValue(g.Key, g.First().p.Name), new ReportIntValue(g.Count()),
                    new ReportIntValue(g.Sum(x => x.r.Comments.Count)), new ReportIntValue(g.Sum(x => x.r.Comments.Count(c => c.HasDefect)))));
            return new ReportData(new[] { new ReportColumn(name, ReportColumnType.String, ReportColumnOptions.SortAscending),
                new ReportColumn("Reviews", ReportColumnType.Int, Sum), new ReportColumn("Comments", ReportColumnType.Int, Sum),
                new ReportColumn("Defects", ReportColumnType.Int, Sum) }, rows.ToArray());
        }

        /// <summary>
        /// Per user, the reviews still open in which the user takes part, with the role and state.
        /// </summary>
        private static ReportData UserStatus(IEnumerable<StoredReview> reviews)
        {
            var rows = reviews.Where(r => r.Info.Review.Status == ReviewStatus.Pending || r.Info.Review.Status == ReviewStatus.Rejected)
                .SelectMany(r => r.Info.Participants.Select(p => Row(new ReportUserValue(p.Id, p.Name), Link(r),
                    new ReportStringValue(p.Role.GetEnumDescription()), new ReportStringValue(p.State.GetEnumDescription()))));
            return new ReportData(new[] { new ReportColumn("User", ReportColumnType.String, ReportColumnOptions.GroupColumn),
                new ReportColumn("Review", ReportColumnType.UriLink), new ReportColumn("Role", ReportColumnType.String),
                new ReportColumn("State", ReportColumnType.String) }, rows.ToArray());
        }

        /// <summary>
        /// One row per review, grouped by project.
        /// </summary>
        private static ReportData ReviewRows(IEnumerable<StoredReview> reviews)
        {
            var rows = reviews.Select(r => Row(new ReportProjectValue(r.Info.Project.Id, r.Info.Project.Name), Link(r),
                new ReportStringValue(r.Info.Review.Status.GetEnumDescription()), new ReportDateTimeValue(r.Info.Review.RowInfo.Created),
                new ReportDateTimeValue(r.Info.Review.RowInfo.Modified), new ReportIntValue(r.Comments.Count),
                new ReportIntValue(r.Comments.Count(c => c.Status == CommentStatus.Open))));
            return new ReportData(new[] { new ReportColumn("Project", ReportColumnType.String, ReportColumnOptions.GroupColumn),
                new ReportColumn("Review", ReportColumnType.UriLink), new ReportColumn("Status", ReportColumnType.String),
                new ReportColumn("Created", ReportColumnType.DateTime, ReportColumnOptions.DateOnly | ReportColumnOptions.SortAscending),
                new ReportColumn("Modified", ReportColumnType.DateTime, ReportColumnOptions.DateWithTime),
                new ReportColumn("Comments", ReportColumnType.Int, Sum), new ReportColumn("Open comments", ReportColumnType.Int, Sum) }, rows.ToArray());
        }

        /// <summary>
        /// The revisions the client read from its repositories, each with the reviews that hold it
        /// and the state they give it (StatusOf).
        /// </summary>
        private static ReportData CodeCoverage(CodeCoverageReportParameters parameters, IEnumerable<StoredReview> reviews)
        {
            var rows = new List<ReportRow>();
            foreach (KeyValuePair<Guid, List<RevisionData>> repository in parameters.RepositoriesAndRevisions ?? new Dictionary<Guid, List<RevisionData>>())
            {
                foreach (RevisionData revision in repository.Value)
                {
                    List<StoredReview> holding = Holding(reviews, repository.Key, revision.Id, revision.DisplayId);
                    rows.Add(Row(new ReportStringValue(revision.DisplayId), new ReportStringValue(revision.Author), new ReportDateTimeValue(revision.Date),
                        new ReportStringValue(revision.Description), new ReportRevisionStatusValue(StatusOf(holding)),
                        new ReportReviewValue(holding.Select(Details).ToList())));
                }
            }
            return new ReportData(new[] { new ReportColumn("Revision", ReportColumnType.RevisionId), new ReportColumn("Author", ReportColumnType.String),
                new ReportColumn("Date", ReportColumnType.DateTime, ReportColumnOptions.DateWithTime | ReportColumnOptions.SortDescending),
                new ReportColumn("Description", ReportColumnType.String), new ReportColumn("Status", ReportColumnType.RevisionStatus),
                new ReportColumn("Reviews", ReportColumnType.UriLink) }, rows.ToArray());
        }

        /// <summary>
        /// The reviews whose revisions in the repository hold the revision, by any of its ids.
        /// </summary>
        public static List<StoredReview> Holding(IEnumerable<StoredReview> reviews, Guid repositoryId, params string[] ids)
        {
            return reviews.Where(r => r.Info.Repositories.Any(x => x.Id == repositoryId && x.Revisions.Split(';').Any(v => ids.Contains(v)))).ToList();
        }

        /// <summary>
        /// The state a revision takes from the reviews that hold it: none needs review; all accepted
        /// or closed is accepted; else any rejected is rejected, or open.
        /// </summary>
        public static RevisionStatus StatusOf(List<StoredReview> holding)
        {
            return holding.Count == 0 ? RevisionStatus.NeedsReview
                : holding.All(r => r.Info.Review.Status == ReviewStatus.Accepted || r.Info.Review.Status == ReviewStatus.Closed) ? RevisionStatus.Accepted
                : holding.Any(r => r.Info.Review.Status == ReviewStatus.Rejected) ? RevisionStatus.Rejected : RevisionStatus.Open;
        }

        /// <summary>
        /// The reviews as the serialized data set of the review details report: the rows of its
        /// Reviews table after an inline schema that only names each table holding rows
        /// (Table name="..."); the client's data set holds the columns.
        /// </summary>
        private static ReportData Details(IEnumerable<StoredReview> reviews)
        {
            var dataSet = new DataSet("CodeReviewDetailsReportDataSet");
            DataTable table = dataSet.Tables.Add("Reviews");
            table.Columns.Add("ReviewId", typeof(Guid));
            table.Columns.Add("Number", typeof(int));
            table.Columns.Add("Project", typeof(string));
            table.Columns.Add("Title", typeof(string));
            table.Columns.Add("Status", typeof(string));
            table.Columns.Add("Author", typeof(string));
            table.Columns.Add("Reviewers", typeof(string));
            table.Columns.Add("Created", typeof(DateTime));
            table.Columns.Add("Comments", typeof(int));
            foreach (StoredReview r in reviews)
            {
                Review review = r.Info.Review;
                table.Rows.Add(review.Id, review.NumericId, r.Info.Project.Name, review.Title, review.Status.GetEnumDescription(),
                    string.Join(", ", r.Info.Participants.Where(p => p.Role == ReviewRole.Assignee).Select(p => p.Name)),
                    string.Join(", ", r.Info.Participants.Where(p => p.Role == ReviewRole.Reviewer).Select(p => p.Name)), review.RowInfo.Created, r.Comments.Count);
            }
            var writer = new StringWriter();
            dataSet.WriteXml(writer, XmlWriteMode.IgnoreSchema);
            XDocument document = XDocument.Parse(writer.ToString());
            XNamespace xs = XmlSchema.Namespace;
            document.Root.AddFirst(new XElement(xs + "schema", new XAttribute("id", dataSet.DataSetName), new XAttribute(XNamespace.Xmlns + "xs", xs.NamespaceName),
                new XElement(xs + "annotation", new XElement(xs + "appinfo", dataSet.Tables.Cast<DataTable>().Where(t => t.Rows.Count > 0)
                    .Select(t => new XElement("Table", new XAttribute("name", t.TableName)))))));
            return new ReportData(document.ToString());
        }

        private static ReportRow Row(params ReportValue[] values)
        {
            return new ReportRow { Values = values };
        }

        private static ReportReviewValue Link(StoredReview review)
        {
            return new ReportReviewValue(new List<ReviewDetails> { Details(review) });
        }

        private static ReviewDetails Details(StoredReview review)
        {
            return new ReviewDetails(review.Info.Review.Title, review.Info.Review.NumericId, review.Info.Project.Id);
        }
    }
}
