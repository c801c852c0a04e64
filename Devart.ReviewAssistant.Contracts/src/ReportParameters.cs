/*
 * Holds the common inputs of a report request: the report type, an optional project and a date
 * range.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// This attribute lets the data-contract serializer send a CodeCoverageReportParameters where a
  /// ReportParameters is declared.
  /// </summary>
  [KnownType(typeof(CodeCoverageReportParameters))]
  [DataContract]
  public class ReportParameters
  {
    #region Constructors
    public ReportParameters()
    {
      // An unset EndDate is the largest DateTime, while StartDate keeps DateTime.MinValue.
      EndDate = DateTime.MaxValue;
    }
    #endregion

    #region Properties
    [DataMember]
    public ReportType ReportType { get; set; }

    [DataMember]
    public Guid? ProjectId { get; set; }

    [DataMember]
    public DateTime StartDate { get; set; }

    [DataMember]
    public DateTime EndDate { get; set; }
    #endregion
  }
}
