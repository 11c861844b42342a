using Microsoft.Win32;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Utility class implementing IBBRegistry to wrap the a subset of Method of the Registry class from Microsoft.Win32
    /// </summary>
    public class BBRegistry : IBBRegistry
    {

        /// <summary>
        /// To retrieve the value associated with the specified name.
        /// </summary>
        /// <param name="keyName"> The full registry path to the value name.</param>
        /// <param name="valueName"> The name of the Name/Value pair.</param>
        /// <param name="defaultValue">The value to return if subKeyName does not exist.</param>
        /// <returns> The value associated with valueName, or defaultValue if valueName is not found.</returns>
        /// <see cref="Microsoft.Win32.Registry.GetValue"/>
        public object GetValue(string keyName, string valueName, object defaultValue)
        {
            // Registry.GetValue returns null if the key does not exist and defaultValue only if
            // the value name is missing.
            return Registry.GetValue(keyName, valueName, defaultValue);
        }

        /// <summary>
        /// To retrieve the value associated with the specified name on a 64 bit based machine.
        /// </summary>
        /// <param name="hive"> A root registry node to work with. </param>
        /// <param name="subKeyName">  The full registry path to the subkey to open.</param>
        /// <param name="valueName"> The name of the Name/Value pair.</param>
        /// <param name="defaultValue">  The value to return if subKeyName does not exist.</param>
        /// <returns> The value associated with valueName, or defaultValue if subKeyName is not found.</returns>
        /// <see cref="Microsoft.Win32.RegistryKey.GetValue(string, object)"/>
        /// <remarks> Use <see cref="Microsoft.Win32.RegistryKey.GetValue(string, object)"/> if dependant on target registry hive.
        /// <see cref="Microsoft.Win32.RegistryKey.OpenSubKey(string, bool)"/> returns null if the keyName parameter is null or <c>String.Empty</c>,
        /// or if the key does not exist.</remarks>
        public object GetValue64(BBRegistryHive hive, string subKeyName, string valueName, object defaultValue)
        {
            // Registry64 reads the 64-bit view even from a 32-bit process, avoiding WOW64
            // redirection.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey((RegistryHive)hive, RegistryView.Registry64))
            {
                // OpenSubKey returns null if the key is absent, so a read adds no key.
                using (RegistryKey subKey = baseKey.OpenSubKey(subKeyName,false))
                {
                    return subKey == null ? defaultValue : subKey.GetValue(valueName, defaultValue);
                }
            }
        }
        
        /// <summary>
        /// To set a name/value pair within the Registry, using the specified registry view.
        /// </summary>
        /// <param name="keyName">The full registry path to the value name.</param>
        /// <param name="valueName">The name of the Name/Value pair.</param>
        /// <param name="value">The value to store.</param>
        /// <see cref="Microsoft.Win32.Registry.SetValue(string, string, object)"/>
        public void SetValue(string keyName, string valueName, object value)
        {
            Registry.SetValue(keyName, valueName, value);
        }

        /// <summary>
        /// To store to registry name/value pair within the specified registry view.
        /// </summary>
        /// <param name="keyName">  The full registry path to the value name</param>
        /// <param name="valueName">The name of the Name/Value pair.</param>
        /// <param name="value">The value to store.</param>
        /// <param name="valueKind">The registry data type to use when storing the data.</param>
        /// <see cref="Microsoft.Win32.Registry.SetValue(string, string, object, RegistryValueKind)"/>
        public void SetValue(string keyName, string valueName, object value, BBRegistryValueKind valueKind)
        {
            // The cast relies on BBRegistryValueKind having the same numeric values as
            // RegistryValueKind.
            Registry.SetValue(keyName, valueName, value, (RegistryValueKind)valueKind);
        }

        /// <summary>
        /// To set a value in a named subkey with a predefined root space on a 64 bit based machine.
        /// </summary>
        /// <param name="hive">The root registry node to work with.</param>
        /// <param name="subKeyName"> Full path to the subkey to open, Softerware/Mirilix/Revu/10.... </param>
        /// <param name="valueName">The name of the Name/Value pair.</param>
        /// <param name="value">The value to store.</param>
        /// <param name="valueKind">The registry data type to use when storing the data.</param>
        /// <see cref="Microsoft.Win32.RegistryKey.SetValue(string, object, RegistryValueKind)"/>
        /// <remarks>Use <see cref="Microsoft.Win32.RegistryKey.CreateSubKey(string)"/> or<see cref="Microsoft.Win32.RegistryKey.OpenSubKey(string, bool)"/>
        /// if dependant on chosen/target registry hive.</remarks>
        public void SetValue64(BBRegistryHive hive, string subKeyName, string valueName, object value, BBRegistryValueKind valueKind)
        {
            // The cast relies on BBRegistryHive matching RegistryHive values.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey((RegistryHive)hive, RegistryView.Registry64))
            {
                // Opened writable and created if missing, so the value is always stored under a
                // real key.
                using (RegistryKey subKey = baseKey.CreateSubKey(subKeyName,true))
                {
                    subKey.SetValue(valueName, value, (RegistryValueKind)valueKind);
                }
            }
        }

    }
}
