/*
 * Exposes a registry key through the same IConfiguration interface: named registry values hold the
 * settings, and subkeys are the sub-configurations. Create and Open pick a root key from the hive
 * enum through the registry factory, then create or open the given subkey path. Each navigation
 * call opens a further subkey and wraps it in a new instance. Values are read back by casting what
 * the key returns, and Children walks a snapshot of the subkey names taken when the list is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;


using SelviDex;

using Mirilix.Plugin.Localization;

namespace Mirilix.Configuration
{
    public class RegistryConfiguration : IConfiguration
    {
        public enum RegistryHive { ClassesRoot, CurrentConfig, CurrentUser, DynData, LocalMachine, PerformanceData, Users }

        private IBBRegistryKey self;

        private RegistryConfiguration(IBBRegistryKey key) { self = key; }


        /// <summary>
        /// Creates the subkey path when it is missing and opens it otherwise, so for any hive in
        /// the enum the result is never null. A null from CreateSubKey becomes a
        /// NullReferenceException whose message is the localized loading error followed by the
        /// path. A hive value outside the enum members returns null.
        /// </summary>
        public static IConfiguration Create(string path, RegistryHive registryHive)
        {
            IBBRegistryKey pBBRegistryKey;

            switch (registryHive)
            {
                case RegistryHive.ClassesRoot: pBBRegistryKey = BBRegistryFactory.GetRegistry().ClassesRoot; break;
                case RegistryHive.CurrentConfig: pBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentConfig; break;
                case RegistryHive.CurrentUser: pBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser; break;
                case RegistryHive.DynData: pBBRegistryKey = BBRegistryFactory.GetRegistry().PerformanceData; break;
                case RegistryHive.LocalMachine: pBBRegistryKey = BBRegistryFactory.GetRegistry().LocalMachine; break;
                case RegistryHive.PerformanceData: pBBRegistryKey = BBRegistryFactory.GetRegistry().PerformanceData; break;
                case RegistryHive.Users: pBBRegistryKey = BBRegistryFactory.GetRegistry().Users; break;
                default: return null;
            }

            pBBRegistryKey = pBBRegistryKey.CreateSubKey(path);
            if (pBBRegistryKey == null) throw new NullReferenceException(CoreLoc.Translated.ErrLoadingRegistryKey + path);
            return new RegistryConfiguration(pBBRegistryKey);
        }

        /// <summary>
        /// Unlike Create, a missing subkey is not created; Open then returns null, as it does for a
        /// hive value outside the enum.
        /// </summary>
        public static IConfiguration Open(string path, RegistryHive registryHive)
        {
            IBBRegistryKey pBBRegistryKey;

            switch (registryHive)
            {
                case RegistryHive.ClassesRoot: pBBRegistryKey = BBRegistryFactory.GetRegistry().ClassesRoot; break;
                case RegistryHive.CurrentConfig: pBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentConfig; break;
                case RegistryHive.CurrentUser: pBBRegistryKey = BBRegistryFactory.GetRegistry().CurrentUser; break;
                case RegistryHive.DynData: pBBRegistryKey = BBRegistryFactory.GetRegistry().PerformanceData; break;
                case RegistryHive.LocalMachine: pBBRegistryKey = BBRegistryFactory.GetRegistry().LocalMachine; break;
                case RegistryHive.PerformanceData: pBBRegistryKey = BBRegistryFactory.GetRegistry().PerformanceData; break;
                case RegistryHive.Users: pBBRegistryKey = BBRegistryFactory.GetRegistry().Users; break;
                default: return null;
            }

            pBBRegistryKey = pBBRegistryKey.OpenSubKey(path);
            if (pBBRegistryKey == null) return null;
            return new RegistryConfiguration(pBBRegistryKey);
        }

        public IConfiguration AddSubConfiguration(string pathStep)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The path is passed whole to OpenSubKey instead of being split into steps; an absent key
        /// gives null.
        /// </summary>
        public IConfiguration SubConfiguration(string path)
        {
            IBBRegistryKey pBBRegistryKey = self.OpenSubKey(path);
            if (pBBRegistryKey == null) return null;
            return new RegistryConfiguration(pBBRegistryKey);
        }


        /// <summary>
        /// A key path names at most one subkey, so this list holds either that one configuration or
        /// nothing. The null placeholder is removed when the key is absent.
        /// </summary>
        public List<IConfiguration> SubConfigurations(string path)
        {
            List<IConfiguration> configList = new List<IConfiguration>();
            configList.Add(SubConfiguration(path));
            if (configList[0] == null) configList.RemoveAt(0);
            return configList;
        }

        public void SetString(string name, string value)
        {
            self.SetValue(name, value);
        }

        public string GetString(string name)
        {
            // A value of another type makes the cast throw InvalidCastException; a null result
            // stays null.
            return (string)self.GetValue(name);
        }

        public void SetInteger(string name, int value)
        {
            throw new NotImplementedException();
        }

        public int GetInteger(string name)
        {
            // This is an unboxing cast. A null from GetValue throws NullReferenceException, and a
            // value stored as another type, such as a string of digits, throws
            // InvalidCastException.
            return (int)self.GetValue(name);
        }

        public string DefaultString
        {
            get
            {
                // Reads the value stored under an empty name, with the same cast rule as
                // GetString.
                return GetString("");
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Keeps only the part after the last separator in the key's name; a name of
        /// Software\Example\Settings gives Settings.
        /// </summary>
        public string Name { get { return Path.GetFileName(self.Name); } }

        public IEnumerable<IConfiguration> Children
        {
            get
            {
                return new RegistryConfigurationList(self) as IEnumerable<IConfiguration>;
            }
        }


        class RegistryConfigurationList : IEnumerable<IConfiguration>, IEnumerator<IConfiguration>
        {
            IBBRegistryKey self;
            /// <summary>
            /// Read once in the constructor, so subkeys added or removed later are not seen during
            /// enumeration.
            /// </summary>
            string[] subKeys;
            /// <summary>
            /// index starts before the first subkey, and MoveNext increments before testing, so the
            /// first MoveNext moves onto the first subkey.
            /// </summary>
            int index = -1;
            /// <summary>
            /// lastindex and lastCurrent cache the wrapper for the current position, so repeated
            /// Current reads at one index open the subkey only once.
            /// </summary>
            int lastindex = -1;
            IConfiguration lastCurrent;

            internal RegistryConfigurationList(IBBRegistryKey key)
            {
                self = key;
                subKeys = self.GetSubKeyNames();
            }

            /// <summary>
            /// Returns itself, so a second foreach over the same Children result yields nothing
            /// unless Reset is called.
            /// </summary>
            System.Collections.Generic.IEnumerator<IConfiguration> IEnumerable<IConfiguration>.GetEnumerator()
            {
                return this;
            }

            public void Reset()
            {
                index = -1;
            }

            public IConfiguration Current
            {
                get
                {
                    if (subKeys.Length <= index) return null;
                    // The cache survives Reset, so coming back to the cached index reuses the
                    // earlier wrapper.
                    if (index == lastindex && lastCurrent != null) return lastCurrent;
                    lastindex = index;
                    lastCurrent = new RegistryConfiguration(self.OpenSubKey(subKeys[index]));
                    return lastCurrent;
                }
            }

            public bool MoveNext()
            {
                index++;
                // Past the end, index is stepped back to the last subkey, so repeated calls keep
                // returning false.
                if (index < subKeys.Length) return true;
                index--;
                return false;
            }

            System.Collections.IEnumerator IEnumerable.GetEnumerator()
            {
                return this;
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            public void Dispose()
            {
            }

        }


    }

}
