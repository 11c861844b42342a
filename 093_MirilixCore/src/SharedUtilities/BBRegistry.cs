namespace Mirilix.Core.SharedUtilities
{
    using Microsoft.Win32;
    using Mirilix.Core.Utilities;

    /// <summary>
    /// Base register class that wraps registry methods we need. 
    /// </summary>
    public class BBRegistry : Mirilix.Core.Utilities.IBBRegistry
    {
        /// <summary>
        /// DEPRECATED, BAD - BAD - BAD 
        /// This does not specify the registry type, thus it defaults to using 32 bit registry
        /// and on an x64 machine would result in bad values since the registry location is different
        /// </summary>
        /// <param name="keyName">The full registry path of the key.</param>
        /// <param name="valueName">The name of the value.</param>
        /// <param name="defaultValue">The value returned when the name does not exist.</param>
        /// <returns>The stored value, or defaultValue.</returns>
        public object GetValue(string keyName, string valueName, object defaultValue)
        {
            // Uses the default registry view, so a 32-bit process reads the 32-bit view of the
            // registry.
            return Registry.GetValue(keyName, valueName, defaultValue);
        }

        /// <summary>
        /// Always reads from the 64-bit registry view, whatever the process bitness is.
        /// </summary>
        public object GetValue64(BBRegistryHive hive, string subKeyName, string valueName, object defaultValue)
        {
            using (RegistryKey registryKey = RegistryKey.OpenBaseKey((RegistryHive) hive, RegistryView.Registry64))
            {
                // OpenSubKey returns null if the key is missing, so a read leaves no key behind.
                // The key is opened without write access.
                using (RegistryKey key = registryKey.OpenSubKey(subKeyName, false))
                {
                    return key == null ? defaultValue : key.GetValue(valueName, defaultValue);
                }
            }
        }

        public void SetValue(string keyName, string valueName, object value)
        {
            Registry.SetValue(keyName, valueName, value);
        }

        public void SetValue(string keyName, string valueName, object value, BBRegistryValueKind valueKind)
        {
            Registry.SetValue(keyName, valueName, value, (RegistryValueKind)valueKind);
        }

        /// <summary>
        /// Writes to the 64-bit view of the registry, creating the subkey if it is missing.
        /// </summary>
        public void SetValue64(BBRegistryHive hive, string subKeyName, string valueName, object value, BBRegistryValueKind valueKind)
        {
            using (RegistryKey registryKey = RegistryKey.OpenBaseKey((RegistryHive)hive, RegistryView.Registry64))
            {
                using(RegistryKey key = registryKey.CreateSubKey(subKeyName, true))
                {
                    key.SetValue(valueName, value, (RegistryValueKind)valueKind);
                }
            }
        }
    }
}
