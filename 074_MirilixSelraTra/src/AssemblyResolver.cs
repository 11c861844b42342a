/*
 * Hooks the app domain's assembly-resolve event so that assemblies the runtime cannot find are
 * loaded from a folder named by a registry value under the local machine hive. The registry path
 * includes the major version of the executing assembly. Resource assemblies for cultures other
 * than en-US are looked up in a subfolder named after the culture. Connect and Disconnect toggle
 * the handler behind a static flag, so repeated calls never attach it twice.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Linq;

public class AssemblyResolver
{
    private static bool _hasInitialized = false;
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
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        try
        {
            AssemblyName assemblyName = new AssemblyName(args.Name);

            RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + AssemblyLoadYear + "\\Revu");

            if (key != null)
            {
                string revuInstallPath = (string)key.GetValue("RevuLauncherFolder");
                key.Close();

                if (!string.IsNullOrWhiteSpace(revuInstallPath))
                {
                    // For example, "Foo.resources" with culture "de-DE" resolves to the folder's
                    // "de-DE" subfolder and then "Foo.resources.dll".
                    if (assemblyName.Name.Contains(".resources") && !assemblyName.CultureName.StartsWith("en-US"))
                    {
                        // add the localization folder onto the directory
                        revuInstallPath = Path.Combine(revuInstallPath, assemblyName.CultureName);
                    }

                    string assemblyPath = Path.Combine(revuInstallPath, assemblyName.Name + ".dll");

                    if (File.Exists(assemblyPath))
                    {
                        return Assembly.LoadFile(assemblyPath);
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }

        // Any exception, missing key, empty value or missing file ends here, and returning null
        // lets the runtime treat the assembly as unresolved.
        return null;
    }
}
