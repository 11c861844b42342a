/*
 * Exposes the machine's predefined registry hives as IBBRegistryKey wrappers and forwards
 * whole-path value reads and writes to the static Microsoft.Win32.Registry class. The class keeps
 * no state of its own. Each hive getter reads the matching static Registry field and wraps it in a
 * new BBRegistryKey on every access, so two reads of the same property give two distinct wrappers
 * over one underlying key.
 */
using Microsoft.Win32;

namespace Mirilix.Brewery;

/// <summary>
/// Provide an OS independents wrapper to various predefined registry keys.
/// </summary>
public class BBRegistry : IBBRegistry
{
    ///<inheritdoc/>
    public IBBRegistryKey? ClassesRoot
    {
        get
        {
            RegistryKey? key = Registry.ClassesRoot;
            // A null hive yields null rather than a wrapper around null, so callers must
            // null-check the result.
            return key == null ? null : new BBRegistryKey(key);
        }
    }

    ///<inheritdoc/>
    public IBBRegistryKey? CurrentConfig
    {
        get
        {
            RegistryKey? key = Registry.CurrentConfig;
            return key == null ? null : new BBRegistryKey(key);
        }
    }

    ///<inheritdoc/>
    public IBBRegistryKey? CurrentUser
    {
        get
        {
            RegistryKey? key = Registry.CurrentUser;
            return key == null ? null : new BBRegistryKey(key);
        }
    }

    ///<inheritdoc/>
    public IBBRegistryKey? LocalMachine
    {
        get
        {
            RegistryKey? key = Registry.LocalMachine;
            return key == null ? null : new BBRegistryKey(key);
        }
    }

    ///<inheritdoc/>
    public IBBRegistryKey? PerformanceData
    {
        get
        {
            RegistryKey? key = Registry.PerformanceData;
            return key == null ? null : new BBRegistryKey(key);
        }
    }

    ///<inheritdoc/>
    public IBBRegistryKey? Users
    {
        get
        {
            RegistryKey? key = Registry.Users;
            return key == null ? null : new BBRegistryKey(key);
        }
    }

    ///<inheritdoc/>
    public object? GetValue(string keyName, string? valueName, object? defaultValue)
    {
        // keyName must be a full path that begins with a hive name, for example
        // "HKEY_CURRENT_USER\\Software". Registry.GetValue returns null when the key itself does
        // not exist, and returns defaultValue when the key exists but the named value does not.
        return Registry.GetValue(keyName, valueName, defaultValue);
    }

    ///<inheritdoc/>
    public void SetValue(string keyName, string? valueName, object value)
    {
        // Registry.SetValue creates the key named by keyName if it is missing. It infers the value
        // kind from the runtime type of value.
        Registry.SetValue(keyName, valueName, value);
    }

    ///<inheritdoc/>
    public void SetValue(string keyName, string? valueName, object value, RegistryValueKind valueKind)
    {
        // Unlike the overload above, this one stores value with the caller-chosen kind instead of
        // inferring it from the .NET type.
        Registry.SetValue(keyName, valueName, value, valueKind);
    }
}
