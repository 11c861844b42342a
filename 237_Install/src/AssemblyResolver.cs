/*
 * Hooks the app domain's assembly-resolve event so that assemblies the runtime cannot find are
 * loaded from a folder named in the local-machine registry, under a key that includes this
 * assembly's major version. Connect and Disconnect share a static flag, so repeated Connect calls
 * attach the handler only once.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

public class AssemblyResolver
{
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
                // The major version becomes the registry key segment, for example version 20.1
                // gives "20"; it is computed on first use and cached.
                _assemblyLoadYear = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            }
            return _assemblyLoadYear;
        }
    }

    // Look for the odd missing assembly on Load.
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // Returning null tells the runtime this handler could not resolve the assembly.
        if (args == null || string.IsNullOrEmpty(args.Name))
            return null;

        try
        {
            AssemblyName name = new AssemblyName(args.Name);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\Revu"))
            {
                if (key != null)
                {
                    string path = (string)key.GetValue("RevuLauncherFolder");

                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        // Satellite resource assemblies for cultures other than en-US are looked
                        // for in a subfolder named after the culture, such as "de-DE".
                        if (name.Name.Contains(".resources") && !name.CultureName.StartsWith("en-US"))
                        {
                            path = Path.Combine(path, name.CultureName);
                        }

                        path = Path.Combine(path, name.Name + ".dll");

                        if (File.Exists(path))
                        {
                            return Assembly.LoadFile(path);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        // Any exception inside the lookup (bad name, registry access, load failure) is swallowed
        // and also ends here.
        return null;
    }
}
