using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;

namespace Devart.ReviewAssistant
{
    // --- Register extra tool windows here when you add new ones ---
    // --- To register the extra tool window in the top menu, open the Installer project -> _extension.vsixmanifest -> Assets -> |Microsoft.VisualStudio.VsPackage| -> Edit Existing -> Basic File Options -> Location.
    // Enter __VSHPROJECT__[|'Devart.ReviewAssistant.Vs.Installer;|Path\Devart.ReviewAssistant.Vs.Installer.csproj|]\ctmenu.cto
    [ProvideToolWindow(typeof(ReportsToolWindow)
        , Style = VsDockStyle.MDI
        , PositionX = 48
        , PositionY = 120
        , Width = 720
        , Height = 480
    )]
    // --- Register extra tool windows here when you add new ones ---
    // --- To register the extra tool window in the top menu, open the Installer project -> _extension.vsixmanifest -> Assets -> |Microsoft.VisualStudio.VsPackage| -> Edit Existing -> Basic File Options -> Location.
    // Enter __VSHPROJECT__[|'Devart.ReviewAssistant.Vs.Installer;|Path\Devart.ReviewAssistant.Vs.Installer.csproj|]\ctmenu.cto
    [ProvideToolWindow(typeof(OptionsToolWindow)
        , Style = VsDockStyle.MDI
        , PositionX = 48
        , PositionY = 120
        , Width = 720
        , Height = 480
    )]
    // --- Register extra tool windows here when you add new ones ---
    [ProvideToolWindow(typeof(BoardToolWindow)
        , Style = VsDockStyle.Tabbed
        , Window = "3ae79031-e1bc-11d0-8f78-00a0c9110057"
        , Orientation = ToolWindowOrientation.Right
        , PositionX = 768
        , PositionY = 120
        , Width = 256
        , Height = 480
    )]
    // Register extra menu here when you add new ones.
    [ProvideMenuResource("Menus.ctmenu.10", 1)]
    // --- Register Installed Product ---
    // This attribute is needed to let the shell know that this package exists and let's you 
    // show the splash screen when it loads up.
    [InstalledProductRegistration("#110", "#112", "3.6.430", IconResourceID = 400)]  // first string is ProductName & second is ProductDetails
    // --- Following attribute regiter the package for the automatic load ---
    // The {ADFC4E64-0397-11D1-9F4E-00A0C911004F} is Microsoft Visual Studio Default UI context - always available.
    // A referencing GUID that causes the package to be loaded when this GUID becomes part of the active UI context. The new package is called and asked for a QueryClose when the context becomes inactive.
    // http://msdn.microsoft.com/en-us/library/bb165439.aspx
    [Guid("2612f0cc-a116-412b-bcb5-73a27d9ecb59")]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]
    // The extension's folder is a binding path, so the assemblies loaded by name (the TFS integration,
    // Devart.ReviewAssistant.VisualStudio.StandardVcs) and the check-in policy's references resolve from it.
    [ProvideBindingPath]
    public sealed class ReviewAssistantPackage : Package
    {
        /// <summary>
        /// Static so other code can query it through IsInitialized; it is set once the service is
        /// created and cleared on uninitialize.
        /// </summary>
        private static bool isInitialized;
        private bool disposed;
        private object service; 

        public ReviewAssistantPackage()
        {
        }

        public static bool IsInitialized
        {
            get { return isInitialized; }
        }

        public static void AssociateRepositoryFile(string sourceControl
            , string filePath, string repositoryFilePath, string revisionId)
        {
            RepositoryType repositoryType = RepositoryType.None;
            // Maps the provider text to a repository type; an unlisted value stays None and is
            // still passed on.
            switch (sourceControl)
            {
                case "Microsoft.VisualStudio.TeamFoundation.TeamExplorerTfvcExt.Fdd4fac7-fd91-40ee-9aef-ad52dd0cd8de":
                case "Microsoft.TeamFoundation.Git.GitSourceControlProviderFactory - Team Explorer - Git Source Control Provider":
                    repositoryType = RepositoryType.Git;
                    break;
                case "Microsoft.VisualStudio.TeamFoundation.SourceControl.CheckInPage_Subversion":
                case "Subversion":
                    repositoryType = RepositoryType.SVN;
                    break;
                case "2884b87d-7be1-4d17-8480-4750a74aa369": // Mercurial
                    repositoryType = RepositoryType.Mercurial;
                    break;
                case "Microsoft.VisualStudio.TeamFoundation.VersionControl.PendingChangesEnv":
                case "Microsoft.VisualStudio.TeamFoundation.VersionControl.TeamExplorerPendingChangesEnv":
                    repositoryType = RepositoryType.TFS;
                    break;
                // These strings mean Git on the server, which is handled as Git.
                case "Microsoft.VisualStudio.TeamFoundation.VersionControl.BisSccCheckoutEnv": // TFS Git
                case "GitAnalyzer":
                    repositoryType = RepositoryType.Git;
                    break;
            }

            VCDownloadService.Instance.AssociateRepositoryFile(repositoryType, filePath, repositoryFilePath, revisionId);
        }

        /// <summary>
        /// Gets the service of type SService cast to TService, or null if it cannot be obtained.
        /// </summary>
        public TService GetService<SService, TService>() where TService: class
        {
            try
            {
                // Returns null both when the service is missing and when it is not a TService;
                // exceptions are reported and also give null.
                return GetService(typeof(SService)) as TService;
            }
           catch (Exception ex)
            {
                VsOperationFailedProvider.HandleException(ex, 
                    string.Format(AddonResources.ServiceFailedText, typeof(TService).Name));
            }

            return default(TService);
        }

        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        /// <summary>
        /// Package implements IVsPackage.Initialize so that Visual Studio can
        /// properly locate and configure it. It's pretty easy to implement - 
        /// you simply need to call the equivilent function on Package's base class.
        /// </summary>
        protected override void Initialize()
        {
            try
            {
                // In hidden mode nothing is set up, so IsInitialized stays false and Dispose has
                // no service to release.
                if (VsUtils.IsHiddenMode(this))
                    return;

                string userKey = GetVsUserKey();

                // Registers the snippet folder only once; a null key (VS 15 with no instance id)
                // skips it.
                if (!string.IsNullOrEmpty(userKey) && !IsExtensionRegistered(userKey))
                    CopyExtensionPath(userKey);

                System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, @"Entering Initialize() of {0}", ToString()));
                // Runs after the registry step so snippet path registration does not depend on
                // base initialization.
                base.Initialize();

                InitializeComponent();
            }
            catch (Exception ex)
            {
                VsOperationFailedProvider.HandleException(ex); 
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose releasing the static service twice.
            if (disposed)
            {
                return;
            }
            disposed = true;

            base.Dispose(disposing);

            // The service exists only if Initialize got past hidden mode without failing.
            if (service != null)
            {
                ((IDisposable)service).Dispose();
                UninitializeService();
                service = null; 
            }
        }

        #region init

        private static string GetVsUserKey()
        {
            int vsVersion = VsDocumentUtils.GetVSVersion();
            // For example version 14 gives Software\Microsoft\VisualStudio\14.0.
            string vsUserKey = @"Software\Microsoft\VisualStudio\" + vsVersion.ToString() + @".0";
            //If this is VS 15.0, consider using instance id - VS not necessarily stores settings under VisualStudio\15.0, but can use something like 15.0_9c739362Exp instead.
            if (vsVersion == 15)
            {
                string instanceId = VsInstance.GetCurrentVsInstanceId();
                if (string.IsNullOrEmpty(instanceId))
                    return null;

                // For example version 15 with instance id abc gives ...\15.0_abc; without an id
                // the key can't be built, so null is returned.
                vsUserKey += @"_" + instanceId;
            }

            return vsUserKey;
        }

        /// <summary>
        /// Not inlined, so the ReviewAssistantService type is touched only when this method runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void UninitializeService()
        {
            // Call service's Dispose to save settings to file
            ReviewAssistantService.Uninitialize();
            // Cleared so IsInitialized reports false once the service is gone.
            isInitialized = false;
        }

        private bool IsExtensionRegistered(string vsUserKey)
        {
            string codeKey = @"HKEY_CURRENT_USER\" + vsUserKey + @"\Languages\CodeExpansions\CSharp\Paths\ReviewAssistant";

            // Reads the key's default value; a missing key or empty value counts as not
            // registered.
            string path = Registry.GetValue(codeKey, @"", null) as string;

            return (!string.IsNullOrEmpty(path));
        }

        private void CopyExtensionPath(string vsUserKey)
        {
            string codeKey = @"HKEY_CURRENT_USER\" + vsUserKey + @"\Languages\CodeExpansions\CSharp\Paths\ReviewAssistant";
            string csKey = @"HKEY_CURRENT_USER\" + vsUserKey + @"\Languages\Language Services\C#\CSharp\";

            string csPath = Registry.GetValue(csKey, @"BasePath", null) as string;
            // Without the C# base path there is nowhere to point the folder, so nothing is
            // written.
            if (string.IsNullOrEmpty(csPath))
                return;

            // For example BasePath C:\X gives C:\X\ReviewAssistant as the default value of the
            // snippet key.
            string codePath = System.IO.Path.Combine(csPath, @"ReviewAssistant");

            Registry.SetValue(codeKey, @"", codePath);
        }

        /// <summary>
        /// Perform any initialization that requires the service provider.
        /// </summary>
        private void InitializeComponent()
        {
            service = new ReviewAssistantService(this);
            isInitialized = true;
        }

        #endregion
    }
}
