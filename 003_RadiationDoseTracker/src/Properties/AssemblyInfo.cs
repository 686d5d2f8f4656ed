using System.Reflection;
using System.Runtime.InteropServices;

// Read by Utils/AssemblyInfo.cs (title, copyright, version) and by Application.ProductName,
// ProductVersion and CompanyName (single-instance mutex, update check, settings folder).
[assembly: AssemblyTitle("RadiationDoseTracker")]
[assembly: AssemblyDescription("Tracks the radiation dose of workers")]
[assembly: AssemblyCompany("RadiationDoseTracker")]
[assembly: AssemblyProduct("RadiationDoseTracker")]
[assembly: AssemblyCopyright("Copyright © RadiationDoseTracker developers")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
