using System;
using Microsoft.Win32;
using System.Reflection;
using System.IO;

/// <summary>
/// Helper class to load the required assemblies from the install folder recorded in the registry
/// </summary>
public class AssemblyResolver
{
    /// <summary>
    /// Guards against subscribing the resolve handler twice; Connect is called from the add-in
    /// constructor, so more than one instance would otherwise stack handlers.
    /// </summary>
    private static bool _hasInitialized;
    private static string _assemblyLoadYear;

    /// <summary>
    /// Initiate the resolver connection
    /// </summary>
    public static void Connect()
    {
        if (!_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            _hasInitialized = true;
        }
    }

    /// <summary>
    /// Disconnect the resolver
    /// </summary>
    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            _hasInitialized = false;
        }
    }

    /// <summary>
    /// Gets the source Revu version key to load the assemblies from - for instance, '16' means to load the "Revu/16" assemblies
    /// </summary>
    public static string AssemblyLoadYear
    {
        get
        {
            // Computed once and cached; the major number of this assembly's own version selects
            // the registry branch, so version 16.x reads the "16" key.
            if (_assemblyLoadYear == null)
            {
                _assemblyLoadYear = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            }

            return _assemblyLoadYear;
        }
    }

    /// <summary>
    /// Primary resolver method that attempts to load the missing assemblies from the registry
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="args">Resolver arguments</param>
    /// <returns>Loaded assembly</returns>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // Returning null tells the runtime this handler cannot supply the assembly, letting any
        // other resolvers or the normal failure proceed.
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        try
        {
            AssemblyName asmName = new AssemblyName(args.Name);
            // The key may be missing when the suite is not installed for this version; OpenSubKey
            // then returns null and nothing is loaded.
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\Revu");

            if (null != registryKey)
            {
                string revuInstallFolder = (string)registryKey.GetValue("RevuLauncherFolder");
                registryKey.Close();

                if (!string.IsNullOrWhiteSpace(revuInstallFolder))
                {
                    // Check for a localized satellite assembly
                    if (asmName.Name.Contains(".resources") && !asmName.CultureName.StartsWith("en-US"))
                    {
                        revuInstallFolder = Path.Combine(revuInstallFolder, asmName.CultureName);
                    }

                    string asmFilename = Path.Combine(revuInstallFolder, asmName.Name + ".dll");

                    if (File.Exists(asmFilename))
                    {
                        // LoadFile loads from the exact path without probing, so dependencies of
                        // this file come back through this same handler.
                        return Assembly.LoadFile(asmFilename);
                    }
                }
            }
        }
        catch (Exception)
        {
            // Unable to do much here
        }

        return null;
    }
}
