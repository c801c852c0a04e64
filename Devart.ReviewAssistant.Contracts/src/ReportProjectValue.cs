/*
 * Report cell naming a project by its Guid and name. Cells sort by name, then by Guid.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Models;


namespace Devart.ReviewAssistant.Contracts
{
  [DataContract]
  public class ReportProjectValue : ReportModelValue<Project, Guid>
  {
    #region Constructors
    public ReportProjectValue(Guid projectId, string projectName) : base(projectId, projectName)
    {
    }
    #endregion
  }
}
