using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.143.54359")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "1.0.1.14735";
    internal const string AssemblyInformationalVersion = "1.0.1+398fdd9652";
    internal const string AssemblyName = "Resto.Front.Api.CloverPlugin";
    internal const string AssemblyTitle = "Resto.Front.Api.CloverPlugin";
    internal const string AssemblyVersion = "1.0.1.14735";
    internal const string GitCommitId = "398fdd9652df2a31c260e2752cb164a92f8d7f62";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = false;
    internal const string RootNamespace = "Resto.Front.Api.CloverPlugin";
    internal static readonly DateTime GitCommitDate = new DateTime(638693457430000000L, DateTimeKind.Utc);
}
