using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Loads the tool's assemblies that the runtime cannot find otherwise, from the folder the registry
/// names.
/// </summary>
public class AssemblyResolver
{
    private static bool _hasInitialized = false;
    private static String _assemblyLoadYear = null;

    /// <summary>
    /// Start the AssemblyResolver.
    /// </summary>
    public static void Connect()
    {
        // Guards against subscribing twice, which would run the handler twice per failed load.
        if (!_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            _hasInitialized = true;
        }
    }

    /// <summary>
    /// Stop the AssemblyResolver.
    /// </summary>
    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            // A new delegate for the same static method compares equal, so this removes the one
            // added in Connect.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            _hasInitialized = false;
        }
    }

    /// <summary>
    /// Gets the AssemblyLoadYear which should be the same as the Addin version's major value.
    /// </summary>
    public static String AssemblyLoadYear
    {
        get
        {
            if (_assemblyLoadYear == null)
            {
                // Cached after the first read. Version 21.x gives "21", which selects the registry
                // key for that release.
                _assemblyLoadYear = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            }

            return _assemblyLoadYear;
        }
    }

    /// <summary>
    /// This is a generic routine which will attempt to load dependent assemblies from the RevuLauncherFolder registered for version {Assembly.GetExecutingAssembly().Info.Version.Major}
    /// </summary>
    private static Assembly CurrentDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
    {
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        try
        {
            // Get information about the assembly we're loading
            AssemblyName assemblyName = new AssemblyName(args.Name);
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\Revu");

            if (key != null)
            {
                String path = (string)key.GetValue("RevuLauncherFolder");
                key.Close();

                if (!string.IsNullOrWhiteSpace(path))
                {
                    // Satellite assemblies for cultures other than en-US sit in a subfolder named
                    // after the culture, e.g. "fr-FR".
                    if (assemblyName.Name.Contains(".resources") && !assemblyName.CultureName.StartsWith("en-US"))
                    {
                        path = Path.Combine(path, assemblyName.CultureName);
                    }

                    String dependentAssemblyFilename = Path.Combine(path, assemblyName.Name + ".dll");

                    if (File.Exists(dependentAssemblyFilename))
                    {
                        return Assembly.LoadFile(dependentAssemblyFilename);
                    }
                }
            }
        }
        catch (System.Exception)
        {
            
        }

        // Returning null, including after any exception, leaves the load failure to the runtime.
        return null;
    }
}
