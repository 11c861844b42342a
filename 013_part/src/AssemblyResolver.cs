/*
 * Hooks the app domain's AssemblyResolve event so that assemblies the runtime cannot find are
 * loaded from an install folder read from a registry value under HKLM. The registry key path
 * includes the executing assembly's major version, which is computed once and cached. Connect must
 * run before the loads that would fail, and a static flag keeps Connect and Disconnect from adding
 * or removing the handler twice.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

using System.Reflection;



public class AssemblyResolver
{
    private static bool _hasInitialized = false;
    private static String _assemblyLoadYear = null;


    public static void Connect()
    {

        if (_hasInitialized == false)
        {
            // get the assemblies if they are requested
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = true;
        }
    }


    public static void Disconnect()
    {
        if (_hasInitialized == true)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = false;
        }
    }


    public static String AssemblyLoadYear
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


    static private Assembly CurrentDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
    {
        if ((args == null) || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        // Any exception (bad name, registry access, load failure) is swallowed, so resolution
        // falls through to null and the runtime reports its usual failure.
        try
        {
            // E.g. "Foo.resources, Culture=de-DE" yields Name "Foo.resources" and CultureName
            // "de-DE".
            AssemblyName name = new AssemblyName(args.Name);
            
            RegistryKey userKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\" +
                                                                   "Revu");
            
            if (userKey != null)
            {
                string installDir = (string) userKey.GetValue("RevuLauncherFolder");
                userKey.Close();
                
                if (!string.IsNullOrWhiteSpace(installDir))
                {
                    //If Revu is localized and the resource DLL we're looking for is not English
                    if (name.Name.Contains(".resources") && !name.CultureName.StartsWith("en-US"))
                    {
                        // The de-DE example looks in installDir\de-DE.
                        installDir = Path.Combine(installDir, name.CultureName);
                    }

                    // Only the simple name is used, so any version of the file is accepted.
                    string location = Path.Combine(installDir, name.Name + ".dll");
                    if (File.Exists(location))
                    {
                        return Assembly.LoadFile(location);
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
