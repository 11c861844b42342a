/*
 * Returns the install folder recorded under a local-machine registry key, or an empty string when
 * the key is absent.
 */
using Microsoft.Win32;

namespace Mirilix.Utilities.Stapler
{
    public static class StaplerUtil
    {
        public static string GetStaplerPath()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software, Inc.\DradeZa\Applications\Studio");
            string path = string.Empty;
            if (key != null)
            {
                // A missing value yields null.
                path = (string)key.GetValue("InstallDir");
                key.Close();
            }
            return path;
        }
    }
}
