/*
 * Criteria that GetReviews receives to select reviews: lists of projects, statuses, users, roles,
 * titles, comments and revisions, creation and modification date ranges, a result limit and a
 * verbose flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReviewsFilter
  {
    #region Constructors
    public ReviewsFilter()
    {
    }
    #endregion
    
    #region Properties
    /// <summary>
    /// Each list stays null until assigned. Projects, users, titles, comments and revisions are
    /// given as strings, not Guids.
    /// </summary>
    [DataMember]
    public List<string> Projects { get; set; }

    [DataMember]
    public List<ReviewStatus> Statuses { get; set; }

    [DataMember]
    public List<string> Users { get; set; }

    [DataMember]
    public List<ReviewRole> Roles { get; set; }

    [DataMember]
    public List<string> Titles { get; set; }

    [DataMember]
    public List<string> Comments { get; set; }

    [DataMember]
    public List<string> Revisions { get; set; }

    /// <summary>
    /// An unset date keeps DateTime.MinValue.
    /// </summary>
    [DataMember]
    public DateTime CreatedSince { get; set; }

    [DataMember]
    public DateTime CreatedTill { get; set; }

    [DataMember]
    public DateTime ModifiedSince { get; set; }

    [DataMember]
    public DateTime ModifiedTill { get; set; }

    /// <summary>
    /// Nullable, so leaving Limit unset is distinct from passing zero.
    /// </summary>
    [DataMember]
    public int? Limit { get; set; }

    [DataMember]
    public bool VerboseMode { get; set; }
    #endregion
  }
}
