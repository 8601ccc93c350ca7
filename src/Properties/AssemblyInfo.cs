using System.Reflection;
using System.Runtime.CompilerServices;
using Tobii.Internal.BuildInfo;

[assembly: AssemblyCompany(CompanyInfo.Company)]
// The same three parts as VersionInfo.AssemblyVersion, which as a property cannot stand in an attribute.
[assembly: AssemblyVersion(VersionInfo.Major + "." + VersionInfo.Minor + "." + VersionInfo.Release)]
[assembly: AssemblyFileVersion(VersionInfo.BuildName)]
[assembly: InternalsVisibleTo("Tobii.Common.Tests")]
