// Stand-in for DevExpress printing and reports (DevExpress.Xpf.Printing, DevExpress.XtraPrinting,
// DevExpress.XtraReports), which are not served: only the members that Devart.ReviewAssistant.Reports uses. Reports keep their
// data source and member, parameters, filter and bands (with their controls and data bindings);
// building, previewing and exporting documents throw NotSupportedException. See Xmlns.cs.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraPrinting
{
    public enum HtmlExportMode
    {
        SingleFile
    }

    public class HtmlExportOptions
    {
        public HtmlExportMode ExportMode { get; set; }
        public bool TableLayout { get; set; }
    }

    public class PrintPreviewExportOptions
    {
        public bool ShowOptionsBeforeExport { get; set; }
        public string DefaultFileName { get; set; }
    }

    public class ExportOptions
    {
        public ExportOptions()
        {
            Html = new HtmlExportOptions();
            PrintPreview = new PrintPreviewExportOptions { ShowOptionsBeforeExport = true };
        }

        public HtmlExportOptions Html { get; private set; }
        public PrintPreviewExportOptions PrintPreview { get; private set; }
    }

    public class PrintingSystemBase
    {
        public PrintingSystemBase()
        {
            ExportOptions = new ExportOptions();
        }

        public ExportOptions ExportOptions { get; private set; }
    }
}

namespace DevExpress.XtraReports
{
    public interface IReport
    {
        PrintingSystemBase PrintingSystem { get; }
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
        public Parameter this[string name]
        {
            get { return this.FirstOrDefault(p => p.Name == name); }
        }
    }
}

namespace DevExpress.XtraReports.UI
{
    public class Band : Component
    {
        public Band()
        {
            Visible = true;
            Controls = new Collection<XRControl>();
        }

        public bool Visible { get; set; }
        public Collection<XRControl> Controls { get; private set; }
    }

    public class BottomMarginBand : Band
    {
    }

    public class DetailBand : Band
    {
    }

    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember;
        }

        public string PropertyName { get; private set; }
        public object DataSource { get; private set; }
        public string DataMember { get; private set; }
    }

    public class XRBindingCollection : Collection<XRBinding>
    {
        public void Add(string propertyName, object dataSource, string dataMember)
        {
            Add(new XRBinding(propertyName, dataSource, dataMember));
        }
    }

    public class XRControl : Component
    {
        public XRControl()
        {
            DataBindings = new XRBindingCollection();
        }

        public XRBindingCollection DataBindings { get; private set; }
        public float WidthF { get; set; }
    }

    public class XRTable : XRControl
    {
        public XRTable()
        {
            Rows = new Collection<XRTableRow>();
        }

        public Collection<XRTableRow> Rows { get; private set; }
    }

    public class XRTableRow : XRControl
    {
        public XRTableRow()
        {
            Cells = new Collection<XRTableCell>();
        }

        public Collection<XRTableCell> Cells { get; private set; }
    }

    public class XRTableCell : XRControl
    {
    }

    public class XtraReport : Component, IReport
    {
        public XtraReport()
        {
            Bands = new Collection<Band>();
            Parameters = new ParameterCollection();
            PrintingSystem = new PrintingSystemBase();
        }

        public object DataSource { get; set; }
        public string DataMember { get; set; }
        /// <summary>
        /// Only stored in this stub; in the library it filters the report's rows when the document
        /// is built.
        /// </summary>
        public string FilterString { get; set; }
        public Collection<Band> Bands { get; private set; }
        public ParameterCollection Parameters { get; private set; }
        public PrintingSystemBase PrintingSystem { get; private set; }

        public ExportOptions ExportOptions
        {
            get { return PrintingSystem.ExportOptions; }
        }

        /// <summary>
        /// Throws here, where the library builds the report's pages; ExportToHtml likewise throws
        /// instead of writing HTML to the stream.
        /// </summary>
        public void CreateDocument() { throw StandIn.NotHere(); }
        public void CreateDocument(bool buildPagesInBackground) { throw StandIn.NotHere(); }
        public void ExportToHtml(Stream stream, HtmlExportOptions options) { throw StandIn.NotHere(); }
    }
}

namespace DevExpress.Xpf.Printing
{
    public abstract class DocumentPreviewModelBase
    {
        /// <summary>
        /// All three throw here, where the library's preview model saves the document, checks
        /// whether one can be opened and exports it.
        /// </summary>
        protected virtual void Save(object parameter) { throw StandIn.NotHere(); }
        protected virtual bool CanOpen(object parameter) { throw StandIn.NotHere(); }
        protected void Export(string format) { throw StandIn.NotHere(); }
    }

    public abstract class LinkBase
    {
        protected LinkBase()
        {
            PrintingSystem = new PrintingSystemBase();
        }

        public PrintingSystemBase PrintingSystem { get; private set; }
        public string DocumentName { get; set; }

        public void CreateDocument(bool buildPagesInBackground) { throw StandIn.NotHere(); }
    }

    public class PrintableControlLink : LinkBase, IDisposable
    {
        /// <summary>
        /// The view is ignored here, whereas the library's link prints that view.
        /// </summary>
        public PrintableControlLink(DataViewBase view)
        {
        }

        public void Dispose()
        {
        }
    }

    public class LinkPreviewModel : DocumentPreviewModelBase
    {
        public LinkPreviewModel(LinkBase link)
        {
            Link = link;
        }

        public LinkBase Link { get; private set; }
    }

    public class XtraReportPreviewModel : DocumentPreviewModelBase
    {
        /// <summary>
        /// The report is ignored here, so nothing is previewed, unlike in the library.
        /// </summary>
        public XtraReportPreviewModel(IReport report)
        {
        }
    }

    public class DocumentPreviewWindow : Window
    {
        public DocumentPreviewModelBase Model { get; set; }
        public bool ShowTitle { get; set; }
    }
}
