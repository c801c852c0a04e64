using System;
using System.Data;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace Devart.ReviewAssistant.Reports
{
  /// <summary>
  /// The review details report over a <see cref="CodeReviewDetailsReportDataSet"/>, for the period
  /// of its StartDate and EndDate parameters: one detail row per review.
  /// </summary>
  public class CodeReviewDetailsReport : XtraReport
  {
    private readonly BottomMarginBand bottomMargin = new BottomMarginBand();

    public CodeReviewDetailsReport()
    {
      Parameters.Add(new Parameter { Name = "StartDate", Type = typeof(DateTime) });
      Parameters.Add(new Parameter { Name = "EndDate", Type = typeof(DateTime) });
      DataMember = "Reviews";
      Bands.Add(CreateDetail());
      Bands.Add(bottomMargin);
    }

    /// <summary>
    /// Whether the bottom margin band is shown.
    /// </summary>
    public bool ReviewBottomMarginVisible
    {
      get { return bottomMargin.Visible; }
      set { bottomMargin.Visible = value; }
    }

    /// <summary>
    /// A table of one row with a cell bound to each column of the Reviews table, as wide as the
    /// printable width of the default page (850 less the margins of 100).
    /// </summary>
    private static DetailBand CreateDetail()
    {
      var row = new XRTableRow();
      foreach (DataColumn column in new CodeReviewDetailsReportDataSet().Reviews.Columns)
      {
        var cell = new XRTableCell();
        cell.DataBindings.Add("Text", null, "Reviews." + column.ColumnName);
        row.Cells.Add(cell);
      }
      var table = new XRTable { WidthF = 650F };
      table.Rows.Add(row);
      var detail = new DetailBand();
      detail.Controls.Add(table);
      return detail;
    }
  }
}
