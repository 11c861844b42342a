using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;


/// <summary>
/// Class containing the logic to manage the dlls used by the product
/// </summary>
public class AssemblyResolver
{
    /// <summary>
    /// Guards against subscribing the handler twice when several add-in instances call Connect.
    /// Otherwise the handler would run once per subscription on every failed load.
    /// </summary>
    private static bool _hasInitialized = false;
    private static string _assemblyLoadYear;

    /// <summary>
    /// Hooks up an event handler to allow for the proper loading of 3rd party libraries / DLLs.
    /// </summary>
    public static void Connect()
    {
        if (!_hasInitialized)
        {
            // Subscribed before any suite assembly is needed. The runtime raises AssemblyResolve
            // only after its own probing of the add-in folder fails.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = true;
        }
    }

    /// <summary>
    /// Drops the hook used to allow for the proper loading of 3rd party libraries / DLLs.
    /// </summary>
    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            // A new delegate to the same static method compares equal to the one added in Connect,
            // so this removes the original subscription.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = false;
        }
    }

    /// <summary>
    /// This centralized location allows for a cleaner method of updating the target Revu version when new cycles are released.
    /// </summary>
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

    /// <summary>
    /// Handler called when assembly is resolved. Allows for the proper loading of 3rd party libraries/DLLs.
    /// </summary>
    /// <param name="sender">Object that fires the event, oppt null</param>
    /// <param name="args">Arguments for the AssemblyResolve event</param>
    /// <returns>The resolved assembly, or null if it's not found.</returns>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {

        // Returning null tells the runtime this handler could not supply the assembly.
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }
        // Search order is the launcher folder first, then the install folder's "Pushbutton
        // PDF\Shared". The first existing file wins. Any exception, such as a malformed name or
        // denied registry access, falls through to return null.
        try
        {
            AssemblyName name = new AssemblyName(args.Name);

            // Step 1. Check the location of the Revu Launcher.
            RegistryKey theKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\Revu");
            if (theKey != null)
            {

                string revuExeFolder = (string)theKey.GetValue("RevuLauncherFolder");
                theKey.Close();

                if (!string.IsNullOrWhiteSpace(revuExeFolder))
                {
                    // Satellite resource assemblies for cultures other than en-US sit in a culture
                    // subfolder. "Foo.resources, Culture=de-DE" is looked for as
                    // <folder>\de-DE\Foo.resources.dll. For the invariant culture the name is
                    // empty, and Path.Combine leaves the folder unchanged.
                    if (name.Name.Contains(".resources") && !name.CultureName.StartsWith("en-US"))
                    {
                        //Satellite assembly
                        revuExeFolder = Path.Combine(revuExeFolder, name.CultureName);
                    }

                    // Only the simple name is used, so any version, culture or public key token in
                    // the request is ignored when choosing the file.
                    string dllFullPath = Path.Combine(revuExeFolder, name.Name + ".dll");
                    if (File.Exists(dllFullPath))
                    {
                        // LoadFile loads exactly this path and does not probe elsewhere.
                        Assembly assembly = Assembly.LoadFile(dllFullPath);
                        return assembly;
                    }
                }
            }

            // Step 2. Check the location of Revu (Normally same folder as Launcher).
            theKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear);
            if (theKey != null)
            {

                string revuFolder = (string)theKey.GetValue("InstallFolder");
                theKey.Close();

                if (!string.IsNullOrWhiteSpace(revuFolder))
                {
                    string dllFullPath = Path.Combine(revuFolder, "Pushbutton PDF", "Shared", name.Name + ".dll");
                    if (File.Exists(dllFullPath))
                    {
                        Assembly assembly = Assembly.LoadFile(dllFullPath);
                        return assembly;
                    }
                }
            }

        }
        catch (Exception)
        {
            //This is not fatal, the next assembly resolver will be called in this case.
        }

        // at this point we failed to resolve it ourselves, the "Next" handler in .NET
        // will attempt to restore as a last resort
        return null;
    }

}
