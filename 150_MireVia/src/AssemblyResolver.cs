/*
 * Loads assemblies that the runtime cannot find itself, taking them from a folder named in a
 * machine-wide registry value. Connect subscribes the handler to the AppDomain's AssemblyResolve
 * event and Disconnect removes it, with a static flag so repeated calls neither double-subscribe
 * nor unsubscribe twice. The handler builds a registry key path from this assembly's major
 * version, reads the folder from it, and uses a culture subfolder for satellite resource
 * assemblies that are not en-US. Any failure gives null, so the runtime carries on with its usual
 * load failure.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

public class AssemblyResolver
{
    private static bool _hasInitialized;

    /// <summary>
    /// Major version as text, worked out on first read and cached for later calls.
    /// </summary>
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
        // Returning null tells the runtime this handler cannot supply the assembly.
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        // Exceptions from parsing the name, reading the registry or loading the file are all
        // swallowed, so the method returns null.
        try
        {
            var requestedAssemblyName = new AssemblyName(args.Name);
            var key =
                Registry.LocalMachine.OpenSubKey($@"Software\Mirilix Software\{AssemblyLoadYear}\Revu");

            if (key != null)
            {
                // A value that is not a string makes this cast throw, which the catch turns into a
                // null result.
                var bbpath = (string)key.GetValue("RevuLauncherFolder");
                key.Close();

                if (!string.IsNullOrWhiteSpace(bbpath))
                {
                    // For example, Foo.resources with culture de-DE resolves to
                    // folder\de-DE\Foo.resources.dll, while en-US resources load from the folder
                    // itself.
                    if (requestedAssemblyName.Name.Contains(".resources") && !requestedAssemblyName.CultureName.StartsWith("en-US"))
                    {
                        bbpath = Path.Combine(bbpath, requestedAssemblyName.CultureName);
                    }

                    var result = Path.Combine(bbpath, requestedAssemblyName.Name + ".dll");
                    if (File.Exists(result))
                    {
                        // LoadFile loads from this exact path and does no probing.
                        return Assembly.LoadFile(result);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return null;
    }
}
