/*
 * Summarizes one review for the API as a serializable record: comment and defect counts,
 * participants, project, repositories and the review itself. ReviewsApiInfo collects these for
 * GetReviews.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewApiInfo
  {
    #region Constructors
    public ReviewApiInfo()
    {
    }
    #endregion


    #region Properties
    /// <summary>
    /// The four counters are independent integers; nothing here keeps them consistent with each
    /// other.
    /// </summary>
    [DataMember]
    public int CommentsOpen { get; set; }

    [DataMember]
    public int CommentsTotal { get; set; }

    [DataMember]
    public int Defects { get; set; }

    [DataMember]
    public int DefectsOpen { get; set; }

    [DataMember]
    public List<ParticipantApiInfo> Participants { get; set; }

    [DataMember]
    public Project Project { get; set; }

    [DataMember]
    public List<RepositoryApiInfo> Repositories { get; set; }

    [DataMember]
    public Review Review { get; set; }
    #endregion
  }
}
