/*
 * Represents a directory user, either from explicit values or from an LDAP search result. When
 * built from a search result, the constructor reads each attribute with fallbacks: logon names
 * fill in for each other, and the full name comes from display name, then name, then cn. Group
 * memberships are reduced to a comma-joined list of CN values. DisplayName marks disabled
 * accounts, using the full name.
 */
namespace Devart.ReviewAssistant.Common
{
  using System;
  using System.Text;
  using System.DirectoryServices;
  using System.Globalization;

  public class DomainUser : IntegrationUser
  {
    public DomainUser(string shortLogOn, string displayName, string mail, string groups, bool isEnabled)
      : base(shortLogOn, displayName, mail, null, null)
    {
      this.Groups = groups;
      this.IsEnabled = isEnabled;
    }

    public DomainUser(SearchResult searchResult)
    {
      if (searchResult == null)
      {
        throw new ArgumentNullException("searchResult");
      }

      const StringComparison compareAlgorithm = StringComparison.OrdinalIgnoreCase;
      const string CnEqual = "CN=";
      const string Comma = ",";

      var userId = DomainUtils.GetPropertyWithCast<byte[]>(searchResult, "objectguid");

      // Guid keeps its default value when the entry has no objectguid.
      if (userId != null)
      {
        this.Guid = new Guid(userId);
      }

      this.LogOn = DomainUtils.GetPropertyWithCast<string>(searchResult, "userprincipalname");

      this.ShortLogOn = DomainUtils.GetPropertyWithCast<string>(searchResult, "samaccountname");

      if (this.LogOn == null)
      {
        this.LogOn = this.ShortLogOn;
      }

      // LogOn already fell back to ShortLogOn above, so this runs only when samaccountname is
      // missing but a principal name exists. For example, "user@domain" becomes "user"; an '@' at
      // position 0 keeps the whole string.
      if (this.ShortLogOn == null && this.LogOn != null)
      {
        int indexOnTheString = this.LogOn.IndexOf('@');
        if (indexOnTheString > 0)
        {
          this.ShortLogOn = this.LogOn.Substring(0, indexOnTheString);
        }
        else
        {
          this.ShortLogOn = this.LogOn;
        }
      }

      this.FullName = DomainUtils.GetPropertyWithCast<string>(searchResult, "displayname");
      if (this.FullName == null)
      {
        this.FullName = DomainUtils.GetPropertyWithCast<string>(searchResult, "name");
        if (this.FullName == null)
        {
          this.FullName = DomainUtils.GetPropertyWithCast<string>(searchResult, "cn");
        }
      }

      this.Mail = DomainUtils.GetPropertyWithCast<string>(searchResult, "mail");

      // Bit 2 of useraccountcontrol is the account-disabled flag, so a cleared bit means the
      // account is enabled.
      this.IsEnabled = (DomainUtils.GetPropertyWithCast<int>(searchResult, "useraccountcontrol") & 2) == 0;

      var groupsString = new StringBuilder();
      var groups = DomainUtils.GetPropertyWithCastList<string>(searchResult, "memberof");
      foreach (var group in groups)
      {
        if (group == null)
        {
          continue;
        }

        // Keeps the text between the first "CN=" and the next comma. For example,
        // "CN=Developers,OU=Groups" yields "Developers". Entries without "CN=" are skipped.
        int groupNameStart = group.IndexOf(CnEqual, compareAlgorithm);
        if (groupNameStart >= 0)
        {
          groupNameStart += CnEqual.Length;
          int groupNameEnd = group.IndexOf(',', groupNameStart);
          if (groupNameEnd < 0)
          {
            groupNameEnd = group.Length;
          }

          if (groupsString.Length > 0)
          {
            groupsString.Append(Comma);
          }

          groupsString.Append(group.Substring(groupNameStart, groupNameEnd - groupNameStart));
        }
      }

      this.Groups = groupsString.ToString();
    }

    public string LogOn { get; private set; }

    public string Groups { get; private set; }

    public bool IsEnabled { get; private set; }

    public override string DisplayName
    {
      get
      {
        if (this.IsEnabled)
        {
          return base.DisplayName;
        }
        else
        {
          // Disabled accounts show "<Disabled> " followed by FullName instead of the base display
          // name.
          return string.Format(CultureInfo.InvariantCulture, "<Disabled> {0}", this.FullName);
        }
      }
    }
  }
}
