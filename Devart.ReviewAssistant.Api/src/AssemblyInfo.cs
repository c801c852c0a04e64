using System;
using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Devart.ReviewAssistant.Api")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Devart")]
[assembly: AssemblyProduct("ra")]
[assembly: AssemblyCopyright("Copyright © Devart 2011")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("08b428bb-1068-4c3a-8a09-90ae0916101d")]

[assembly: AssemblyVersion(AssemblyVersionInfo.Version)]
[assembly: AssemblyFileVersion(AssemblyVersionInfo.Version)]
