/*
 * Bundles a review with its repositories, editions, file items, reviewers, assignees and watchers.
 * SendReview exchanges it by ref, and ReviewsData carries arrays of it.
 */
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewInfo
  {
    #region Constructors
    public ReviewInfo()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public Review Review { get; set; }

    [DataMember]
    public ReviewRepository[] Repositories { get; set; }

    /// <summary>
    /// Each array stays null until assigned.
    /// </summary>
    [DataMember]
    public ReviewEdition[] Editions { get; set; }

    [DataMember]
    public FileItem[] FileItems { get; set; }

    [DataMember]
    public Reviewer[] Reviewers { get; set; }

    [DataMember]
    public ReviewAssignee[] Assignees { get; set; }

    [DataMember]
    public Watcher[] Watchers { get; set; }
    #endregion
  }
}
