/*
 * Groups the hierarchy, reviews, comments and log entries that GetData returns as its out
 * parameter, together with a version number.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewAssistantData
  {
    #region Constructors
    public ReviewAssistantData()
    {
      // Version starts at -1, so a version that was never assigned can be told apart from version
      // 0.
      Version = -1;
    }
    #endregion


    #region Properties
    [DataMember]
    public HierarchyData HierarchyData { get; set; }

    [DataMember]
    public ReviewsData ReviewsData { get; set; }

    [DataMember]
    public CommentsData CommentsData { get; set; }

    [DataMember]
    public LogEntry[] LogEntries { get; set; }

    [DataMember]
    public int Version { get; set; }
    #endregion
  }
}
