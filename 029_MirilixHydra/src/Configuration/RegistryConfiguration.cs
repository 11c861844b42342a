/*
 * Presents one Windows registry key as an IConfiguration: named values are read as strings or
 * integers, child keys become nested configurations, and Children enumerates every direct subkey.
 * Instances come only from Create, which opens the path or makes it if missing, or from Open,
 * which returns null when the path is absent. Both first map the nested RegistryHive enum to the
 * matching root key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.Hydra.Configuration
{
	public class RegistryConfiguration : IConfiguration
	{
		#region Factory Methods
		public static IConfiguration Create(string path,RegistryHive registryHive)
		{
			RegistryKey key;
			// Any RegistryHive value outside the listed members returns null rather than throwing.
			switch (registryHive)
			{
				case RegistryHive.ClassesRoot:
					key = Registry.ClassesRoot;
					break;

				case RegistryHive.CurrentConfig:
					key = Registry.CurrentConfig;
					break;

				case RegistryHive.CurrentUser:
					key = Registry.CurrentUser;
					break;

				case RegistryHive.DynData:
					key = Registry.DynData;
					break;

				case RegistryHive.LocalMachine:
					key = Registry.LocalMachine;
					break;

				case RegistryHive.PerformanceData:
					key = Registry.PerformanceData;
					break;

				case RegistryHive.Users:
					key = Registry.Users;
					break;

				default:
					{
						return null;
					}
			}
			// The path is relative to the chosen root, such as ".txt" under ClassesRoot;
			// CreateSubKey opens it writable and creates it if it does not exist yet.
			key = key.CreateSubKey(path);
			if (key == null)
			{
				throw new NullReferenceException("RegistryConfiguration.CreateRegistryConfiguration - "
					+ "Unable to create: " + path);
			}
			return new RegistryConfiguration(key);
		}

		public static IConfiguration Open(string path, RegistryHive registryHive)
		{
			RegistryKey key;
			switch (registryHive)
			{
				case RegistryHive.ClassesRoot:
					key = Registry.ClassesRoot;
					break;

				case RegistryHive.CurrentConfig:
					key = Registry.CurrentConfig;
					break;

				case RegistryHive.CurrentUser:
					key = Registry.CurrentUser;
					break;

				case RegistryHive.DynData:
					key = Registry.DynData;
					break;

				case RegistryHive.LocalMachine:
					key = Registry.LocalMachine;
					break;

				case RegistryHive.PerformanceData:
					key = Registry.PerformanceData;
					break;

				case RegistryHive.Users:
					key = Registry.Users;
					break;

				default:
					{
						return null;
					}
			}
			// OpenSubKey with only a path opens the key read-only, and a missing key yields null
			// rather than an exception.
			key = key.OpenSubKey(path);
			if (key == null)
			{
				return null;
			}
			return new RegistryConfiguration(key);
		}
		#endregion

		#region IConfiguration Member Methods

		public IConfiguration AddSubConfiguration(string pathStep)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The path is relative to this key and may span several levels separated by backslashes,
		/// as in "shell\\open\\command"; a missing key gives null.
		/// </summary>
		public IConfiguration SubConfiguration(string path)
		{
			RegistryKey key = self.OpenSubKey(path);
			if(key == null)
			{
				return null;
			}
			return new RegistryConfiguration(key);
		}

		/// <summary>
		/// The list holds either the one subkey found at path or nothing when that key does not
		/// exist.
		/// </summary>
		public IList SubConfigurations(string path)
		{
			ArrayList list = new ArrayList();
			list.Add(SubConfiguration(path));
			if(list[0] == null)
				list.RemoveAt(0);
			
			return list;
		}

		public void SetString(string name, string value)
		{
			self.SetValue(name, value);
		}

		public string GetString(string name)
		{
			// A missing name gives null, and a value stored as a non-string type makes the cast
			// throw InvalidCastException.
			return (string)self.GetValue(name);
		}

		public void SetInteger(string name, int value)
		{
			throw new NotImplementedException();
		}

		public int GetInteger(string name)
		{
			// Unboxing a missing value (null) throws NullReferenceException; a value of another
			// type throws InvalidCastException.
			return (int)self.GetValue(name);
		}

		public string DefaultString
		{
			get
			{
				// The empty name reads the key's default, unnamed value.
				return GetString("");
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public string Name
		{
			get
			{
				// RegistryKey.Name holds the full path, for example HKEY_CLASSES_ROOT\.txt, and
				// GetFileName keeps only the part after the last backslash, ".txt".
				return Path.GetFileName(self.Name);
			}
		}

		public IEnumerable Children
		{
			get
			{
				return new RegistryConfigurationList(self);
			}
		}
		#endregion

		private RegistryKey self;

		// The factory methods provide the only way to get an instance of this class.
		private RegistryConfiguration(RegistryKey key)
		{
			self = key;
		}

		/// <summary>
		/// Acts as both the collection and its enumerator, since GetEnumerator returns the object
		/// itself. Each Children call therefore builds a new instance, but two loops over the same
		/// instance share one position. Subkey names are captured once, in the constructor.
		/// </summary>
		private class RegistryConfigurationList : IEnumerable, IEnumerator
		{
			#region Required by IEnumerator

			public void Reset()
			{
				index = -1;
			}

			public object Current
			{
				get
				{
					if (subKeys.Length <= index)
					{
						return null;
					}
					// Caches the wrapper for the current index, so reading Current repeatedly does
					// not reopen the subkey.
					if (index == lastindex && lastCurrent != null)
					{
						return lastCurrent;
					}
					lastindex = index;
					lastCurrent = new RegistryConfiguration(self.OpenSubKey(subKeys[index]));
					return lastCurrent;
				}
			}

			public bool MoveNext()
			{
				index++;
				if (index < subKeys.Length)
				{
					return true;
				}
				// At the end the index steps back to the last valid position, so it does not stay
				// past the end.
				index--;
				return false;
			}
			#endregion

			#region Required by IEnumerable
			public IEnumerator GetEnumerator()
			{
				return this;
			}
			#endregion

			private RegistryKey self;
			private string[] subKeys;
			private int index = -1;
			private object lastCurrent;
			private int lastindex = -1;

			internal RegistryConfigurationList(RegistryKey key)
			{
				self = key;
				subKeys = self.GetSubKeyNames();
			}

		}

		public enum RegistryHive
		{
			ClassesRoot,
			CurrentConfig,
			CurrentUser,
			DynData,
			LocalMachine,
			PerformanceData,
			Users,
		};
	}
}
