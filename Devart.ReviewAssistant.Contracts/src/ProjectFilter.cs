using System;
using System.Runtime.Serialization;

namespace Devart.ReviewAssistant.Contracts
{
  /// <summary>
  /// Describes project filter.
  /// </summary>
  [DataContract]
  public class ProjectFilter : IEquatable<ProjectFilter>
  {
    #region Constructors
    /// <summary>
    /// Leaves FilterType at its enum default value and ProjectId empty.
    /// </summary>
    public ProjectFilter()
    {
    }

    /// <summary>
    /// true selects all projects, false selects none.
    /// </summary>
    public ProjectFilter(bool all)
    {
      FilterType = all ? ProjectFilterType.All : ProjectFilterType.None;
    }

    public ProjectFilter(Guid projectId)
    {
      FilterType = ProjectFilterType.Specified;
      ProjectId = projectId;
    }
    #endregion


    #region Properties
    /// <summary>
    /// <see cref="ProjectFilterType"/> used to specify which reviews are returned.
    /// </summary>
    [DataMember]
    public ProjectFilterType FilterType{ get; set; }

    /// <summary>
    /// If <see cref="FilterType"/> is <see cref="ProjectFilterType.Specified"/>, the identifier of the project.
    /// </summary>
    [DataMember]
    public Guid ProjectId { get; set; }
    #endregion

    #region Equals methods
    /// <summary>
    /// Null-aware comparison: two nulls are equal, and null is never equal to a non-null filter.
    /// </summary>
    public static bool Equals(ProjectFilter first, ProjectFilter second)
    {
      if (first == null)
        return second == null;
      return first.Equals(second);
    }

    public bool Equals(ProjectFilter other)
    {
      // ProjectId is compared for every filter type, so two All filters with different ProjectId
      // values are unequal.
      return other != null && ProjectId == other.ProjectId && FilterType == other.FilterType;
    }
    #endregion
  }
}
