/*
 * Carries a user name, a password and an optional principal Guid, serialized as a data contract
 * and passed to most service operations.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class LoginInfo
  {
    #region Constructors
    public LoginInfo()
    {
    }
    #endregion


    #region Properties
    [DataMember]
    public string UserName { get; set; }

    [DataMember]
    public string Password { get; set; }

    /// <summary>
    /// Nullable, so a caller may leave it unset.
    /// </summary>
    [DataMember]
    public Guid? PrincipalGuid { get; set; }
    #endregion
  }
}
