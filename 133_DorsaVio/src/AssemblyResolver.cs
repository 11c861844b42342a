using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

// Resolves references to the NightStar SDK assemblies that the host process added.
public class AssemblyResolver
{
  // static fields
  static bool _hasInitialized = false;
  static string _assemblyLoadYear = null;

  // static methods

  // Add to AppDomain.CurrentDomain.AssemblyResolve event so we can resolve references to the NightStar SDK.
  public static void Connect()
  {
    // The flag keeps the handler from being added twice, which would make it run twice for every
    // failed load.
    if (!_hasInitialized)
    {
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
      _hasInitialized = true;
    }
  }

  // Remove from AppDomain.CurrentDomain.AssemblyResolve.
  public static void Disconnect()
  {
    if (_hasInitialized)
    {
      AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
      _hasInitialized = false;
    }
  }

  // Determines the nightstar load assembly year based on the version of this assembly
  public static string AssemblyLoadYear
  {
    get
    {
      if (_assemblyLoadYear == null)
      {
        // Only the major version is used, so a build numbered 20.x looks up the registry keys
        // under "20".
        _assemblyLoadYear = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
      }
      return _assemblyLoadYear;
    }
  }

  // event handlers

  // Called when the CLR needs help resolving a referenced assembly.
  private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
  {
    // Returning null tells the CLR this handler cannot resolve the name, so normal load failure
    // follows.
    if (args == null || String.IsNullOrEmpty(args.Name))
    {
      return null;
    }

    try
    {
      AssemblyName assemblyName = new AssemblyName(args.Name);

      // Try the launcher folder
      RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + AssemblyResolver.AssemblyLoadYear + "\\Revu");
      if (registryKey != null)
      {
        string launcherPath = (string)registryKey.GetValue("RevuLauncherFolder");
        registryKey.Close();

        if (!String.IsNullOrWhiteSpace(launcherPath))
        {
          // Satellite resource assemblies for cultures other than en-US sit in a subfolder named
          // after the culture; en-US and non-resource assemblies are taken from the launcher
          // folder itself.
          if (assemblyName.Name.Contains(".resources") && !assemblyName.CultureName.StartsWith("en-US"))
          {
            launcherPath = Path.Combine(launcherPath, assemblyName.CultureName);
          }
          string assemblyPath = Path.Combine(launcherPath, assemblyName.Name + ".dll");

          if (File.Exists(assemblyPath))
          {
            return Assembly.LoadFile(assemblyPath);
          }
        }
      }

      // Try the registered "Install Folder" value
      registryKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + AssemblyResolver.AssemblyLoadYear);
      if (registryKey != null)
      {
        string installPath = (string)registryKey.GetValue("InstallFolder");
        registryKey.Close();

        if (!String.IsNullOrWhiteSpace(installPath))
        {
          string assemblyPath = Path.Combine(installPath, "Pushbutton PDF", "Shared", assemblyName.Name + ".dll");

          if (File.Exists(assemblyPath))
          {
            return Assembly.LoadFile(assemblyPath);
          }
        }
      }
    }
    // unable to find nightstar assemblies so move on
    catch (Exception)
    {
    }

    return null;
  }
}
