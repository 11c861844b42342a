using System;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace SelviDex
{
    //
    // Summary:
    //     Represents a key-level node in the Windows registry.
    public interface IBBRegistryKey : IDisposable
    {
        // Summary:
        //     Retrieves a handle for the specified registry key.
        //
        // Returns:
        //     A SafeRegistryHandle object that wraps the result of the native RegOpenKeyEx
        //     method. This handle is a senitive resource, and should be protected.
        ISafeRegistryHandle Handle { get; }
        //
        // Summary:
        //     Gets the name of the key.
        //
        // Returns:
        //     The absolute (qualified) name of the key.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        string Name { get; }
        //
        // Summary:
        //     Gets the registry key.
        //
        // Returns:
        //     The registry key.
        RegistryKey RegistryKeyInstance { get; }
        //
        // Summary:
        //     Retrieves the count of subkeys at the base key level.
        //
        // Returns:
        //     The number of subkeys in the base key.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have read access to the key.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        int SubKeyCount { get; }
        //
        // Summary:
        //     Retrieves a count of the name/value pairs contained in this key.
        //
        // Returns:
        //     A count of the distinct name/value pairs in the registry key.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.Security.SecurityException:
        //     The user does not have permission to access the specified key.
        int ValueCount { get; }

        //
        // Summary:
        //     Retrieves the view that was used in order to create the registry key.
        //
        // Returns:
        //     Retrieves the View parameter that was passed to Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive,Microsoft.Win32.RegistryView),
        //     Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive,System.String,Microsoft.Win32.RegistryView),
        //     or Microsoft.Win32.RegistryKey.FromHandle(Microsoft.Win32.SafeHandles.SafeRegistryHandle,Microsoft.Win32.RegistryView).
        //     If a specific view was not passed, Default is assumed
        RegistryView View { get; }

        //Initializes the IBBRegistryKey with the passed-in RegistryKey.
        void Initialize(RegistryKey registryKey);

        // Summary:
        //     Closes this key and flushes it to disk if the contents have been modified.
        //
        //    Exceptions:
        //   System.IO.IOException:
        //     An system error occurred, for example the specified key has been marked for
        //     deletion.
        void Close();
        //
        // Summary:
        //     Creates a new subkey, or opens an existing subkey for write access.
        //
        // Parameters:
        //   subkey:
        //     The name or path of the subkey to create or open. This string is not case-
        //     sensitive.
        //
        // Returns:
        //     The newly created subkey, or null if the operation failed.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to create the specified subkey.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.ArgumentNullException:
        //     The subkey parameter is null.
        //
        //   System.ArgumentException:
        //     The specified subkey has a path depth greater than the system-defined limit.
        //-or-The specified subkey has an empty string or is null.
        //
        //   System.UnauthorizedAccessException:
        //     The Microsoft.Win32.RegistryKey is read-only, and could not be written to; for
        //     example, the user does not have write access, or the Microsoft.Win32.RegistryKey
        //     was not opened with write access.
        IBBRegistryKey CreateSubKey(string subkey);
        //
        // Summary:
        //     Creates a new subkey or opens an existing subkey for write access, using the
        //     specified permission check option.
        //
        // Parameters:
        //   subkey:
        //     The path to the subkey to create or open.
        //
        //   permissionCheck:
        //     One of the enumeration values that specifies whether the key is opened for
        //     read or read/write access.
        //
        // Returns:
        //     The created or opened subkey; otherwise, null if the operation was not successful.
        IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck);

        // Summary:
        //     Creates a new subkey or opens an existing subkey with the specified access or
        //     with the specified options.
        //
        // Parameters:
        //   subkey:
        //     The name or path of the subkey to create or open. This string is not case-
        //     sensitive.
        //
        //   permissionCheck:
        //     One of the enumeration values that specifies whether the key is opened for
        //     read or read/write access.
        //
        //   options:
        //     The registry option to use; specify Microsoft.Win32.RegistryOptions.None
        //     for default options, or Microsoft.Win32.RegistryOptions.Volatile
        //     to create a volatile key. Note that the key is volatile if the hive supports
        //     volatile keys; otherwise the key is nonvolatile.
        //
        // Returns:
        //     The subkey requested, or null if the operation failed.
        //
        // Exceptions:
        //   System.UnauthorizedAccessException:
        //     The containing key is read-only, and could not be written to; for example, the
        //     user does not have write access, or the Microsoft.Win32.RegistryKey was not
        //     opened with write access.
        //
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to create or modify a registry
        //     key.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.ArgumentNullException:
        //     The subkey parameter is null.
        //
        //   System.ArgumentException:
        //     The specified subkey has a path depth greater than the system-defined limit.
        //-or-The specified subkey has an empty string or is null.
        //
        //   System.ArgumentException:
        //     The options parameter contains an invalid value.
        IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions options);
        /// <summary>
        /// Same as the overload below without registryOptions. The security rules come through the
        /// IBBRegistrySecurity wrapper, whose RegistrySecurityInstance exposes the underlying
        /// RegistrySecurity.
        /// </summary>
        IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, IBBRegistrySecurity registrySecurity);
        //
        // Summary:
        //     Creates a new subkey, or opens an existing subkey, with the specified access
        //     and with the specified security for write access.
        //
        // Parameters:
        //   subkey:
        //     The name or path of the subkey to create or open. This string is not case-
        //     sensitive.
        //
        //   writable:
        //     true to indicate that the key is opened for read/write access; false to indicate
        //     read-only access.
        //
        // Returns:
        //     The newly created subkey, or null if the operation failed.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to create the specified subkey
        //     with the requested access.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.ArgumentNullException:
        //     The subkey parameter is null.
        //
        //   System.ArgumentException:
        //     The specified subkey has a path depth greater than the system-defined limit.
        //-or-The specified subkey has an empty string or is null.
        //
        //   System.UnauthorizedAccessException:
        //     The Microsoft.Win32.RegistryKey is read-only, and could not be written to; for
        //     example, the user does not have write access, or the Microsoft.Win32.RegistryKey
        //     was not opened with write access.
        //
        //   System.IO.IOException:
        //     The specified subkey has been marked for deletion.
        IBBRegistryKey CreateSubKey(string subkey, bool writable);
        //
        // Summary:
        //     Creates a new subkey or opens an existing subkey with the specified access,
        //     the specified registry options, and with the specified security for write access.
        //
        // Parameters:
        //   subkey:
        //     The name or path of the subkey to create or open. This string is not case-
        //     sensitive.
        //
        //   permissionCheck:
        //     One of the enumeration values that specifies whether the key is opened for
        //     read or read/write access.
        //
        //   registryOptions:
        //     The registry option to use; specify Microsoft.Win32.RegistryOptions.None
        //     for default options, or Microsoft.Win32.RegistryOptions.Volatile
        //     to create a volatile key. Note that the key is volatile if the hive supports
        //     volatile keys; otherwise the key is nonvolatile.
        //
        //   registrySecurity:
        //     The access control security for the new subkey.
        //
        // Returns:
        //     The newly created subkey, or null if the operation failed.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to create the specified subkey
        //     with the requested access.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.ArgumentNullException:
        //     The subkey parameter is null.
        //
        //   System.ArgumentException:
        //     An attempt was made to create a key with greater than 255 characters or that
        //     has a depth greater than the system-defined limit of 512 characters.
        //-or-The specified subkey has an empty string or is null.
        //
        //   System.ArgumentException:
        //     The options parameter contains an invalid value.
        //
        //   System.UnauthorizedAccessException:
        //     The Microsoft.Win32.RegistryKey is read-only, and could not be written to; for
        //     example, the user does not have write access, or the Microsoft.Win32.RegistryKey
        //     was not opened with write access.
        IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions registryOptions, IBBRegistrySecurity registrySecurity);
        //
        // Summary:
        //     Deletes the specified subkey.
        //
        // Parameters:
        //   subkey:
        //     The name of the subkey to delete. This string is not case-sensitive.
        //
        // Exceptions:
        //   System.InvalidOperationException:
        //     The subkey has child subkeys.
        //
        //   System.ArgumentException:
        //     subkey does not correspond to an existing registry subkey.
        //
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ArgumentNullException:
        //     subkey is null.
        //
        //   System.UnauthorizedAccessException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        void DeleteSubKey(string subkey);
        //
        // Summary:
        //     Deletes the specified subkey, and specifies whether an exception is raised if
        //     the subkey is not found.
        //
        // Parameters:
        //   subkey:
        //     The name of the subkey to delete. This string is not case-sensitive.
        //
        //   throwOnMissingSubKey:
        //     true to raise an exception if subkey does not exist; false to indicate that
        //     no exception is raised if subkey does not exist.
        //
        // Exceptions:
        //   System.ArgumentException:
        //     throwOnMissingSubKey is true and subkey does not exist.
        //
        //   System.ArgumentNullException:
        //     subkey is null.
        //
        //   System.InvalidOperationException:
        //     subkey has child subkeys.
        //
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.UnauthorizedAccessException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        void DeleteSubKey(string subkey, bool throwOnMissingSubKey);
        //
        // Summary:
        //     Recursively deletes a subkey and any child subkeys.
        //
        // Parameters:
        //   subkey:
        //     The subkey to delete. This string is not case-sensitive.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.UnauthorizedAccessException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ArgumentNullException:
        //     subkey is null.
        //
        //   System.ArgumentException:
        //     subkey does not correspond to an existing registry subkey.
        void DeleteSubKeyTree(string subkey);
        //
        // Summary:
        //     Deletes a subkey and any child subkeys recursively, and optionally raises an
        //     exception if the specified subkey is not found.
        //
        // Parameters:
        //   subkey:
        //     The subkey to delete. This string is not case-sensitive.
        //
        //   throwOnMissingSubKey:
        //     True to throw an exception if subkey does not exist, false to indicate that
        //     no exception will be thrown if subkey does not exist.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.UnauthorizedAccessException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ArgumentNullException:
        //     subkey is null.
        //
        //   System.ArgumentException:
        //     subkey does not correspond to an existing registry subkey.
        void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey);
        //
        // Summary:
        //     Deletes the specified value from this key.
        //
        // Parameters:
        //   name:
        //     The name of the value to delete.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.UnauthorizedAccessException:
        //     The user does not have the necessary registry rights.
        void DeleteValue(string name);
        //
        // Summary:
        //     Deletes the specified value from this key, and optionally throws an exception
        //     if the value does not exist.
        //
        // Parameters:
        //   name:
        //     The name of the value to be deleted.
        //
        //   throwOnMissingValue:
        //     True to throw an exception if value does not exist, false to indicate that
        //     no exception will be thrown if value does not exist.
        //
        // Exceptions:
        //   System.ArgumentException:
        //     throwOnMissingValue is true and value does not exist.
        //
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.UnauthorizedAccessException:
        //     The user does not have the necessary registry rights.
        void DeleteValue(string name, bool throwOnMissingValue);
        //
        // Summary:
        //     Writes all the attributes of the specified open registry key into the registry.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        void Flush();
        //
        // Summary:
        //     Creates a Microsoft.Win32.RegistryKey from the given handle.
        //
        // Parameters:
        //   handle:
        //     The Microsoft.Win32.SafeHandles.SafeRegistryHandle to generate the key from.
        //
        // Returns:
        //     A Microsoft.Win32.RegistryKey object that is created from a preexisting native
        //     handle.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the desired access rights.
        IBBRegistryKey FromHandle(ISafeRegistryHandle handle);
        //
        // Summary:
        //     Creates a registry key around an existing SafeRegistryHandle applying the specified
        //     view.
        //
        // Parameters:
        //   handle:
        //     The SafeRegistryHandle for creating the key.
        //
        //   view:
        //     An enumeration value that specifies the view of the registry to use for creation
        //     on 64-bit systems. This parameter is ignored on 32-bit systems. Specify the
        //     Registry32 view to create or open a 32-bit key on 64-bit operating systems, or
        //     Microsoft.Win32.RegistryView.Default on 32-bit
        //     operating system. Specify the Registry64 to use the 64-bit view on any operating
        //     system. Specify Default to use the default registry view on any operating system.
        //
        // Returns:
        //     A Microsoft.Win32.RegistryKey wrapping the native RegOpenKeyEx handle.
        IBBRegistryKey FromHandle(ISafeRegistryHandle handle, RegistryView view);
        //
        // Summary:
        //     Creates a set of access control entries that represent the access control and
        //     audit rules specified in the current Microsoft.Win32.RegistryKey object.
        //
        // Returns:
        //     A RegistrySecurity object that encapsulates the access control
        //     and audit rules for the current registry key.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the right to perform this action.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey was closed (closed keys cannot be
        //     accessed).
        //
        //   System.InvalidOperationException:
        //     An error occurred while opening or modifying the specified registry key.
        IBBRegistrySecurity GetAccessControl();
        //
        // Summary:
        //     Creates a set of access control entries of the specified type that represent
        //     the access control and audit rules specified in the current Microsoft.Win32.RegistryKey
        //     object.
        //
        // Parameters:
        //   includeSections:
        //     One of the System.Security.AccessControl.AccessControlSections values that indicates
        //     the type of information to retrieve.
        //
        // Returns:
        //     An object of a type specified by the includeSections parameter that encapsulates
        //     the security information for the current registry key.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey was closed (closed keys cannot be
        //     accessed).
        //
        //   System.Security.SecurityException:
        //     The user does not have the right to perform this action.
        //
        //   System.InvalidOperationException:
        //     An error occurred while opening or modifying the specified registry key.
        IBBRegistrySecurity GetAccessControl(AccessControlSections includeSections);
        //
        // Summary:
        //     Retrieves an array of strings that contains all the subkey names.
        //
        // Returns:
        //     An array of strings that contains the names of the subkeys for the current key.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        string[] GetSubKeyNames();
        //
        // Summary:
        //     Retrieves the specified value.
        //
        // Parameters:
        //   name:
        //     The name of the value to retrieve. This string is not case-sensitive.
        //
        // Returns:
        //     The value data associated with name. If name is not found in the key, GetValue
        //     returns null.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to read from the registry key.
        object GetValue(string name);
        //
        // Summary:
        //     Retrieves the specified value. If the name/value pair does not exist in the
        //     registry, returns the default you provide.
        //
        // Parameters:
        //   name:
        //     The name of the value to retrieve. This string is not case-sensitive.
        //
        //   defaultValue:
        //     The value to return if name does not exist.
        //
        // Returns:
        //     The value associated with name, or defaultValue if name is not found.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to read from the registry key.
        object GetValue(string name, object defaultValue);
        //
        // Summary:
        //     Retrieves the value associated with the specified name. If the name is not
        //     found, returns the default value that you provide. To retrieve an unexpanded
        //     value, set the options parameter to
        //     Microsoft.Win32.RegistryValueOptions.DoNotExpandEnvironmentNames.
        //
        // Parameters:
        //   name:
        //     The name of the value to retrieve. This string is not case-sensitive.
        //
        //   defaultValue:
        //     The value to return if name does not exist.
        //
        //   options:
        //     One of the enumeration values that specifies optional processing of the value
        //     to retrieve.
        //
        // Returns:
        //     The value associated with name, or defaultValue if name is not found.
        //
        // Exceptions:
        //   System.ArgumentException:
        //     options is not a valid Microsoft.Win32.RegistryValueOptions value (for example,
        //     is not a combination of valid Microsoft.Win32.RegistryValueOptions flags).
        //
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to read from the registry key.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        object GetValue(string name, object defaultValue, RegistryValueOptions options);
        //
        // Summary:
        //     Retrieves the data type of the specified value.
        //
        // Parameters:
        //   name:
        //     The name of the value to retrieve the registry data type for. This string is
        //     not case-sensitive.
        //
        // Returns:
        //     The data type of the specified value.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to read from the registry key.
        RegistryValueKind GetValueKind(string name);
        //
        // Summary:
        //     Retrieves an array of strings that contains all the value names associated
        //     with this key.
        //
        // Returns:
        //     An array of strings that contains the value names for the current key.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        string[] GetValueNames();
        //
        // Summary:
        //     Retrieves a new Microsoft.Win32.RegistryKey that represents the requested key
        //     on a specified registry view.
        //
        // Parameters:
        //   hKey:
        //     The HKEY_* registry base key to open.
        //
        //   view:
        //     The registry view to use.
        //
        // Returns:
        //     The requested registry key.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to perform this operation.
        //
        //   System.UnauthorizedAccessException:
        //     Access to the registry key is disallowed.
        IBBRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view);
        //
        // Summary:
        //     Retrieves a new Microsoft.Win32.RegistryKey that represents the requested remote
        //     key.
        //
        // Parameters:
        //   hKey:
        //     The HKEY_* registry base key to open.
        //
        //   machineName:
        //     The remote machine.
        //
        // Returns:
        //     The requested registry key, or null if the operation failed.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to perform this operation.
        //
        //   System.UnauthorizedAccessException:
        //     Access to the registry key is disallowed.
        IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName);
        //
        // Summary:
        //     Retrieves a new Microsoft.Win32.RegistryKey that represents the requested remote
        //     key on a specified registry view.
        //
        // Parameters:
        //   hKey:
        //     The HKEY_* registry base key to open.
        //
        //   machineName:
        //     The remote machine.
        //
        //   view:
        //     The registry view to use.
        //
        // Returns:
        //     The requested registry key.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to perform this operation.
        //
        //   System.UnauthorizedAccessException:
        //     Access to the registry key is disallowed.
        IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName, RegistryView view);
        //
        // Summary:
        //     Retrieves a specified subkey for read access.
        //
        // Parameters:
        //   name:
        //     Name or path of the subkey to open.
        //
        // Returns:
        //     The subkey requested, or null if the operation failed.
        //
        // Exceptions:
        //   System.ArgumentNullException:
        //     name is null.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        IBBRegistryKey OpenSubKey(string name);
        /// <summary>
        /// Read or read/write access is chosen through RegistryKeyPermissionCheck instead of the
        /// writable flag, with no explicit RegistryRights. The other overloads also return the
        /// subkey wrapped as IBBRegistryKey. The RegistryKey underneath is reached through
        /// RegistryKeyInstance.
        /// </summary>
        IBBRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck);
        //
        // Summary:
        //     Retrieves a subkey with read or read/write access.
        //
        // Parameters:
        //   name:
        //     The name or path of the subkey to create or open.
        //
        //   writable:
        //     Set to true if you need write access to the key.
        //
        // Returns:
        //     The subkey, or null if the operation failed.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the permissions required to read the registry key.
        //
        //   System.ArgumentNullException:
        //     name is null.
        IBBRegistryKey OpenSubKey(string name, bool writable);
        //
        // Summary:
        //     Retrieves a subkey with the requested access.
        //
        // Parameters:
        //   name:
        //     The name or path of the subkey to create or open.
        //
        //   permissionCheck:
        //     One of the enumeration values that specified whether the key should be opened
        //     for read or read/write access.
        //
        //   rights:
        //     One of the enumeration values that specified the desired level of access for
        //     the newly opened or created key.
        //
        // Returns:
        //     The subkey, or null if the operation failed.
        //
        // Exceptions:
        //   System.ArgumentNullException:
        //     name is null.
        IBBRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck, RegistryRights rights);
        //
        // Summary:
        //     Applies Windows access control security to an existing registry key.
        //
        // Parameters:
        //   registrySecurity:
        //     The access control rules to apply to the specified registry key.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the right to perform this action.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        void SetAccessControl(IBBRegistrySecurity registrySecurity);
        //
        // Summary:
        //     Sets the specified name/value pair.
        //
        // Parameters:
        //   name:
        //     The name of the value to store.
        //
        //   value:
        //     The data to store.
        //
        // Exceptions:
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.UnauthorizedAccessException:
        //     The Microsoft.Win32.RegistryKey is read-only, and could not be written to; for
        //     example, the user does not have write access, or the Microsoft.Win32.RegistryKey
        //     was not opened with write access.
        //
        //   System.ArgumentNullException:
        //     value is null.
        //
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        void SetValue(string name, object value);
        //
        // Summary:
        //     Sets the name/value pair on the specified registry key, using the specified
        //     Microsoft.Win32.RegistryValueKind to record the data type for the value.
        //
        // Parameters:
        //   name:
        //     The name of the value to be stored.
        //
        //   value:
        //     The data to be stored.
        //
        //   valueKind:
        //     The registry data type to use when storing the data.
        //
        // Exceptions:
        //   System.Security.SecurityException:
        //     The user does not have the necessary registry rights.
        //
        //   System.ObjectDisposedException:
        //     The containing Microsoft.Win32.RegistryKey is closed (closed keys cannot be
        //     accessed).
        //
        //   System.UnauthorizedAccessException:
        //     The Microsoft.Win32.RegistryKey is read-only, and could not be written to; for
        //     example, the user does not have write access, or the Microsoft.Win32.RegistryKey
        //     was not opened with write access.
        //
        //   System.IO.IOException:
        //     The Microsoft.Win32.RegistryKey that contains the specified value is marked
        //     for deletion.
        //
        //   System.ArgumentException:
        //     The type of the value object did not match the specified Microsoft.Win32.RegistryValueKind.
        void SetValue(string name, object value, RegistryValueKind valueKind);
    }
}
