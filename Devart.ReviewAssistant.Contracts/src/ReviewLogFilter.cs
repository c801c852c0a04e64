using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// Criteria for the review log query. Each Guid array narrows results by project, author,
  /// reviewer or review, and StartDate and EndDate bound the time range.
  /// </summary>
  [DataContract]
  public class ReviewLogFilter
  {
    #region Constructors
    public ReviewLogFilter()
    {
    }
    #endregion


    #region Properties
    /// <summary>
    /// Filter with identifiers of the projects for the log entries.
    /// </summary>
    [DataMember]
    public Guid[] Projects { get; set; }

    /// <summary>
    /// Filter with identifiers of the log entries authors.
    /// </summary>
    [DataMember]
    public Guid[] Authors { get; set; }

    /// <summary>
    /// Filter with identifiers of the reviewers related to the log entries.
    /// </summary>
    [DataMember]
    public Guid[] Reviewers { get; set; }

    /// <summary>
    /// Filter with identifiers of the reviews related to the log entries.
    /// </summary>
    [DataMember]
    public Guid[] Reviews { get; set; }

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
    #endregion
  }
}
