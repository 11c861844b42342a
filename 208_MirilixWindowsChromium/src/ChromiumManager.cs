using System;
using System.IO;
using System.Reflection;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Web;
using DradeZa;

namespace Mirilix.Windows.Chromium
{
    /// <summary>
    /// Provides access to the Chromium engine that DiamondPC relies on
    /// </summary>
    public static class ChromiumManager
    {
        private const string _assemblyPrefix = "CefSharp";

        /// <summary>
        /// Instance of Chromium created and used by Diamond PC
        /// </summary>
        public static IBrowserFactory Instance => _mock ?? _instance.Value;

        /// <summary>
        /// Attaches the assembly resolver to CefSharp to avoid loading all the libraries contained in Diamond PC
        /// </summary>
        public static void AttachAssemblyResolver ()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        // The dll has to be loaded here because Mirilix.Windows is single-file assembly, which can't load the native libraries for CefSharp that CefSharp.dll relies on.
        private static Assembly CurrentDomain_AssemblyResolve (object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith(_assemblyPrefix))
            {
                string assemblyName = args.Name.Split(new[] { ',' }, 2)[0] + ".dll";
                string assemblyPath = Path.Combine(CreatePath(), assemblyName);
                if (!File.Exists(assemblyPath))
                {
                    return null;
                }
                return Assembly.LoadFile(assemblyPath);
            }

            return null;
        }

        // Interacts with static dependency in CodeEx to instantiate Chromium engine.  Should only be called once.
        private static IBrowserFactory CreateBrowserFactory ()
        {
            return new ChromiumBrowserFactory(CreatePath(), UtilitiesFactory.Worker.LogFolder, CreateSettings());
        }

        // Finds the correct locations of the Chromium engine
        internal static string CreatePath ()
        {
            string assemblyLocation = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string bitContext = Environment.Is64BitProcess ? "x64" : "x86";
            return Path.Combine(assemblyLocation, bitContext);
        }

        private static BrowserFactorySettings CreateSettings ()
        {
            APreferences prefs = APreferences.Keg;
            return new BrowserFactorySettings(prefs.WebUseGpu, prefs.WebEnableGpuOptimizations, prefs.WebEnableNativeGpuMemoryBuffers);
        }

        private static readonly Lazy<IBrowserFactory> _instance = new Lazy<IBrowserFactory>(CreateBrowserFactory);

        // Should only be used for unit tests where we mock the chromium factory instance
        private static IBrowserFactory _mock = null;
    }
}
