using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Download Rates")]
[assembly: AssemblyDescription("Downloads currency exchange rates into Sage 300")]
[assembly: AssemblyCompany("LansaTra Software Inc.")]
[assembly: AssemblyProduct("Download Rates")]
[assembly: AssemblyCopyright("Copyright © LansaTra Software Inc.")]
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("DownloadRates.Tests")]

// Build: days since 1 January 2000; revision: seconds since midnight divided by 2 (Helper.BuildDate).
[assembly: AssemblyVersion("1.8.*")]
