/*
 * Declares the six predefined registry roots as IBBRegistryKey wrappers, plus GetValue and
 * SetValue that take a full key name, the same member set as the static framework Registry class.
 */
using System;
using Microsoft.Win32;

namespace Mirilix.Brewery
{
    public interface IBBRegistry
    {
        IBBRegistryKey ClassesRoot { get; }
        IBBRegistryKey CurrentConfig { get; }
        IBBRegistryKey CurrentUser { get; }
        IBBRegistryKey LocalMachine { get; }
        IBBRegistryKey PerformanceData { get; }
        IBBRegistryKey Users { get; }

        Object GetValue( String keyName, String valueName, Object defaultValue );
        void SetValue( String keyName, String valueName, Object value );
        void SetValue( String keyName, String valueName, Object value, RegistryValueKind valueKind );
    }
}
