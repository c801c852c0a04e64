/*
 * Describes one report column by name, data type and options. The setters are private, so values
 * come only from a constructor or from data-contract deserialization.
 */
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public sealed class ReportColumn
  {
    #region Constructors
    /// <summary>
    /// The short form sets ReportColumnOptions.None.
    /// </summary>
    public ReportColumn(string name, ReportColumnType columnType)
        : this(name, columnType, ReportColumnOptions.None)
    {
    }

    public ReportColumn(string name, ReportColumnType columnType, ReportColumnOptions options)
    {
      Name = name;
      Options = options;
      ColumnType = columnType;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Column name.
    /// </summary>
    [DataMember]
    public string Name { get; private set; }

    /// <summary>
    /// Column data type.
    /// </summary>
    [DataMember]
    public ReportColumnType ColumnType { get; private set; }

    /// <summary>
    /// Column options.
    /// </summary>
    [DataMember]
    public ReportColumnOptions Options { get; private set; }
    #endregion

    #region Methods
    /// <summary>
    /// Returns Name, so a column appears as its name wherever it is turned into text.
    /// </summary>
    public override string ToString()
    {
      return Name;
    }
    #endregion
  }
}
