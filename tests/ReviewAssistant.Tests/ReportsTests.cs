/*
 * Fetches reports through Storage.GetReport from the server behind the fixture and checks their
 * contents. A review-details report is read into the typed CodeReviewDetailsReportDataSet, and a
 * review link is taken from a status report and resolved back to its review. Status cells are
 * sorted, and a reviewers statistics row is checked after a new review is committed. Until builds
 * the parameters with a fixed start and the given end, so each report covers the seeded data plus
 * whatever the tests add.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Reports;
using Devart.ReviewAssistant.Store;
using Xunit;

namespace ReviewAssistant.Tests
{
	/// <summary>
	/// The reports of the reports screen (Devart.ReviewAssistant.Reports) and their review links, through the client store
	/// against the stand-in server, hosted here over stubs/Server/data.xml.
	/// </summary>
	[Collection("Storage")]
	public class ReportsTests : IClassFixture<ApiTests.StandInServer>
	{
		private readonly ApiTests.StandInServer standIn;

		public ReportsTests(ApiTests.StandInServer standIn)
		{
			this.standIn = standIn;
			// Registered so the review links built below can be parsed by the Uri extension
			// methods.
			ReviewUriParser.Register();
		}

		private static ReportParameters Until(DateTime end, ReportType type, Guid projectId)
		{
			return new ReportParameters { ReportType = type, ProjectId = projectId, StartDate = new DateTime(2024, 1, 1), EndDate = end };
		}

		[Fact]
		public void ReviewDetailsReadIntoTheReportsDataSet()
		{
			Storage storage = standIn.LogIn("alice", "alice1");
			Guid compiler = storage.Projects.Items.First(p => p.Name == "Compiler").Id;

			// The report carries its data as serialized XML, which ReadXml loads into the typed
			// dataset.
			ReportData data = storage.GetReport(Until(new DateTime(2025, 1, 1), ReportType.CodeReviewDetails, compiler));
			// As PageDataViewer reads it and what ReportsCore.IsEmpty looks for: both need WPF.
			var dataSet = new CodeReviewDetailsReportDataSet();
			dataSet.ReadXml(new StringReader(data.SerializedDataSet));

			Assert.Contains("Table name=\"Reviews\"", data.SerializedDataSet);
			// Exactly one table is expected, holding the project's two seeded reviews. Ordering by
			// title keeps the check independent of row order.
			Assert.Single(dataSet.Tables.Cast<DataTable>());
			Assert.Equal(new object[] { "Parser fixes", "Parser tests" }, dataSet.Reviews.Rows.Cast<DataRow>().Select(r => r["Title"]).OrderBy(t => t));
		}

		[Fact]
		public void ReviewLinkOfAReportIsOpenedByTheLinkHandler()
		{
			Storage storage = standIn.LogIn("alice", "alice1");
			Guid compiler = storage.Projects.Items.First(p => p.Name == "Compiler").Id;
			ReportData report = storage.GetReport(Until(new DateTime(2025, 1, 1), ReportType.ReviewStatus, compiler));
			// In this report the second cell of each row is a ReportReviewValue with a single
			// ReviewDetails, and the row is picked by review title.
			ReviewDetails details = report.Rows.Select(r => ((ReportReviewValue)r.Values[1]).Value.Single()).Single(d => d.ReviewTitle == "Parser tests");

			// This link puts the project's id, as text, where CommentTests puts the name, and
			// GetReviewStatus is still expected to resolve it.
			var uri = new Uri(ReviewUriHandler.GetReviewUri(details.ReviewId, details.ProjectId.ToString()));
			ReviewStatusData status = storage.GetReviewStatus(uri.Project(), uri.ReviewId(), uri.CommentId());

			Assert.Equal(CommandNames.Comment, uri.CommandName().ToUpperInvariant());
			// The link's host, port and service name must rebuild the server URL, so the link
			// points back at the server it came from.
			Assert.Equal(new Uri(standIn.Url), new UriBuilder(Uri.UriSchemeHttp, uri.Host, uri.Port, uri.ServiceName() + "/").Uri);
			Assert.Equal(storage.Reviews.Items.Single(r => r.Title == "Parser tests").Id, status.ReviewId);
			// For the logged-in user this review is expected to fall under MyReviews.
			Assert.Equal(DataFilterType.MyReviews, status.FilterType);
		}

		[Fact]
		public void StatusCellsSortByTheirStatus()
		{
			var cells = new List<ReportValue> { new ReportRevisionStatusValue(RevisionStatus.Rejected), new ReportRevisionStatusValue(RevisionStatus.NeedsReview) };

			// Rejected was added first; the cells' own comparison must put NeedsReview ahead of
			// it.
			cells.Sort();

			Assert.Equal(new[] { "NeedsReview", "Rejected" }, cells.Select(c => c.DisplayString));
		}

		[Fact]
		public void SentReviewIsDatedAndCountsForItsReviewers()
		{
			Storage storage = standIn.LogIn("bob", "bob2");
			Project compiler = storage.Projects.Items.First(p => p.Name == "Compiler");
			var review = new Review { Id = Guid.NewGuid(), Title = "Retry policy", ProjectId = compiler.Id, AuthorId = storage.CurrentUser.Id };
			// One reviewer and one assignee, the author, are attached before the commit.
			review.Reviewers.Add(new Reviewer { Id = Guid.NewGuid(), Review = review, UserId = storage.Users.Items.First(u => u.Name == "carol").Id });
			review.Assignees.Add(new ReviewAssignee { Id = Guid.NewGuid(), Review = review, UserId = storage.CurrentUser.Id });
			ChangeContexts.Reviews.AddItem(review);
			Assert.True(ChangeContexts.Reviews.CommitItem(review).IsOk);

			standIn.LogIn("bob", "bob2");
			// The reloaded review's Created date must be today's.
			Assert.Equal(DateTimeHelper.Now.Date, storage.Reviews.GetItemById(review.Id).RowInfo.Created.Date);
			// The report is fetched as another user, and its end is a day ahead so that today's
			// review falls inside the range.
			standIn.LogIn("alice", "alice1");
			ReportData report = storage.GetReport(Until(DateTime.Now.AddDays(1), ReportType.ReviewersStatistics, compiler.Id));

			// The reviewer's row must count 1 in its second cell, for the review just sent.
			Assert.Equal("1", report.Rows.Single(r => r.Values[0].DisplayString == "Carol White").Values[1].DisplayString);
		}
	}
}
