/*
 * Puts registry access behind an interface: the six root hives as IBBRegistryKey objects, plus
 * getting a named value under a key path with a default and setting one, with or without an
 * explicit RegistryValueKind.
 */
using Microsoft.Win32;

namespace SelviDex
{
    public interface IBBRegistry
    {
        IBBRegistryKey ClassesRoot { get; }
        IBBRegistryKey CurrentConfig { get; }
        IBBRegistryKey CurrentUser { get; }
        IBBRegistryKey LocalMachine { get; }
        IBBRegistryKey PerformanceData { get; }
        IBBRegistryKey Users { get; }

        object GetValue(string keyName, string valueName, object defaultValue);
        void SetValue(string keyName, string valueName, object value);
        void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind);
    }
}
