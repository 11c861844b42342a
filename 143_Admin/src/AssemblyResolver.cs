/*
 * Loads assemblies the runtime cannot find from a folder named in the local-machine registry, by
 * handling the current AppDomain's AssemblyResolve event. Connect and Disconnect add and remove
 * one handler, guarded by a shared static flag so repeated calls neither register it twice nor
 * remove it when absent. The handler builds the registry key path from the executing assembly's
 * major version, which is cached on first use, and then probes for the requested name plus ".dll"
 * in that folder.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

/// <summary>
/// Resolves assemblies from the installed product's launcher folder.
/// </summary>
public class AssemblyResolver
{
    private static bool _hasInitialized;
    private static string _assemblyLoadYear;

    public static void Connect()
    {
        if (!_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = true;
        }
    }

    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            // Removing a freshly created delegate works because delegates to the same static
            // method compare equal.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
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
                string folder = (string)key.GetValue("RevuLauncherFolder");
                key.Close();
                if (!string.IsNullOrWhiteSpace(folder))
                {
                    // Satellite resource assemblies go to a culture subfolder unless the culture
                    // starts with en-US, so Foo.resources in de-DE is probed as
                    // folder\de-DE\Foo.resources.dll.
                    if (assemblyName.Name.Contains(".resources") && !assemblyName.CultureName.StartsWith("en-US"))
                    {
                        folder = Path.Combine(folder, assemblyName.CultureName);
                    }
                    string path = Path.Combine(folder, assemblyName.Name + ".dll");
                    if (File.Exists(path))
                    {
                        return Assembly.LoadFile(path);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        // Any failure, whether a bad name, a registry error or a load error, is swallowed.
        // Returning null lets the runtime treat the assembly as not found.
        return null;
    }
}
