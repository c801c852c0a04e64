/*
 * Carries full review records together with the Guids of reviews listed as removed, for use in
 * ReviewAssistantData.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewsData
  {
    #region Constructors
    public ReviewsData()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public ReviewInfo[] Reviews { get; set; }

    [DataMember]
    public Guid[] RemovedReviews { get; set; }
    #endregion
  }
}
