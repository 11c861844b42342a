using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

/// <summary>
/// Resolves assemblies that the runtime cannot find by looking in the Revu folder named in the
/// registry. All state is static, so there is one hook per AppDomain.
/// </summary>
public class AssemblyResolver
{
    #region Fields

    /// <summary>
    /// Guards Connect and Disconnect so the handler is never added twice and is only removed when
    /// it was added.
    /// </summary>
    private static bool _hasInitialized = false;

    private static string _assemblyLoadYear;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Subscribe to AssemblyResolve event.
    /// </summary>
    public static void Connect()
    {
        if (!_hasInitialized)
        {
            // add event handler which handles loading local Mirilix assemblies
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            _hasInitialized = true;
        }
    }

    /// <summary>
    /// Unsubscribe from AssemblyResolve event.
    /// </summary>
    public static void Disconnect()
    {
        if (_hasInitialized)
        {
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            _hasInitialized = false;
        }
    }

    /// <summary>
    /// Assembly resolve event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">A <see cref="ResolveEventArgs"/> that contains the event data.</param>
    /// <returns>
    /// The assembly that resolves the type, assembly, or resource;
    /// or a null reference if the assembly cannot be resolved.
    /// </returns>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // The runtime may ask with an empty name; returning null lets other resolvers try.
        if (args == null || string.IsNullOrEmpty(args.Name))
        {
            return null;
        }

        try
        {
            // Parses the display name, for example "Foo.resources, Culture=de-DE", into its simple
            // name and culture.
            AssemblyName name = new AssemblyName(args.Name);

            // the Revu installation folder is stored in the registry
            using (RegistryKey revuKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + AssemblyLoadYear + @"\Revu"))
            {
                if (revuKey != null)
                {
                    // Cast to string. A value of another registry type throws, which the catch
                    // below turns into "not resolved".
                    string revuFolder = (string)revuKey.GetValue("RevuLauncherFolder");

                    revuKey.Close();

                    if (!string.IsNullOrWhiteSpace(revuFolder))
                    {
                        // if the resource is not US English, look for it in the culture info folder
                        if (name.Name.Contains(".resources") && !name.CultureName.StartsWith("en-US"))
                        {
                            revuFolder = Path.Combine(revuFolder, name.CultureName);
                        }

                        string assemblyFile = Path.Combine(revuFolder, name.Name + ".dll");

                        if (File.Exists(assemblyFile))
                        {
                            // LoadFile loads from this exact path and does not probe. The file's
                            // own dependencies come back through this handler.
                            return Assembly.LoadFile(assemblyFile);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // unable to resolve assembly dependency
        }

        // Null means unresolved, so the normal load failure follows.
        return null;
    }

    #endregion Methods

    #region Properties

    /// <summary>
    /// Major version of this add-in assembly, cached on first use. It picks the registry subkey, so
    /// the assembly version must match the Revu version key.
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

    #endregion Properties
}
