/*
 * Previews a code review details report, exporting without an options dialog and never allowing
 * documents to be opened.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports;

namespace Devart.ReviewAssistant.Reports
{
  public class CodeReviewDetailsReportPreviewModel : XtraReportPreviewModel
  {
    private readonly CodeReviewDetailsReport _report;

    public CodeReviewDetailsReportPreviewModel(CodeReviewDetailsReport report)
      : base(report)
    {
      _report = report;
    }

    protected override void Save(object parameter)
    {
      // The options dialog is off only during this export, then turned back on.
      _report.PrintingSystem.ExportOptions.PrintPreview.ShowOptionsBeforeExport = false;
      Export(Res.DataViewer_ExportFormatFilesFilter);
      _report.PrintingSystem.ExportOptions.PrintPreview.ShowOptionsBeforeExport = true;
    }

    protected override bool CanOpen(object parameter)
    {
      return false;
    }
  }
}
