/*
 * Describes one repository as its Guid and name, plus a Revisions value carried as a single
 * string.
 */
using System;
using System.Runtime.Serialization;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class RepositoryApiInfo
  {
    #region Constructors
    public RepositoryApiInfo()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public Guid Id { get; set; }

    [DataMember]
    public string Name { get; set; }

    /// <summary>
    /// Revisions is one string, not a list.
    /// </summary>
    [DataMember]
    public string Revisions { get; set; }
    #endregion
  }
}
