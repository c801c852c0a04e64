namespace Devart.Common
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;

  using Microsoft.VisualStudio.Setup.Configuration;
  using Microsoft.Win32;

  public class VsInstance
  {
    /// <summary>
    /// Filled once by GetVs14Instances and reused by every later call, so instances installed after
    /// the first call are not seen.
    /// </summary>
    private static List<VsInstance> vsInstances;

    public string DisplayName { get; set; }

    public string InstallDir { get; set; }

    public string Version { get; set; }

    /// <summary>
    /// Returns the list of the VS instances installed on the machine.
    /// </summary>
    /// <param name="includeNulls"> Indicates whether the resulting list should contain null itemms. This is used to preserve a user selection after the parameters have been changed. </param>
    /// <returns> List of VsInstance objects or list with null items. </returns>
    public static List<VsInstance> GetAllInstances(bool includeNulls = false)
    {
      // Slot order is fixed: four registry slots (2005 to 2012), then ten setup API slots. Keeping
      // nulls keeps each slot's index stable so a saved selection still points at the same entry.
      List<VsInstance> result = new List<VsInstance>();

      result.Add(GetVsInstance("8.0", Constants.VsNameTemplate + "2005"));
      result.Add(GetVsInstance("9.0", Constants.VsNameTemplate + "2008"));
      result.Add(GetVsInstance("10.0", Constants.VsNameTemplate + "2010"));
      result.Add(GetVsInstance("11.0", Constants.VsNameTemplate + "2012"));

      try
      {
        result.AddRange(GetVs14Instances("14.0"));
      }
      catch (Exception ex)
      {
        FileNotFoundException fileNotFoundEx = ex as FileNotFoundException;

        // Only a missing native setup configuration library is tolerated; any other failure
        // propagates to the caller.
        if (fileNotFoundEx == null || (fileNotFoundEx.Message.IndexOf("Microsoft.VisualStudio.Setup.Configuration.Native", StringComparison.InvariantCultureIgnoreCase) < 0))
        {
          // only a missing native setup configuration library is tolerated
          throw;
        }
      }

      if (!includeNulls)
      {
        result.RemoveAll(item => item == null);
      }

      return result;
    }

    /// <summary>
    /// Return the installation instance id of current Visual Studio, or null if failed.
    /// </summary>
    public static string GetCurrentVsInstanceId()
    {
      try
      {
        // Any failure, including running outside a setup-registered process, yields null instead
        // of an exception.
        SetupConfiguration setupConfiguration = (SetupConfiguration)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(Constants.SetupConfigurationClsid)));
        ISetupInstance setupInstance = setupConfiguration.GetInstanceForCurrentProcess();
        return setupInstance.GetInstanceId();
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Gets all installed instanses of Visual Studio 2017.
    /// </summary>
    /// <param name="version">The version of instance to retrieve the information about.</param>
    /// <returns />
    private static List<VsInstance> GetVs14Instances(string version)
    {
      // The lookup runs only on the first call; an exception inside it is swallowed and leaves the
      // cache empty or partial for the rest of the process.
      if (vsInstances == null)
      {
        vsInstances = new List<VsInstance>();

        try
        {
          var setupConfiguration = (SetupConfiguration)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(Constants.SetupConfigurationClsid)));
          IEnumSetupInstances enumSetupInstances = setupConfiguration.EnumAllInstances();
          // At most 100 instances are fetched in one call; any beyond that are ignored.
          ISetupInstance[] setupInstances = new ISetupInstance[100];
          int setupInstancesFetched;

          enumSetupInstances.Next(setupInstances.Length, setupInstances, out setupInstancesFetched);
          for (var j = 0; j < setupInstancesFetched; j++)
          {
            ISetupInstance setupInstance = setupInstances[j];
            string installationVersion = setupInstance.GetInstallationVersion();
            // Only major.minor is kept, e.g. "15.9.28307.1" becomes "15.9", so the match against
            // the requested version is on that prefix.
            string[] versionParts = installationVersion.Split(new[] { '.' });
            if (versionParts.Length > 1)
            {
              vsInstances.Add(new VsInstance
              {
                DisplayName = setupInstance.GetDisplayName(0),
                InstallDir = setupInstance.ResolvePath(@"Common7\IDE"),
                Version = versionParts[0] + "." + versionParts[1]
              });
            }
          }
        }
        catch
        {
        }
      }

      var result = new List<VsInstance>(10);

      foreach (var vsInstance in vsInstances)
      {
        if (vsInstance.Version == version)
        {
          result.Add(vsInstance);
        }
      }

      // Sorting by display name gives the ten slots a stable order between calls.
      result.Sort((x, y) => x.DisplayName.CompareTo(y.DisplayName));
      if (result.Count > 10)
      {
        result.RemoveRange(10, result.Count - 10);
      }

      // Always returns exactly ten entries, padded with nulls, so the slots that follow keep fixed
      // positions.
      while (result.Count < 10)
      {
        result.Add(null);
      }

      return result;
    }

    private static VsInstance GetVsInstance(string version, string displayName)
    {
      string registryKey = @"SOFTWARE\Microsoft\VisualStudio\" + version;
      string installDir = RegistryHelper.GetHKLM32StringValue(registryKey, "InstallDir");
      // An InstallDir value alone is not enough; the matching _Config key must also pass
      // CheckKeyForVsInstance.
      if (!string.IsNullOrEmpty(installDir) && CheckKeyForVsInstance(registryKey + @"_Config"))
      {
        return new VsInstance
          {
            DisplayName = displayName,
            InstallDir = installDir,
            Version = version
          };
      }

      return null;
    }

    /// <summary>
    /// Checks _Config registry subkey wether is's really the Visual Studio instance.
    /// </summary>
    /// <param name="registryKey">The registry key to check.</param>
    /// <returns />
    private static bool CheckKeyForVsInstance(string registryKey)
    {
      if (!RegistryHelper.IsSubKeyExist(registryKey))
      {
        return false;
      }

      string keyToCheck = registryKey + @"\FeatureFlags";
      if (RegistryHelper.IsSubKeyExist(keyToCheck))
      {
        string[] subKeys = RegistryHelper.GetSubKeyNames(keyToCheck);
        foreach (string s in subKeys)
        {
          string val = s.ToLowerInvariant();
          // Any FeatureFlags subkey other than settings or telemetry counts as evidence of a real
          // instance.
          if ((val != "settings") && (val != "telemetry"))
          {
            return true;
          }
        }
      }

      bool keyToCheckExist = false;
      bool discoverKeyExist = false;
      string[] keyNames = RegistryHelper.GetSubKeyNames(registryKey);
      foreach (string s in keyNames)
      {
        string val = s.ToLowerInvariant();
        if (val == "feature flags")
        {
          keyToCheckExist = true;
        }

        if (val.Contains("discover"))
        {
          discoverKeyExist = true;
        }
      }

      // Without FeatureFlags evidence, both a "feature flags" subkey and a subkey containing
      // "discover" are required.
      if (keyToCheckExist)
      {
        return discoverKeyExist;
      }

      return false;
    }
  }
}
