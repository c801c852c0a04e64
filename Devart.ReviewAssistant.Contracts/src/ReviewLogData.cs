using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;
using System.Collections.Generic;


namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// Result of the review log query. ReviewTexts maps each review Guid to its current description,
  /// kept apart from the log entries because descriptions can be edited.
  /// </summary>
  [DataContract]
  public class ReviewLogData
  {
    #region Constructors
    public ReviewLogData()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public LogEntry[] LogEntries { get; set; }

    /// <summary>
    /// Gets or sets the collection of descriptions of the current review versions related to the log entries.
    /// </summary>
    /// <remarks>
    /// Review description version could be changed by the user. There for descriptinos of the current review versions are returned separately.
    /// </remarks>
    [DataMember]
    public Dictionary<Guid, string> ReviewTexts { get; set; }
    #endregion
  }
}
