/*
 * Mirrors Microsoft.Win32.RegistryKey member by member behind an interface. Methods that would
 * return a RegistryKey, RegistrySecurity or SafeRegistryHandle return IBBRegistryKey,
 * IBBRegistrySecurity or ISafeRegistryHandle wrappers instead, so code using them can be given
 * substitutes. RegistryKeyInstance exposes the wrapped key itself.
 */
using System;
using System.Security.AccessControl;
using Microsoft.Win32;

#pragma warning disable CS1591
namespace SelviDex
{
	/// <summary>
	/// Disposable like RegistryKey, so callers can release opened keys with using.
	/// </summary>
	public interface IBBRegistryKey : IDisposable
	{
		ISafeRegistryHandle Handle { get; }

		string Name { get; }

		RegistryKey RegistryKeyInstance { get; }

		int SubKeyCount { get; }

		int ValueCount { get; }

		RegistryView View { get; }

		/// <summary>
		/// Takes the RegistryKey instance this wrapper is set up with.
		/// </summary>
		void Initialize(RegistryKey registryKey);

		void Close();

		IBBRegistryKey CreateSubKey(string subkey);

		IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck);

		IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions options);

		IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, IBBRegistrySecurity registrySecurity);

		IBBRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck, RegistryOptions registryOptions, IBBRegistrySecurity registrySecurity);

		void DeleteSubKey(string subkey);

		/// <summary>
		/// The flag chooses, as in RegistryKey, whether a missing subkey raises an exception or is
		/// ignored.
		/// </summary>
		void DeleteSubKey(string subkey, bool throwOnMissingSubKey);

		void DeleteSubKeyTree(string subkey);

		void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey);

		void DeleteValue(string name);

		void DeleteValue(string name, bool throwOnMissingValue);

		void Flush();

		/// <summary>
		/// FromHandle and OpenBaseKey are instance members here, although RegistryKey declares them
		/// static, so a wrapper is needed before calling them.
		/// </summary>
		IBBRegistryKey FromHandle(ISafeRegistryHandle handle);

		IBBRegistryKey FromHandle(ISafeRegistryHandle handle, RegistryView view);

		IBBRegistrySecurity GetAccessControl();

		IBBRegistrySecurity GetAccessControl(AccessControlSections includeSections);

		string[] GetSubKeyNames();

		object GetValue(string name);

		object GetValue(string name, object defaultValue);

		object GetValue(string name, object defaultValue, RegistryValueOptions options);

		RegistryValueKind GetValueKind(string name);

		string[] GetValueNames();

		IBBRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view);

		IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName);

		IBBRegistryKey OpenRemoteBaseKey(RegistryHive hKey, string machineName, RegistryView view);

		IBBRegistryKey OpenSubKey(string name);

		IBBRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck);

		IBBRegistryKey OpenSubKey(string name, bool writable);

		IBBRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck, RegistryRights rights);

		void SetAccessControl(IBBRegistrySecurity registrySecurity);

		void SetValue(string name, object value);

		void SetValue(string name, object value, RegistryValueKind valueKind);
	}
#pragma warning restore CS1591
}
