/*
 * Hooks the app domain's assembly-resolve event so that assemblies the runtime cannot find are
 * loaded from a folder named in a local-machine registry key. The key path includes the executing
 * assembly's major version. Connect must run before the failing load, and Disconnect removes the
 * hook.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.IO;

public class AssemblyResolver
{
    /// <summary>
    /// Keeps Connect and Disconnect idempotent, so the handler is added at most once and removed
    /// only when it was added.
    /// </summary>
    private static bool _hasInitialized;

    private static string _assemblyLoadYear;

    public static void Connect()
    {
        if (!_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            _hasInitialized = true;
        }
    }

    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            _hasInitialized = false;
        }
    }

    public static string AssemblyLoadYear
    {
        get
        {
            if (_assemblyLoadYear == null)
            {
                _assemblyLoadYear = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            }
            return _assemblyLoadYear;
        }
    }

    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // Returning null lets the runtime go on with its normal failure for that load.
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }
        try
        {
            var assemblyName = new AssemblyName(args.Name);

            var registryKey = Registry.LocalMachine
                              .OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\Revu");
            if (registryKey != null)
            {
                var revuLauncherFolder = (string)registryKey.GetValue("RevuLauncherFolder");
                registryKey.Close();
                if (!string.IsNullOrWhiteSpace(revuLauncherFolder))
                {
                    // Satellite resource assemblies for cultures other than en-US are looked up in
                    // a subfolder named after the culture, for example "fr-FR"; all other
                    // assemblies come from the folder itself.
                    if (assemblyName.Name.Contains(".resources") && !assemblyName.CultureName.StartsWith("en-US"))
                    {
                        revuLauncherFolder = Path.Combine(revuLauncherFolder, assemblyName.CultureName);
                    }
                    var assemblyPath = Path.Combine(revuLauncherFolder, assemblyName.Name + ".dll");
                    if (File.Exists(assemblyPath))
                    {
                        return Assembly.LoadFile(assemblyPath);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        // Reached when the key, value or file is missing, and also after any exception, which is
        // swallowed.
        return null;
    }
}
