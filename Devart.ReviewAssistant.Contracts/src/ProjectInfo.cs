/*
 * Bundles a project with its users and repositories into one serializable record. Each array stays
 * null until it is assigned.
 */
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ProjectInfo
  {
    #region Constructors
    public ProjectInfo()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public Project Project { get; set; }

    [DataMember]
    public ProjectUser[] Users { get; set; }

    [DataMember]
    public Repository[] Repositories { get; set; }
    #endregion
  }
}
