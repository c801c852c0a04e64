using System;

namespace Devart.ReviewAssistant.Common
{
  /// <summary>
  /// A user found in an outside directory (Active Directory, TFS) that can be imported.
  /// </summary>
  public class IntegrationUser
  {
    public IntegrationUser()
    {
    }

    public IntegrationUser(string shortLogOn, string fullName, string mail, string externalServerUrl, string externalUserId)
    {
      this.ShortLogOn = shortLogOn;
      this.FullName = fullName;
      this.Mail = mail;
      this.ExternalServerUrl = externalServerUrl;
      this.ExternalUserId = externalUserId;
    }

    public Guid Guid { get; set; }

    public string ShortLogOn { get; protected set; }

    public string FullName { get; protected set; }

    public string Mail { get; set; }

    public string ExternalServerUrl { get; private set; }

    public string ExternalUserId { get; private set; }

    public virtual string DisplayName
    {
      get { return this.FullName ?? this.ShortLogOn; }
    }

    public virtual string UserGroupsAndProjects
    {
      get { return string.Empty; }
    }
  }

  /// <summary>
  /// A node of an outside directory (domain, team) that holds users.
  /// </summary>
  public class IntegrationLocation
  {
    public IntegrationLocation(IntegrationLocation parent, string name)
    {
      this.Parent = parent;
      this.Name = name;
      this.Children = new System.Collections.Generic.List<IntegrationLocation>();
    }

    public IntegrationLocation Parent { get; private set; }

    public string Name { get; private set; }

    public System.Collections.Generic.List<IntegrationLocation> Children { get; private set; }
  }
}
