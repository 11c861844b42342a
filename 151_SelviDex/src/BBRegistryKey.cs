/*
 * Wraps a Microsoft.Win32.RegistryKey behind the IBBRegistryKey interface, so callers can work
 * with the registry through an interface type. Each member forwards to the wrapped key. Any member
 * that yields another key or security object wraps the result in a new BBRegistryKey or
 * BBRegistrySecurity, and a null result stays null. Handles are wrapped in SafeRegistryHandleWrap.
 * Disposing or closing the wrapper closes the wrapped key, and after that the wrapped key's own
 * members throw.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.AccessControl;


namespace SelviDex
{
    public class BBRegistryKey : IBBRegistryKey
    {
        /// <summary>
        /// The only state: the key every member forwards to. It is set by the constructor or
        /// Initialize and read through RegistryKeyInstance.
        /// </summary>
        private RegistryKey _registryKeyInstance;

        /// <summary>
        /// Disposes the wrapped key itself, not a copy, so any other holder of the same RegistryKey
        /// can no longer use it either.
        /// </summary>
        public void Dispose()
        {
            RegistryKeyInstance.Dispose();
        }

        public BBRegistryKey(RegistryKey registryKey)
        {
            Initialize(registryKey);
        }

        /// <summary>
        /// Replaces the wrapped key, and every later call goes to the new key. A null key makes
        /// every later member call throw NullReferenceException.
        /// </summary>
        public void Initialize(RegistryKey registryKey)
        {
            _registryKeyInstance = registryKey;
        }

        public RegistryKey RegistryKeyInstance
        {
            get { return _registryKeyInstance; }
        }

        /// <summary>
        /// Builds a new SafeRegistryHandleWrap on every read, around the handle that the wrapped
        /// key reports.
        /// </summary>
        public ISafeRegistryHandle Handle
        {
            get { return new SafeRegistryHandleWrap(RegistryKeyInstance.Handle); }
        }

        public string Name
        {
            get { return RegistryKeyInstance.Name; }
        }

        public int SubKeyCount
        {
            get { return RegistryKeyInstance.SubKeyCount; }
        }

        public int ValueCount
        {
            get { return RegistryKeyInstance.ValueCount; }
        }

        public RegistryView View
        {
            get { return RegistryKeyInstance.View; }
        }

        public void Close()
        {
            RegistryKeyInstance.Close();
        }

        public IBBRegistryKey CreateSubKey(string subkey)
        {
            RegistryKey instance = RegistryKeyInstance.CreateSubKey(subkey);

            // RegistryKey.CreateSubKey opens the subkey if it exists, or creates it. A null result
            // is passed on as null, not wrapped, so callers test for null instead of checking an
            // empty wrapper.
            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck)
        {
            RegistryKey instance = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions options)
        {
            RegistryKey instance = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck, options);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        /// <summary>
        /// The security wrapper is unwrapped before the call, so a null registrySecurity throws
        /// NullReferenceException before the registry is touched.
        /// </summary>
        public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, IBBRegistrySecurity registrySecurity)
        {
            RegistryKey instance = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck, registrySecurity.RegistrySecurityInstance);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        /// <summary>
        /// With writable false, the returned subkey is opened read-only, even when it has just been
        /// created.
        /// </summary>
        public IBBRegistryKey CreateSubKey(string subkey, bool writable)
        {
            RegistryKey instance = RegistryKeyInstance.CreateSubKey(subkey, writable);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions registryOptions, IBBRegistrySecurity registrySecurity)
        {
            RegistryKey instance = RegistryKeyInstance.CreateSubKey(subkey, permissionCheck, registryOptions, registrySecurity.RegistrySecurityInstance);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        /// <summary>
        /// Deletes only an empty subkey: if the subkey has children, RegistryKey throws
        /// InvalidOperationException.
        /// </summary>
        public void DeleteSubKey(string subkey)
        {
            RegistryKeyInstance.DeleteSubKey(subkey);
        }

        /// <summary>
        /// With throwOnMissingSubKey false, a subkey that is not there is skipped without an
        /// exception.
        /// </summary>
        public void DeleteSubKey(string subkey, bool throwOnMissingSubKey)
        {
            RegistryKeyInstance.DeleteSubKey(subkey, throwOnMissingSubKey);
        }

        /// <summary>
        /// Deletes the subkey along with all of its descendants.
        /// </summary>
        public void DeleteSubKeyTree(string subkey)
        {
            RegistryKeyInstance.DeleteSubKeyTree(subkey);
        }

        public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey)
        {
            RegistryKeyInstance.DeleteSubKeyTree(subkey, throwOnMissingSubKey);
        }

        public void DeleteValue(string name)
        {
            RegistryKeyInstance.DeleteValue(name);
        }

        /// <summary>
        /// With throwOnMissingValue false, deleting a value name that is not there does nothing.
        /// </summary>
        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            RegistryKeyInstance.DeleteValue(name, throwOnMissingValue);
        }

        /// <summary>
        /// Forces the key's pending changes to be written to the registry store now, not when the
        /// key closes.
        /// </summary>
        public void Flush()
        {
            RegistryKeyInstance.Flush();
        }

        /// <summary>
        /// Calls the static RegistryKey.FromHandle, so the wrapped key plays no part: the result
        /// depends only on the handle given.
        /// </summary>
        public IBBRegistryKey FromHandle(ISafeRegistryHandle handle)
        {
            RegistryKey instance = RegistryKey.FromHandle(handle.SafeRegistryHandleInstance);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistryKey FromHandle(ISafeRegistryHandle handle, RegistryView view)
        {
            RegistryKey instance = RegistryKey.FromHandle(handle.SafeRegistryHandleInstance,view);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistrySecurity GetAccessControl()
        {
            RegistrySecurity instance = RegistryKeyInstance.GetAccessControl();

            if (instance == null) return null;
            return new BBRegistrySecurity(instance);
        }

        public IBBRegistrySecurity GetAccessControl(AccessControlSections includeSections)
        {
            RegistrySecurity instance = RegistryKeyInstance.GetAccessControl(includeSections);

            if (instance == null) return null;
            return new BBRegistrySecurity(instance);
        }

        public string[] GetSubKeyNames()
        {
            return RegistryKeyInstance.GetSubKeyNames();
        }

        /// <summary>
        /// Returns null when the name does not exist. The two-argument overload returns
        /// defaultValue in that case instead.
        /// </summary>
        public Object GetValue(string name)
        {
            return RegistryKeyInstance.GetValue(name);
        }

        public Object GetValue(string name, Object defaultValue)
        {
            return RegistryKeyInstance.GetValue(name, defaultValue);
        }

        /// <summary>
        /// Passing RegistryValueOptions.DoNotExpandEnvironmentNames returns an expandable string
        /// without expanding its %variables%.
        /// </summary>
        public Object GetValue(string name, Object defaultValue, RegistryValueOptions options)
        {
            return RegistryKeyInstance.GetValue(name, defaultValue, options);
        }

        /// <summary>
        /// Throws IOException if the named value does not exist, so callers need to read
        /// GetValueNames or catch the exception first.
        /// </summary>
        public RegistryValueKind GetValueKind(string name)
        {
            return RegistryKeyInstance.GetValueKind(name);
        }

        public string[] GetValueNames()
        {
            return RegistryKeyInstance.GetValueNames();
        }

        /// <summary>
        /// Static call: opens a hive root in the requested 32-bit or 64-bit view and ignores the
        /// wrapped key.
        /// </summary>
        public IBBRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view)
        {
            RegistryKey instance = RegistryKey.OpenBaseKey(hKey, view);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        /// <summary>
        /// Opens a hive on the named machine through the static RegistryKey method. The wrapped key
        /// plays no part.
        /// </summary>
        public IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName)
        {
            RegistryKey instance = RegistryKey.OpenRemoteBaseKey(hKey, machineName);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey,string machineName, RegistryView view)
        {
            RegistryKey instance = RegistryKey.OpenRemoteBaseKey(hKey, machineName, view);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        /// <summary>
        /// Opens the subkey read-only. A subkey that does not exist yields null, not an exception.
        /// </summary>
        public IBBRegistryKey OpenSubKey(string name)
        {
            RegistryKey instance = RegistryKeyInstance.OpenSubKey(name);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck)
        {
            RegistryKey instance = RegistryKeyInstance.OpenSubKey(name, permissionCheck);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        /// <summary>
        /// Pass writable true to get a key that accepts SetValue, CreateSubKey and the delete
        /// calls.
        /// </summary>
        public IBBRegistryKey OpenSubKey(string name, bool writable)
        {
            RegistryKey instance = RegistryKeyInstance.OpenSubKey(name, writable);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        public IBBRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck, RegistryRights rights)
        {
            RegistryKey instance = RegistryKeyInstance.OpenSubKey(name, permissionCheck, rights);

            if (instance == null) return null;
            return new BBRegistryKey(instance);
        }

        /// <summary>
        /// Unwraps the security object and applies its rules to the wrapped key. A null argument
        /// throws NullReferenceException here.
        /// </summary>
        public void SetAccessControl(IBBRegistrySecurity registrySecurity)
        {
            RegistryKeyInstance.SetAccessControl(registrySecurity.RegistrySecurityInstance);
        }

        /// <summary>
        /// The registry kind is inferred from the runtime type. For example, an int is stored as
        /// DWord, a string as String, a string[] as MultiString and a byte[] as Binary.
        /// </summary>
        public void SetValue(string name, Object value)
        {
            RegistryKeyInstance.SetValue(name, value);
        }

        /// <summary>
        /// An explicit kind must match the value: for example, a string passed with
        /// RegistryValueKind.DWord throws ArgumentException.
        /// </summary>
        public void SetValue(string name, Object value, RegistryValueKind valueKind)
        {
            RegistryKeyInstance.SetValue(name, value, valueKind);
        }
    }
}
