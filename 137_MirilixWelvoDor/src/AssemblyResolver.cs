using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Plugin.Localization;

/// <summary>
/// Resolves a missing reference to one of the Mirilix assemblies if they were not signed with the public key token.
/// </summary>
public class AssemblyResolver
{
    private static bool _hasInitialized;
    private static string _assemblyLoadYear = null;

    /// <summary>
    /// Reads the Revu installation path directly from the registry to locate the Mirilix assemblies.
    /// </summary>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // AssemblyResolve event handlers should never throw,
        // since it could possibly put the host in an invalid state.
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }
        try
        {
            // The requested name can carry version, culture and public key token; only its simple
            // name and culture are used to build the file path.
            AssemblyName shortName = new AssemblyName(args.Name);
            // The registry path uses the major version of this add-in assembly, so the add-in only
            // finds an editor installed under a matching version key.
            RegistryKey revuKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\Revu");
            if (revuKey != null)
            {
                string directory = (string)revuKey.GetValue("RevuLauncherFolder");
                revuKey.Close();

                // A missing or blank launcher folder falls through to null, leaving resolution to
                // any other handler or to the normal load failure.
                if (!string.IsNullOrWhiteSpace(directory))
                {
                    //NOTE: HACK: Restrictive eval of string endings for en-US assemblies
                    if (shortName.Name.Contains(".resources") && !shortName.CultureName.StartsWith("en-US"))
                    {
                        directory = Path.Combine(directory, shortName.CultureName);
                    }

                    string file = Path.Combine(directory, shortName.Name + ".dll");

                    if (File.Exists(file))
                    {
                        // LoadFile loads this exact path into the load-from-neutral context, and
                        // repeated calls for the same path return the already-loaded assembly.
                        return Assembly.LoadFile(file);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return null;
    }

    /// <summary>
    /// Mirilix's version year is the Major version and Minor version is build.
    /// </summary>
    /// <returns>version year</returns>
    public static string AssemblyLoadYear
    {
        get
        {
            // Cached after the first read; the executing assembly's version does not change during
            // the process.
            if (_assemblyLoadYear == null)
            {
                _assemblyLoadYear = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            }
            return _assemblyLoadYear;
        }
    }

    /// <summary>
    /// Attaches the callback functions to the AssemblyResolve events. 
    /// </summary>
    public static void Connect()
    {
        // The flag keeps Connect from adding the handler twice, since each extra subscription
        // would run the registry lookup again on every failed load.
        if (!_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = true;
        }
    }

    /// <summary>
    /// Detaches the callback functions from the AssemblyResolve events. 
    /// </summary>
    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            // Removing a newly built delegate works because delegate equality compares target and
            // method, not the instance.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = false;
        }
    }
}
