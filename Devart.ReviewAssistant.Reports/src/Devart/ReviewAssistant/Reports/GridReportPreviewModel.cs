/*
 * Preview model for grid reports whose save command writes the document straight to PDF without
 * the export options dialog, and whose open command is always disabled.
 */
using DevExpress.Xpf.Printing;
using System.Diagnostics.CodeAnalysis;


namespace Devart.ReviewAssistant.Reports
{
    public class GridReportPreviewModel : LinkPreviewModel
    {
        public GridReportPreviewModel(LinkBase link) : base(link) { }

        protected override void Save(object parameter)
        {
            if (Link != null)
            {
                // The options dialog is turned off only for this export and turned back on
                // afterwards, so other exports from the same printing system still show it.
                Link.PrintingSystem.ExportOptions.PrintPreview.ShowOptionsBeforeExport = false;
                Export("pdf");
                Link.PrintingSystem.ExportOptions.PrintPreview.ShowOptionsBeforeExport = true;
            }
        }

        protected override bool CanOpen(object parameter)
        {
            // Returning false disables the open command in the preview for every parameter.
            return false;
        }
    }
}
