/*
 * Returned by GetReviewStatus: the project, review and comment Guids, the filter type and an
 * optional row version.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewStatusData
  {
    #region Constructors
    public ReviewStatusData()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public Guid ProjectId { get; set; }

    [DataMember]
    public Guid ReviewId { get; set; }

    [DataMember]
    public Guid CommentId { get; set; }

    [DataMember]
    public DataFilterType FilterType { get; set; }

    /// <summary>
    /// Nullable, so the row version may be absent from the reply.
    /// </summary>
    [DataMember]
    public int? ReviewRowVersion { get; set; }
    #endregion
  }
}
