using System;
using System.Data;

namespace Devart.ReviewAssistant.Reports
{
  /// <summary>
  /// The data of the review details report as the server serializes it: one row per review in the
  /// Reviews table.
  /// </summary>
  public class CodeReviewDetailsReportDataSet : DataSet
  {
    public CodeReviewDetailsReportDataSet()
    {
      DataSetName = "CodeReviewDetailsReportDataSet";
      Reviews = Tables.Add("Reviews");
      Reviews.Columns.Add("ReviewId", typeof(Guid));
      Reviews.Columns.Add("Number", typeof(int));
      Reviews.Columns.Add("Project", typeof(string));
      Reviews.Columns.Add("Title", typeof(string));
      Reviews.Columns.Add("Status", typeof(string));
      Reviews.Columns.Add("Author", typeof(string));
      Reviews.Columns.Add("Reviewers", typeof(string));
      Reviews.Columns.Add("Created", typeof(DateTime));
      Reviews.Columns.Add("Comments", typeof(int));
    }

    public DataTable Reviews { get; private set; }
  }
}
