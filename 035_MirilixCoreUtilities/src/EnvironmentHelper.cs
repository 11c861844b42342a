using System;
using Microsoft.Win32;

namespace Mirilix.Core.Utilities
{
  /// <summary>
  /// Provides helper methods to get environment details.
  /// </summary>
  public static class EnvironmentHelper
  {
    private const string DOTNET_4_REG_KEY = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
    private const string RELEASE_KEY = "Release";
    private static Lazy<string> _dotNetFrameworkVersion;
    private static int? _dotNetReleaseKey;
    /// <summary>
    /// DotNetFrameworkVersion
    /// </summary>
    public static Lazy<string> DotNetFrameworkVersion
    {
      get
      {
        // The Lazy is created on first access; its value is computed only when .Value is read.
        // Creation is not locked, so racing threads may each build one.
        return _dotNetFrameworkVersion ?? (_dotNetFrameworkVersion = new Lazy<string>(() => GetDotNetFrameworkVersionWin()));
      }
    }

    /// <summary>
    /// DotNetReleaseKey
    /// </summary>
    public static int? DotNetReleaseKey => _dotNetReleaseKey ?? (_dotNetReleaseKey = GetDotNetReleaseKeyWin());

    /// <summary>
    /// Gets the .NET Framework Version on windows.
    /// <a href="https://msdn.microsoft.com/en-us/library/hh925568(v=vs.110).aspx">As documented by MSDN</a>
    /// </summary>
    /// <returns>.Net Version number.</returns>
    private static string GetDotNetFrameworkVersionWin()
    {
      // Checks run from newest to oldest, so the first threshold the key reaches wins. For
      // example, 461814 is at least 461808 and gives "4.7.2". A null key fails every comparison.
      if (DotNetReleaseKey >= 528040)
        return "4.8 or later";
      if (DotNetReleaseKey >= 461808)
        return "4.7.2";
      if (DotNetReleaseKey >= 461308)
        return "4.7.1";
      if (DotNetReleaseKey >= 460798)
        return "4.7";
      if (DotNetReleaseKey >= 394802)
        return "4.6.2";
      if (DotNetReleaseKey >= 394254)
        return "4.6.1";
      if (DotNetReleaseKey >= 393295)
        return "4.6";
      if (DotNetReleaseKey >= 379893)
        return "4.5.2";
      if (DotNetReleaseKey >= 378675)
        return "4.5.1";
      if (DotNetReleaseKey >= 378389)
        return "4.5";

      return "No 4.5 or later version detected";
    }

    /// <summary>
    /// Gets the release key of the .NET Framework from the Windows Registry.
    /// </summary>
    /// <returns>.Net release key.</returns>
    private static int? GetDotNetReleaseKeyWin()
    {
      // Always reads the 32-bit registry view. A missing key or Release value yields null, and
      // that null is cached only as a fresh lookup each time.
      using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(DOTNET_4_REG_KEY))
      {
        return ndpKey?.GetValue(RELEASE_KEY) == null ? (int?)null : (int) ndpKey.GetValue(RELEASE_KEY);
      }
    }
  }
}
