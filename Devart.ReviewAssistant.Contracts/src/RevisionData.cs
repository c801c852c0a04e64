/*
 * Describes one revision as a serializable record: its id, a separate display id, author,
 * description and date.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class RevisionData
  {
    #region Constructors
    public RevisionData()
    {
    }
    #endregion

    #region Properties
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string DisplayId { get; set; }

    [DataMember]
    public string Author { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public DateTime Date { get; set; }
    #endregion
  }
}
