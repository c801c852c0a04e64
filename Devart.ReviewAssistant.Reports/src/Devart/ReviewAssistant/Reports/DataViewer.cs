using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Devart.ReviewAssistant.Contracts;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;

namespace Devart.ReviewAssistant.Reports
{
  /// <summary>
  /// The base for all report viewers.
  /// </summary>
  public abstract class DataViewer : ViewModelBase
  {
    #region // Fields

    /// <summary>
    /// Set only by the constructor through the private setter, so the parameters stay fixed for the
    /// viewer's lifetime.
    /// </summary>
    private ReportParameters _reportParameters;
    /// <summary>
    /// Like the parameters, assigned once in the constructor and never replaced afterwards.
    /// </summary>
    private ReportData _reportData;

    #endregion

    #region // Properties

    /// <summary>
    /// Gets a value whether default values are specified for the report parameters.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
      Justification = "We use this field from XAML as Binding source.")]
    public abstract bool HasDefaultSettings { get; }

    /// <summary>
    /// Gets report parameters.
    /// </summary>
    public ReportParameters ReportParameters
    {
      get { return _reportParameters; }
      // The private setter keeps bindings and derived classes from swapping the parameters after
      // construction.
      private set { _reportParameters = value; }
    }

    /// <summary>
    /// Gets report data.
    /// </summary>
    public ReportData ReportData
    {
      get { return _reportData; }
      // Private for the same reason: only the constructor assigns the data.
      private set { _reportData = value; }
    }

    #endregion

    #region // Methods

    /// <summary>
    /// Shows report data.
    /// </summary>
    public abstract void Show();

    /// <summary>
    /// Hides report data.
    /// </summary>
    public abstract void Hide();

    /// <summary>
    /// Prints the report.
    /// </summary>
    /// <param name="previewWindow">The preview window.</param>
    /// <param name="documentName">Report document name.</param>
    public abstract void Print(DocumentPreviewWindow previewWindow, string documentName);

    /// <summary>
    /// Resets the report settings to default values.
    /// </summary>
    public abstract void Reset();

    /// <summary>
    /// Allows to edit filter.
    /// </summary>
    public abstract void EditFilter();

    #endregion

    #region // Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DataViewer"/> class.
    /// </summary>
    /// <param name="reportParameters">The report parameters.</param>
    /// <param name="reportData">The report data.</param>
    protected DataViewer(ReportParameters reportParameters, ReportData reportData)
    {
      // Both values are stored exactly as passed, with no null check, so a derived viewer must
      // supply parameters and data before anything reads them.
      ReportParameters = reportParameters;
      ReportData = reportData;
    }

    #endregion
  }
}
