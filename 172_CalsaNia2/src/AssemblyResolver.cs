using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

/// <summary>
/// Utility class to allow the add-in assembly to resolve dependencies outside of the add-in directory
/// 
/// USAGE:
/// In performance-critical scenarios, call Connect/Disconnect as needed.
/// In all other cases, simply call Connect once per process.
/// </summary>
public class AssemblyResolver
{
    #region Fields

    /// <summary>
    /// Guards against subscribing twice; not synchronized, so concurrent Connect/Disconnect calls
    /// can race on it.
    /// </summary>
    private static bool _hasInitialized;
    private static string _assemblyLoadYear;

    #endregion

    #region OpenMethods

    /// <summary>
    /// Connects the assembly resolver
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
    /// Disconnects the assembly resolver - only needed in performance-critical scenarios
    /// </summary>
    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            _hasInitialized = false;
        }
    }


    #endregion


    #region Properties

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

    #endregion

    #region Methods

    /// <summary>
    /// Attempt to resolve assemblies (like Office Interop) from the registry
    /// </summary>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        try
        {
            AssemblyName name = new AssemblyName(args.Name);

            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey($"Software\\Mirilix Software\\{AssemblyLoadYear}\\Revu");
            if (baseKey != null)
            {
                string filePath = (string)baseKey.GetValue("RevuLauncherFolder");
                // Closed before the file lookup so the key is released even when no file is found.
                baseKey.Close();

                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    // Satellite resource assemblies for cultures other than en-US live in a
                    // culture-named subfolder; en-US resources and ordinary libraries load from
                    // the launcher folder itself.
                    if (name.Name.Contains(".resources") && (!name.CultureName.StartsWith("en-US")))
                    {
                        filePath = Path.Combine(filePath, name.CultureName);
                    }

                    string dllPath = Path.Combine(filePath, name.Name + ".dll");
                    if (File.Exists(dllPath))
                    {
                        // LoadFile loads by exact path, bypassing probing, so the handler is not
                        // re-entered for this name.
                        return Assembly.LoadFile(dllPath);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        // Returning null, including after any swallowed exception, lets other handlers or the
        // default failure proceed.
        return null;
    }

    #endregion
}
