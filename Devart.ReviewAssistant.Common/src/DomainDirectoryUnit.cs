/*
 * A directory node that adds its distinguished name to the parent and name handled by
 * IntegrationLocation.
 */
namespace Devart.ReviewAssistant.Common
{
  public class DomainDirectoryUnit : IntegrationLocation
  {
    public DomainDirectoryUnit(DomainDirectoryUnit parent, string name, string distinguishedName)
      : base(parent, name)
    {
      this.DistinguishedName = distinguishedName;
    }

    public string DistinguishedName { get; private set; }
  }
}
