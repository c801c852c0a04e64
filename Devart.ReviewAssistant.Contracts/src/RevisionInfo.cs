/*
 * Returned per revision string by GetRevisionsInformation: the Guids of related reviews and a
 * revision status.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class RevisionInfo
  {
    #region Constructors
    public RevisionInfo()
    {
      // The list starts empty rather than null, and the status starts as NeedsReview until set.
      RelatedReviews = new List<Guid>();
      Status = RevisionStatus.NeedsReview;
    }
    #endregion


    #region Properties
    [DataMember]
    public List<Guid> RelatedReviews { get; set; }

    [DataMember]
    public RevisionStatus Status { get; set; }
    #endregion
  }
}
