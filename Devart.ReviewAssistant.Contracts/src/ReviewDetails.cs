/*
 * Names one review for report cells by title, integer id and project Guid. ReportReviewValue uses
 * the title when it joins a cell's reviews for display.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewDetails
  {
    #region Constructors
    /// <summary>
    /// All three values are fixed here, because the setters are private outside deserialization.
    /// </summary>
    public ReviewDetails(string title, int reviewId, Guid projectId)
    {
      ReviewTitle = title;
      ReviewId = reviewId;
      ProjectId = projectId;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Review title 
    /// </summary>
    [DataMember]
    public string ReviewTitle { get; private set; }

    /// <summary>
    /// Review Id 
    /// </summary>
    [DataMember]
    public int ReviewId { get; private set; }

    /// <summary>
    /// Project Id 
    /// </summary>
    [DataMember]
    public Guid ProjectId { get; private set; }
    #endregion
  }
}
