using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Devart.ReviewAssistant
{
  public static class IntegrationFactory
  {
    private static readonly Dictionary<IntegrationSystem, Func<Type>> integrationToClassMap = new Dictionary<IntegrationSystem, Func<Type>>();
    private static Assembly vsideIntegrationAssembly;
    private static Func<Type> visualStudioTypeFactory;
    private static Func<Type> activeDirectoryTypeFactory;
    
    /// <summary>
    /// Fills the map on the first call only. The TFS assembly (Devart.ReviewAssistant.VisualStudio.StandardVcs) is loaded by name only when a
    /// VisualStudio integration is actually requested, so an ActiveDirectory request never loads
    /// it.
    /// </summary>
    public static Integration CreateIntegration(IntegrationSystem integrationSystem)
    {
      if (integrationToClassMap.Count == 0)
      {
        integrationToClassMap.Add(IntegrationSystem.VisualStudio, visualStudioTypeFactory ?? (visualStudioTypeFactory = () =>
        {
          if (ReferenceEquals(vsideIntegrationAssembly, null))
          {
            vsideIntegrationAssembly = AppDomain.CurrentDomain.Load("Devart.ReviewAssistant.VisualStudio.StandardVcs");
          }
          // throwOnError is true, so a missing type throws here rather than returning null.
          return vsideIntegrationAssembly.GetType("Devart.ReviewAssistant.TeamFoundation.TfsIntegration", true);
        }));
        integrationToClassMap.Add(IntegrationSystem.ActiveDirectory, activeDirectoryTypeFactory ?? (activeDirectoryTypeFactory = () =>
        {
          return typeof(ActiveDirectoryIntegration);
        }));
      }
      Func<Type> typeFactory;
      // An IntegrationSystem with no entry leaves typeFactory null, and the method then returns
      // null instead of throwing.
      integrationToClassMap.TryGetValue(integrationSystem, out typeFactory);
      // Activator.CreateInstance needs a public parameterless constructor on the resolved type.
      return typeFactory == null ? null : (Integration)Activator.CreateInstance(typeFactory());
    }
  }
}
