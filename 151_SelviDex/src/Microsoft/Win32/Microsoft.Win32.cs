/*
 * Puts the Windows registry behind interfaces so callers can work with `IBBRegistry` and
 * `IBBRegistryKey` rather than the static `Registry` class and `RegistryKey`. `BBRegistryKey`
 * passes each member to the `RegistryKey` it wraps, and `BBRegistry` hands out hive roots in fresh
 * wrappers. `BBRegistryFactory` keeps one shared `IBBRegistry` that callers fetch with
 * `GetRegistry`. `SetRegistry` can swap in another implementation, and `Reset` puts back a new
 * `BBRegistry`.
 */
using System;
using System.Security.Principal;
using Microsoft.Win32;

namespace Microsoft.Win32
{
	/// <summary>
	/// Mirrors the subset of `RegistryKey` members the program uses, so an implementation can stand
	/// in without touching the real registry.
	/// </summary>
	public interface IBBRegistryKey : IDisposable
	{

		string Name { get; }
		int SubKeyCount { get; }
		int ValueCount { get; }

		IBBRegistryKey OpenSubKey(string name);

		IBBRegistryKey OpenSubKey(string name, bool writeable);

		IBBRegistryKey CreateSubKey(string name);

		void SetValue(string name, object value);

		object GetValue(string name);

		object GetValue(string name, object defaultValue);

		object GetValue(string name, object defaultValue, RegistryValueOptions options);

		void SetValue(string name, object value, RegistryValueKind valueKind);
		void Close();
		void DeleteValue(string name, bool throwOnMissingValue);
		
	}

	//
	// Summary:
	//     Provides registry access for basic registry operations.
	public class BBRegistryKey : IBBRegistryKey
	{
		/// <summary>
		/// The wrapper owns this key: `Close` and `Dispose` both release it, so a wrapper must not
		/// be used after either.
		/// </summary>
		private RegistryKey _key;
		/// <summary>
		/// Only code in this assembly can wrap a key, and every caller in this file passes a
		/// non-null key.
		/// </summary>
		internal BBRegistryKey(RegistryKey key) { _key = key; }

		#region IBBRegistryKey Members

		public string Name
		{
			get { return _key.Name; }
		}

		public int SubKeyCount
		{
			get { return _key.SubKeyCount; }
		}

		public int ValueCount
		{
			get { return _key.ValueCount; }
		}
        public void Close()
        {
             _key.Close();
        }

        public IBBRegistryKey OpenSubKey(string name)
        {
            var key = _key.OpenSubKey(name);
            // `RegistryKey.OpenSubKey` returns null for a missing subkey, and passing that null on
            // instead of wrapping it keeps callers' `regKey != null` checks working.
            return (key != null) ? new BBRegistryKey(key) : null;
        }

        public IBBRegistryKey OpenSubKey(string name, bool writeable)
        {
            // With `writeable` false the key is read-only, and `SetValue` or `DeleteValue` on it
            // throws `UnauthorizedAccessException`.
            var key = _key.OpenSubKey(name, writeable);
            return (key != null) ? new BBRegistryKey(key) : null;
        }

        public IBBRegistryKey CreateSubKey(string name)
        {
            // Opens the subkey for writing if it exists, otherwise creates it along with any
            // missing parents.
            var key = _key.CreateSubKey(name);
            return (key != null) ? new BBRegistryKey(key) : null;
        }

        public void SetValue(string name, object value)
		{
			_key.SetValue(name, value);
		}

		public object GetValue(string name)
		{
			return _key.GetValue(name);
		}

		public object GetValue(string name, object defaultValue)
		{
			// Returns `defaultValue` when no value of that name exists in the key.
			return _key.GetValue(name, defaultValue);
		}
		public object GetValue(string name, object defaultValue, RegistryValueOptions options)
		{
			// With `RegistryValueOptions.DoNotExpandEnvironmentNames`, `REG_EXPAND_SZ` values come
			// back with their `%VAR%` text unexpanded.
			return _key.GetValue(name, defaultValue, options);
		}

		public void SetValue(string name, object value, RegistryValueKind valueKind)
		{
			_key.SetValue(name, value, valueKind);
		}

		public void DeleteValue(string name, bool throwOnMissingValue)
		{
			// When `throwOnMissingValue` is false, deleting a name that isn't present does
			// nothing.
			_key.DeleteValue(name, throwOnMissingValue);
		}
		#endregion


		#region IDisposable Members

		public void Dispose()
		{
			_key.Dispose();
		}

		#endregion
	}


	public interface IBBRegistry
	{
		IBBRegistryKey ClassesRoot { get; }
		IBBRegistryKey CurrentConfig { get; }
		IBBRegistryKey CurrentUser { get; }
		IBBRegistryKey LocalMachine { get; }
		IBBRegistryKey PerformanceData { get; }
		IBBRegistryKey Users { get; }

		/// <summary>
		/// `keyName` is a full path starting with a hive name, such as
		/// `"HKEY_CURRENT_USER\\Software"`; the call returns null when the key is missing and
		/// `defaultValue` when only the value is missing.
		/// </summary>
		object GetValue(string keyName, string valueName, object defaultValue);

		void SetValue(string keyName, string valueName, object value);

		void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind);
	}
}

namespace SelviDex
{
	public class BBRegistry : IBBRegistry
	{


		#region IBBRegistry Members

		public IBBRegistryKey ClassesRoot
		{
			get
			{
				// Each get makes a new wrapper around the hive's root key rather than caching one.
				RegistryKey key = Registry.ClassesRoot;
				return (key != null) ? new BBRegistryKey(key) : null;
			}
		}

		public IBBRegistryKey CurrentConfig
		{
			get
			{
				RegistryKey key = Registry.CurrentConfig;
				return (key != null) ? new BBRegistryKey(key) : null;
			}
		}

		public IBBRegistryKey CurrentUser
		{
			get
			{
				RegistryKey key = Registry.CurrentUser;
				return (key != null) ? new BBRegistryKey(key) : null;
			}
		}

		public IBBRegistryKey LocalMachine
		{
			get
			{
				RegistryKey key = Registry.LocalMachine;
				return (key != null) ? new BBRegistryKey(key) : null;
			}
		}

		public IBBRegistryKey PerformanceData
		{
			get
			{
				RegistryKey key = Registry.PerformanceData;
				return (key != null) ? new BBRegistryKey(key) : null;
			}
		}

		public IBBRegistryKey Users
		{
			get
			{
				RegistryKey key = Registry.Users;
				return (key != null) ? new BBRegistryKey(key) : null;
			}
		}

		public object GetValue(string keyName, string valueName, object defaultValue)
		{
			return Registry.GetValue(keyName, valueName, defaultValue);
		}

		public void SetValue(string keyName, string valueName, object value)
		{
			// `Registry.SetValue` creates the key path if it does not exist yet.
			Registry.SetValue(keyName, valueName, value);
		}

		public void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind)
		{
			Registry.SetValue(keyName, valueName, value, valueKind);
		}

		#endregion IBBRegistry Members
	}

	public static class BBRegistryFactory
	{
		/// <summary>
		/// Shared across the process: whatever `SetRegistry` stores is what every later
		/// `GetRegistry` call returns, until `Reset` replaces it.
		/// </summary>
		static IBBRegistry _registry = new BBRegistry();

		public static IBBRegistry GetRegistry()
		{
			return _registry;
		}

		public static void SetRegistry(IBBRegistry pRegistry)
		{
			_registry = pRegistry;
		}

		public static void Reset()
		{
			_registry = new BBRegistry();
		}
	}
}
