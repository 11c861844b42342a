/*
 * Declares interface contracts for working with the Windows registry through replaceable wrappers.
 * Apart from Initialize and RegistryKeyInstance, IBBRegistryKey has the same members as the
 * framework RegistryKey. The differences are that keys, handles and security objects are passed as
 * IBBRegistryKey, ISafeRegistryHandle and IBBRegistrySecurity, and that FromHandle, OpenBaseKey
 * and OpenRemoteBaseKey are instance members rather than static ones. IBBRegistrySecurity only
 * exposes a framework RegistrySecurity instance.
 */
using System;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace Mirilix.Brewery
{
  public interface IBBRegistryKey : IDisposable
  {
    ISafeRegistryHandle Handle {get;}
    String Name {get;}
    RegistryKey RegistryKeyInstance {get;}
    Int32 SubKeyCount {get;}
    Int32 ValueCount {get;}
    RegistryView View {get;}

    /// <summary>
    /// Initialize is the only member that takes a framework RegistryKey, and RegistryKeyInstance is
    /// the only one that returns one; every other member that produces a key returns
    /// IBBRegistryKey, so callers can stay on the interface.
    /// </summary>
    void Initialize( RegistryKey registryKey );

    void Close();
    IBBRegistryKey CreateSubKey( String subkey );
    IBBRegistryKey CreateSubKey( String subkey, RegistryKeyPermissionCheck permissionCheck );
    IBBRegistryKey CreateSubKey( String subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions options );
    IBBRegistryKey CreateSubKey( String subkey, RegistryKeyPermissionCheck permissionCheck, IBBRegistrySecurity registrySecurity );
    IBBRegistryKey CreateSubKey( String subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions registryOptions, IBBRegistrySecurity registrySecurity );
    void DeleteSubKey( String subkey );
    void DeleteSubKey( String subkey, Boolean throwOnMissingSubKey );
    void DeleteSubKeyTree( String subkey );
    void DeleteSubKeyTree( String subkey, Boolean throwOnMissingSubKey );
    void DeleteValue( String name );
    void DeleteValue( String name, Boolean throwOnMissingValue );
    void Flush();
    /// <summary>
    /// FromHandle, OpenBaseKey and OpenRemoteBaseKey are instance members here, so they can only be
    /// called on an existing IBBRegistryKey object, unlike the static framework versions.
    /// </summary>
    IBBRegistryKey FromHandle( ISafeRegistryHandle handle );
    IBBRegistryKey FromHandle( ISafeRegistryHandle handle, RegistryView view );
    IBBRegistrySecurity GetAccessControl();
    IBBRegistrySecurity GetAccessControl( AccessControlSections includeSections );
    String[] GetSubKeyNames();
    Object GetValue( String name );
    Object GetValue( String name, Object defaultValue );
    Object GetValue( String name, Object defaultValue, RegistryValueOptions options );
    RegistryValueKind GetValueKind( String name );
    String[] GetValueNames();
    IBBRegistryKey OpenBaseKey( RegistryHive hKey, RegistryView view );
    IBBRegistryKey OpenRemoteBaseKey( RegistryHive hKey, String machineName );
    IBBRegistryKey OpenRemoteBaseKey( RegistryHive hKey, String machineName, RegistryView view );
    IBBRegistryKey OpenSubKey( String name );
    IBBRegistryKey OpenSubKey( String name, RegistryKeyPermissionCheck permissionCheck );
    IBBRegistryKey OpenSubKey( String name, Boolean writable );
    IBBRegistryKey OpenSubKey( String name, RegistryKeyPermissionCheck permissionCheck, RegistryRights rights );
    void SetAccessControl( IBBRegistrySecurity registrySecurity );
    void SetValue( String name, Object value );
    void SetValue( String name, Object value, RegistryValueKind valueKind );
  }

  public interface IBBRegistrySecurity
  {
    System.Security.AccessControl.RegistrySecurity RegistrySecurityInstance {get;}
  }
}
