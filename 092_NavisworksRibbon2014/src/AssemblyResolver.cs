using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

/// <summary>
/// This class provides the functionality for resolving custom DLL's after being
/// called from the Navisworks executable. This allows us to combine the Ribbon
/// Implementation .dll with the commands .dll, allowing us to deploy both with
/// a single file, while still being able to have two separate .dll's
/// </summary>
public class AssemblyResolver
{
    /// <summary>
    /// Set by Connect and cleared by Disconnect, so the handler is attached at most once however
    /// many CommandHandler instances call Connect.
    /// </summary>
    static bool _hasInitialized;
    /// <summary>
    /// Cached on first read of AssemblyLoadYear; the major version cannot change while the process
    /// runs.
    /// </summary>
    static string _assemblyLoadYear;

    /// <summary>
    /// connects an event handler for managing assembly resolution
    /// </summary>
    public static void Connect()
    {
        //we only want to connect the handler one time
        //otherwise, we may get into a loop of handling the event
        //gets connected twice and disconnected once.
        if (!_hasInitialized)
        {
            // This only runs for names the default probing could not find, which is how the
            // implementation library outside the plugin folder gets loaded.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = true;
        }
    }

    /// <summary>
    /// disconnects the event handler used for managing assembly resolution
    /// </summary>
    public static void Disconnect()
    {
        // disconnect the handler if it has been connected
        if (_hasInitialized)
        {
            // Removal works with a new delegate because delegates to the same static method
            // compare equal.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            _hasInitialized = false;
        }
    }

    /// <summary>
    /// Gets the assembly load year; this is required to create the registry path that is used to resolve assemblies
    /// </summary>
    /// <value>
    /// The assembly load year.
    /// </value>
    public static string AssemblyLoadYear
    {
        // The value is the major version of this assembly, so each build looks under the registry
        // subkey numbered to match it.
        get
        {
            //if we don't have the details yet, load them up
            if (_assemblyLoadYear == null)
            {
                _assemblyLoadYear = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
            }
            // return the year
            return _assemblyLoadYear;
        }
    }

    /// <summary>
    /// handles the actual assembly resolution
    /// </summary>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // Returning null tells the runtime this handler cannot supply the assembly, and it moves
        // on or fails the load.
        if (args == null || String.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        // Any failure, such as a malformed name, denied registry access or a bad image, returns
        // null rather than throwing out of the resolve event.
        try
        {
            //NOTE: the name of the assembly we're trying to resolve looks like
            // "Mirilix.NavisworksRibbonImpl, version 14.1.0.930, culture=neutral, publickeytoken=43d534d86ee0c51e

            //parse out the name of the assembly and the culture name
            AssemblyName assemblyName = new AssemblyName(args.Name);

            //get the path to where they keys are build from the year
            RegistryKey localKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + AssemblyLoadYear + "\\Revu", false);

            // Check to see if the registry key is present
            if (localKey != null)
            {
                //null out the path for now
                String loadPoint = null;

                // Get the path information from the key
                //NOTE: this was modified for Revu 12.6 and is now set to the launcher directory
                loadPoint = (String)localKey.GetValue("RevuLauncherFolder");
                // Close the key
                localKey.Close();

                //check to see if the returned object was a string.
                //this is to protect against the object being NULL. This check
                //also makes sure we don't throw exceptions below if we happen to
                //get back an object that is not a string
                //also, make sure it's not a blank string
                if (!String.IsNullOrWhiteSpace(loadPoint))
                {
                    //Check to see if we're loading a Resource File; we'll
                    //need to change the path here for multi-lingual
                    //resources
                    if (assemblyName.Name.Contains(".resources") && !assemblyName.CultureName.StartsWith("en-US"))
                    {
                        // Satellite resource assemblies for cultures other than en-US live in a
                        // subfolder named after the culture, for example a "de-DE" folder for
                        // German.
                        loadPoint = Path.Combine(loadPoint, assemblyName.CultureName);
                    }

                    //after getting the path, combine it with the file name
                    string AssemblyPath = Path.Combine(loadPoint, assemblyName.Name + ".dll");

                    //if the combined path is a real file, then load it
                    if (File.Exists(AssemblyPath))
                    {
                        // finally, here's the magic; load the assembly by giving the constructor a path
                        return Assembly.LoadFile(AssemblyPath);
                    }
                }
            }
        }
        catch (Exception)
        {
            // empty to intentionally allow the return null to be hit
        }

        // if we couldn't find anything, return a NULL value
        return null;
    }
}
