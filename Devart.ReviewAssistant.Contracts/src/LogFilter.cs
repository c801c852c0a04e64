using System;
using System.Linq;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// Criteria for the Checklist log query sent to the service. ProjectFilter picks projects, the
  /// Guid arrays narrow results by user, review and comment, and StartDate and EndDate bound the
  /// time range. ExcludeCallerEntries drops entries made by the requesting client.
  /// </summary>
  [DataContract]
  public class LogFilter
  {
    #region Properties
    /// <summary>
    /// Project filter for the Checklist log entries.
    /// </summary>
    [DataMember]
    public ProjectFilter ProjectFilter { get; set; }

    /// <summary>
    /// Users filter for the log entries.
    /// </summary>
    [DataMember]
    public Guid[] Users { get; set; }

    /// <summary>
    /// Reviews filter for the log entries.
    /// </summary>
    [DataMember]
    public Guid[] Reviews { get; set; }

    /// <summary>
    /// Comments filter for the log entries.
    /// </summary>
    [DataMember]
    public Guid[] Comments { get; set; }

    /// <summary>
    /// Start date of the log entries.
    /// </summary>
    [DataMember]
    public DateTime StartDate { get; set; }

    /// <summary>
    /// End date of the log entries.
    /// </summary>
    [DataMember]
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Only get log entries not from current client.
    /// </summary>
    [DataMember]
    public bool ExcludeCallerEntries { get; set; }
    #endregion
  }
}
