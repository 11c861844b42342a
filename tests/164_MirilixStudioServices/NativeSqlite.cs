using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Mirilix.Tests.StudioServices
{
    /// <summary>
    /// The test host runs shadow copies of the assemblies, away from the libe_sqlite3.so that the build puts beside them
    /// (a program run from its folder finds it there). Loading it once from the real output folder lets sqlite-net's
    /// later DllImport("e_sqlite3") find it by its soname.
    /// </summary>
    internal static class NativeSqlite
    {
        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        private static bool loaded;

        public static void Preload()
        {
            if (loaded || Environment.OSVersion.Platform != PlatformID.Unix) return;
            string dir = Path.GetDirectoryName(new Uri(typeof(NativeSqlite).Assembly.CodeBase).LocalPath);
            string lib = Path.Combine(dir, "libe_sqlite3.so");
            if (File.Exists(lib)) dlopen(lib, 2 | 0x100); // RTLD_NOW | RTLD_GLOBAL
            loaded = true;
        }
    }
}
