/*
 * Describes one review participant as a serializable record: its Guid, name, role in the review
 * and reviewer state.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Common;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ParticipantApiInfo
  {
    #region Constructors
    public ParticipantApiInfo()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public Guid Id { get; set; }

    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// Role and State are separate members, so a participant's role and its reviewer status travel
    /// independently.
    /// </summary>
    [DataMember]
    public ReviewRole Role { get; set; }

    [DataMember]
    public ReviewerStatus State { get; set; }
    #endregion
  }
}
