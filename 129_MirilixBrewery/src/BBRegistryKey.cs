/*
 * Wraps one Microsoft.Win32.RegistryKey and forwards each member to it. Returned RegistryKey,
 * RegistrySecurity and SafeRegistryHandle objects are converted into BBRegistryKey,
 * BBRegistrySecurity and SafeRegistryHandleWrap. IBBRegistrySecurity and ISafeRegistryHandle
 * arguments are unwrapped back to their inner instances before the call. The key is stored only
 * through Initialize, and every instance member reads it via RegistryKeyInstance. FromHandle,
 * OpenBaseKey and OpenRemoteBaseKey call static RegistryKey methods and never touch the stored
 * key.
 */
using System;
using Microsoft.Win32;

namespace Mirilix.Brewery;

/// <summary>
/// A Mirilix Wrapper class for the Microsoft Win32 Registry and RegistryKey classes.
/// </summary>
public class BBRegistryKey : IBBRegistryKey, IDisposable
{
    /// <summary>
    /// Assigned only by Initialize; every forwarding member dereferences it without a null check.
    /// </summary>
    private RegistryKey _registryKeyInstance;

    ///<inheritdoc/>
    public void Dispose()
    {
        // Disposes the wrapped key itself, so any other code still holding that RegistryKey sees
        // it closed too.
        RegistryKeyInstance.Dispose();
    }

    ///<inheritdoc/>
    public BBRegistryKey(RegistryKey registryKey)
    {
        // Goes through Initialize so that construction and later re-initialisation share one
        // assignment path.
        Initialize(registryKey);
    }

    ///<inheritdoc/>
    public void Initialize(RegistryKey registryKey)
    {
        // Replaces the stored key without disposing the previous one, so the caller keeps
        // responsibility for the old key.
        _registryKeyInstance = registryKey;
    }

    /// <summary>
    /// Gets the internally stored RegistryKey instance. Used by BBRegsitry methods.
    /// </summary>
    public RegistryKey RegistryKeyInstance
    { get { return _registryKeyInstance; } }

    ///<inheritdoc/>
    public ISafeRegistryHandle Handle
    {
        // Builds a new SafeRegistryHandleWrap on every read. Disposing that wrapper disposes the
        // key's underlying handle.
        get { return new SafeRegistryHandleWrap(RegistryKeyInstance.Handle); }
    }

    ///<inheritdoc/>
    public string Name
    {
        get { return RegistryKeyInstance.Name; }
    }

    ///<inheritdoc/>
    public int SubKeyCount
    {
        get { return RegistryKeyInstance.SubKeyCount; }
    }

    ///<inheritdoc/>
    public int ValueCount
    {
        get { return RegistryKeyInstance.ValueCount; }
    }

    ///<inheritdoc/>
    public RegistryView View
    {
        get { return RegistryKeyInstance.View; }
    }

    ///<inheritdoc/>
    public void Close()
    {
        RegistryKeyInstance.Close();
    }

    ///<inheritdoc/>
    public IBBRegistryKey CreateSubKey(string subkey)
    {
        RegistryKey? createSubKey = RegistryKeyInstance.CreateSubKey(subkey);
        // RegistryKey.CreateSubKey opens the subkey if it already exists and returns null if the
        // operation fails. That null is passed on unchanged.
        return createSubKey == null ? null : new BBRegistryKey(createSubKey);
    }

    ///<inheritdoc/>
    public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck)
    {
        RegistryKey? createSubKey = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck);
        return createSubKey == null ? null : new BBRegistryKey(createSubKey);
    }

    ///<inheritdoc/>
    public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions options)
    {
        RegistryKey? createSubKey = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck, options);
        return createSubKey == null ? null : new BBRegistryKey(createSubKey);
    }

    ///<inheritdoc/>
    public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, IBBRegistrySecurity registrySecurity)
    {
        // The security wrapper is unwrapped before the call, so a null registrySecurity throws
        // before the registry is touched.
        RegistryKey? createSubKey = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck, registrySecurity.RegistrySecurityInstance);
        return createSubKey == null ? null : new BBRegistryKey(createSubKey);
    }

    ///<inheritdoc/>
    public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions registryOptions, IBBRegistrySecurity registrySecurity)
    {
        RegistryKey? createSubKey = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck, registryOptions, registrySecurity.RegistrySecurityInstance);
        return createSubKey == null ? null : new BBRegistryKey(createSubKey);
    }

    ///<inheritdoc/>
    public void DeleteSubKey(string subkey)
    {
        // DeleteSubKey fails when the subkey still has child subkeys; DeleteSubKeyTree is the
        // recursive alternative.
        RegistryKeyInstance.DeleteSubKey(subkey);
    }

    ///<inheritdoc/>
    public void DeleteSubKey(string subkey, bool throwOnMissingSubKey)
    {
        // Passing false makes a missing subkey a silent no-op instead of an exception.
        RegistryKeyInstance.DeleteSubKey(subkey, throwOnMissingSubKey);
    }

    ///<inheritdoc/>
    public void DeleteSubKeyTree(string subkey)
    {
        // Removes the subkey together with all of its descendants and values.
        RegistryKeyInstance.DeleteSubKeyTree(subkey);
    }

    ///<inheritdoc/>
    public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey)
    {
        RegistryKeyInstance.DeleteSubKeyTree(subkey, throwOnMissingSubKey);
    }

    ///<inheritdoc/>
    public void DeleteValue(string name)
    {
        RegistryKeyInstance.DeleteValue(name);
    }

    ///<inheritdoc/>
    public void DeleteValue(string name, bool throwOnMissingValue)
    {
        // As with DeleteSubKey, false suppresses the exception for a missing value.
        RegistryKeyInstance.DeleteValue(name, throwOnMissingValue);
    }

    ///<inheritdoc/>
    public void Flush()
    {
        RegistryKeyInstance.Flush();
    }

    ///<inheritdoc/>
    public IBBRegistryKey? FromHandle(ISafeRegistryHandle handle)
    {
        // A static call: the result depends only on the supplied handle, not on this wrapper's
        // key.
        RegistryKey? fromHandle = RegistryKey.FromHandle(handle.SafeRegistryHandleInstance);
        return fromHandle == null ? null : new BBRegistryKey(fromHandle);
    }

    ///<inheritdoc/>
    public IBBRegistryKey? FromHandle(ISafeRegistryHandle handle, RegistryView view)
    {
        RegistryKey? fromHandle = RegistryKey.FromHandle(handle.SafeRegistryHandleInstance, view);
        return fromHandle == null ? null : new BBRegistryKey(fromHandle);
    }

    ///<inheritdoc/>
    public IBBRegistrySecurity? GetAccessControl()
    {
        // Wraps the returned ACL so callers work through IBBRegistrySecurity rather than the
        // platform type.
        System.Security.AccessControl.RegistrySecurity? accessControl = RegistryKeyInstance.GetAccessControl();
        return accessControl == null ? null : new BBRegistrySecurity(accessControl);
    }

    ///<inheritdoc/>
    public IBBRegistrySecurity? GetAccessControl(System.Security.AccessControl.AccessControlSections includeSections)
    {
        System.Security.AccessControl.RegistrySecurity? accessControl = RegistryKeyInstance.GetAccessControl(includeSections);
        return accessControl == null ? null : new BBRegistrySecurity(accessControl);
    }

    ///<inheritdoc/>
    public string[] GetSubKeyNames()
    {
        return RegistryKeyInstance.GetSubKeyNames();
    }

    ///<inheritdoc/>
    public object? GetValue(string name)
    {
        // Returns null when the value is absent. The overload below returns defaultValue in that
        // case instead.
        return RegistryKeyInstance.GetValue(name);
    }

    ///<inheritdoc/>
    public object? GetValue(string name, object? defaultValue)
    {
        return RegistryKeyInstance.GetValue(name, defaultValue);
    }

    ///<inheritdoc/>
    public object? GetValue(string name, object? defaultValue, RegistryValueOptions options)
    {
        // Options such as RegistryValueOptions.DoNotExpandEnvironmentNames change how expandable
        // strings are returned.
        return RegistryKeyInstance.GetValue(name, defaultValue, options);
    }

    ///<inheritdoc/>
    public RegistryValueKind GetValueKind(string name)
    {
        return RegistryKeyInstance.GetValueKind(name);
    }

    ///<inheritdoc/>
    public string[] GetValueNames()
    {
        return RegistryKeyInstance.GetValueNames();
    }

    ///<inheritdoc/>
    public IBBRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view)
    {
        // Static and independent of this instance. For example,
        // OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64) gives the 64-bit view of
        // HKLM whichever key this wrapper holds.
        RegistryKey? key = RegistryKey.OpenBaseKey(hKey, view);
        return key == null ? null : new BBRegistryKey(key);
    }

    ///<inheritdoc/>
    public IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName)
    {
        // Opens the hive on the machine named by machineName over the remote registry rather than
        // the local one.
        RegistryKey? key = RegistryKey.OpenRemoteBaseKey(hKey, machineName);
        return key == null ? null : new BBRegistryKey(key);
    }

    ///<inheritdoc/>
    public IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName, RegistryView view)
    {
        RegistryKey? key = RegistryKey.OpenRemoteBaseKey(hKey, machineName, view);
        return key == null ? null : new BBRegistryKey(key);
    }

    ///<inheritdoc/>
    public IBBRegistryKey? OpenSubKey(string name)
    {
        // The subkey is opened read-only. The method returns null when the subkey does not exist.
        RegistryKey? key = RegistryKeyInstance.OpenSubKey(name);
        return key == null ? null : new BBRegistryKey(key);
    }

    ///<inheritdoc/>
    public IBBRegistryKey? OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck)
    {
        RegistryKey? key = RegistryKeyInstance.OpenSubKey(name, permissionCheck);
        return key == null ? null : new BBRegistryKey(key);
    }

    ///<inheritdoc/>
    public IBBRegistryKey? OpenSubKey(string name, bool writable)
    {
        // With writable true, the returned wrapper can set and delete values under the subkey.
        RegistryKey? key = RegistryKeyInstance.OpenSubKey(name, writable);
        return key == null ? null : new BBRegistryKey(key);
    }

    ///<inheritdoc/>
    public IBBRegistryKey? OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck, System.Security.AccessControl.RegistryRights rights)
    {
        RegistryKey? key = RegistryKeyInstance.OpenSubKey(name, permissionCheck, rights);
        return key == null ? null : new BBRegistryKey(key);
    }

    ///<inheritdoc/>
    public void SetAccessControl(IBBRegistrySecurity registrySecurity)
    {
        // Unwraps the security wrapper and applies its ACL to the stored key.
        RegistryKeyInstance.SetAccessControl(registrySecurity.RegistrySecurityInstance);
    }

    ///<inheritdoc/>
    public void SetValue(string name, object value)
    {
        // The value kind is inferred from the runtime type, for example an int is stored as DWord
        // and a string as String.
        RegistryKeyInstance.SetValue(name, value);
    }

    ///<inheritdoc/>
    public void SetValue(string name, object value, RegistryValueKind valueKind)
    {
        // Stores value with the kind the caller gives rather than inferring it.
        RegistryKeyInstance.SetValue(name, value, valueKind);
    }
}
