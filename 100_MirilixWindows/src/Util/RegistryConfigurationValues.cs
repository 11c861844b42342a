using System;
using Microsoft.Win32;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Util
{
    /// <summary>
    /// Local configuration values kept as string values of the program's key (Software\Mirilix Software\year\Revu)
    /// under the registry root it is given.
    /// </summary>
    public class RegistryConfigurationValues : IConfigurationValuesProvider
    {
        private readonly RegistryKey _root;
        private readonly string _keyPath;

        public RegistryConfigurationValues(RegistryKey pRoot)
        {
            _root = pRoot ?? throw new ArgumentNullException(nameof(pRoot));
            _keyPath = StringConstants.REG_KEY_BB_CURRENT + @"\Revu";
        }

        public bool TryGet(string key, out string value)
        {
            value = null;
            using (RegistryKey lKey = _root.OpenSubKey(_keyPath, false))
            {
                value = lKey?.GetValue(key) as string;
            }
            return value != null;
        }

        public void Set(string key, string value)
        {
            using (RegistryKey lKey = _root.CreateSubKey(_keyPath))
            {
                if (value == null)
                {
                    lKey.DeleteValue(key, false);
                }
                else
                {
                    lKey.SetValue(key, value, RegistryValueKind.String);
                }
            }
        }
    }
}
