/*
 * Report cell naming a user by Guid and name. Cells sort by name, then by Guid.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportUserValue : ReportModelValue<User, Guid>
  {
    #region Constructors
    public ReportUserValue(Guid userId, string userName) : base(userId, userName)
    {
    }
    #endregion
  }
}
