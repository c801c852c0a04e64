using System;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace Devart.ReviewAssistant.Reports
{
  /// <summary>
  /// The review details report over a <see cref="CodeReviewDetailsReportDataSet"/>, for the period
  /// of its StartDate and EndDate parameters.
  /// </summary>
  public class CodeReviewDetailsReport : XtraReport
  {
    private readonly BottomMarginBand bottomMargin = new BottomMarginBand();

    public CodeReviewDetailsReport()
    {
      Parameters.Add(new Parameter { Name = "StartDate", Type = typeof(DateTime) });
      Parameters.Add(new Parameter { Name = "EndDate", Type = typeof(DateTime) });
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
  }
}
