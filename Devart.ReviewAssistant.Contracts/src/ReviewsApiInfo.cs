/*
 * Wraps the list of review summaries that GetReviews returns through its out parameter.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewsApiInfo
  {
    #region Constructors
    public ReviewsApiInfo()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public List<ReviewApiInfo> Reviews { get; set; }
    #endregion
  }
}
