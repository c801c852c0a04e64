using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// Report result in one of two forms: typed columns and rows, or a serialized ADO.NET DataSet.
  /// Each constructor sets only its own form and leaves the other null.
  /// </summary>
  [DataContract]
  public class ReportData
  {
    #region Constructors
    public ReportData(ReportColumn[] columns, ReportRow[] rows)
    {
      Columns = columns;
      Rows = rows;
    }

    public ReportData(string serializedDataSet)
    {
      SerializedDataSet = serializedDataSet;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Report columns.
    /// </summary>
    [DataMember]
    public ReportColumn[] Columns { get; private set; }

    /// <summary>
    /// Report rows.
    /// </summary>
    [DataMember]
    public ReportRow[] Rows { get; private set; }

    /// <summary>
    /// Serialized ADO.NET DataSet that contains the result of the report calculation.
    /// </summary>
    [DataMember]
    public string SerializedDataSet { get; private set; }
    #endregion
  }
}
