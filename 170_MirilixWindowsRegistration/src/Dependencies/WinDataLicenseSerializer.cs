/*
 * Reads and writes licensing data in the Windows registry under HKEY_LOCAL_MACHINE, mostly through
 * raw AdvApi32 calls, and keeps a previously-authorized flag under HKEY_CLASSES_ROOT. The license
 * blob goes to a REG_BINARY value at the path held in mPath, the serial number to a fixed licenses
 * key, and computer IDs to named values under another fixed key. The overloads taking status
 * arguments do the work and report Win32 error codes, while the IDataLicenseSerializer members at
 * the end forward to them and drop those codes.
 */
using Microsoft.Win32;
using Mirilix.Core.Registration.Dependencies;
using System;
using Mirilix.Core.Utilities.Interop;
using System.Windows.Forms;


namespace Mirilix.Windows.Registration.Dependencies
{
    internal class WinDataLicenseSerializer : IDataLicenseSerializer
    {
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE used by SaveToRegistry and the parameterless
        /// ReadFromRegistry; the constructor sets a default, and SerializationPath or Clear replace
        /// it.
        /// </summary>
        string mPath;
        /// <summary>
        /// Subkey name used by both ReadPreviouslyAuthorized and SavePreviouslyAuthorized; changing
        /// it means flags already created are no longer found.
        /// </summary>
        private const string REG_KEY_PREVIOUSLY_AUTHORIZED = "{0F1E53DF-B800-42F7-A11F-6E1FBF8D2E41}";

        // Win32 registry codes of the AdvApi32 calls below
        private const int ERROR_SUCCESS = 0;
        private const int REG_CREATED_NEW_KEY = 1;
        private const uint REG_SZ = 1;
        private const uint REG_BINARY = 3;

        public WinDataLicenseSerializer()
        {
            mPath = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD";
        }

        public string SerializationPath
        {
            get { return mPath; }
            set { mPath = value; }
        }

        public void Clear()
        {
            mPath = "";
        }

        #region registration UI
        public void SaveSerialNumber(string pSN)
        {
            int result, status;
            IntPtr regKey;

            //Since this key contains an inheritable REG_BINARY key we need to open it with KEY_READ, KEY_WRITE, and KEY_SET_VALUE
            AdvApi32.SAREnum LicenseRegFlags = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE | AdvApi32.SAREnum.KEY_SET_VALUE;
            // RegCreateKeyEx opens the key or creates it if absent, so the first save needs no
            // separate setup; the disposition in status is ignored here.
            result = AdvApi32.RegCreateKeyEx(AdvApi32.HkeyLocalMachine, @"Software\Mirilix Software\Licenses", 0, null, 0, LicenseRegFlags, (IntPtr)0, out regKey, out status);
            if (result == ERROR_SUCCESS && regKey != IntPtr.Zero)
            {
                // A null or empty serial number removes the Registered value instead of writing an
                // empty one; the delete result is not checked.
                if (string.IsNullOrEmpty(pSN))
                {
                    result = AdvApi32.RegDeleteValue(regKey, "Registered");
                }
                else
                {
                    // Appends the terminating null so the stored REG_SZ is terminated, and the
                    // size passed counts it: "AB12" is written with length 5.
                    pSN += "\0";
                    result = AdvApi32.RegSetValueEx(regKey, "Registered", 0, REG_SZ, pSN, pSN.Length);
                }
                // Flushes so the change reaches disk before the handle is closed; neither call's
                // result is checked.
                AdvApi32.RegFlushKey(regKey);
                AdvApi32.RegCloseKey(regKey);
            }
        }
        #endregion registration UI

        #region registry 
        /// <summary>
        /// Writes bytes as the REG_BINARY value Register.Key under mPath and returns the Win32 code
        /// of the create call, or of the set call once the key opened. pCreateNewValue is true only
        /// when the key itself was created, not merely the value.
        /// </summary>
        public int SaveToRegistry(byte[] bytes, out bool pCreateNewValue)
        {
            pCreateNewValue = false;
            int result, status;
            IntPtr regKey;

            AdvApi32.SAREnum LicenseRegFlags = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE | AdvApi32.SAREnum.KEY_SET_VALUE;
            result = AdvApi32.RegCreateKeyEx(AdvApi32.HkeyLocalMachine, mPath, 0, null, 0, LicenseRegFlags, (IntPtr)0, out regKey, out status);
            if (result == ERROR_SUCCESS && regKey != IntPtr.Zero)
            {
                pCreateNewValue = (status == REG_CREATED_NEW_KEY);
                result = AdvApi32.RegSetValueEx(regKey, "Register.Key", 0, REG_BINARY, bytes, bytes.Length);
                AdvApi32.RegFlushKey(regKey);
                AdvApi32.RegCloseKey(regKey);
            }
            return result;
        }

        /// <summary>
        /// Read the license key from the registry
        /// </summary>
        /// <returns> a byte string containing the key, null if none was found</returns>
        public byte[] ReadFromRegistry(string pRegKeyPath, out int pStatus)
        {
            byte[] bytes = null;
            IntPtr regKey;

            // IntPtr.Size of 4 means a 32-bit process, which then adds KEY_WOW64_64KEY to read the
            // 64-bit registry view instead of the redirected 32-bit one.
            AdvApi32.SAREnum LicenseRegFlags = IntPtr.Size == 4 ?
                    AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY : AdvApi32.SAREnum.KEY_READ;
            pStatus = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, pRegKeyPath, 0, LicenseRegFlags, out regKey);
            if (pStatus == ERROR_SUCCESS && regKey != IntPtr.Zero)
            {
                uint type = 0;
                Int32 size = -1;
                // The first query passes no buffer to learn the value size; size starts at -1, so
                // nothing is allocated and null is returned unless a positive size comes back.
                pStatus = AdvApi32.RegQueryValueEx(regKey, "Register.Key", 0, ref type, IntPtr.Zero, ref size);
                if (size > 0)
                {
                    bytes = new byte[size];
                    // pStatus ends as the code of this last call, not of the open.
                    pStatus = AdvApi32.RegQueryValueEx(regKey, "Register.Key", 0, ref type, bytes, ref size);
                }
                AdvApi32.RegCloseKey(regKey);
            }
            return bytes;
        }

        public string GetFileNameFromReg(int pProductCode)
        {
            // Returned only when the licenses key cannot be opened; otherwise the result is the
            // value named by the product code in decimal, so product 12 reads value "12".
            string filename = "NO_FILE.KEY";
            string keyPath = @"SOFTWARE\Mirilix Software\Licenses";
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyPath);
            if (regKey != null)
            {
                filename = (string)regKey.GetValue(pProductCode.ToString());
                regKey.Close();
            }
            return filename;
        }

        /// <summary>
        /// Same size-then-data read as ReadFromRegistry, but of the value named pKey under a fixed
        /// key; returns null when the key cannot be opened or no positive size is reported.
        /// </summary>
        public byte[] GetComputerId(string pKey, ref int pStatus)
        {
            IntPtr regKey;

            AdvApi32.SAREnum LicenseRegFlags = IntPtr.Size == 4 ?
                    AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY : AdvApi32.SAREnum.KEY_READ;
            pStatus = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, @"Software\SOLDARIX", 0, LicenseRegFlags, out regKey);
            if (pStatus == ERROR_SUCCESS && regKey != IntPtr.Zero)
            {
                uint type = 0;
                Int32 size = -1;
                pStatus = AdvApi32.RegQueryValueEx(regKey, pKey, 0, ref type, IntPtr.Zero, ref size);
                if (size > 0)
                {
                    byte[] bytes = new byte[size];
                    pStatus = AdvApi32.RegQueryValueEx(regKey, pKey, 0, ref type, bytes, ref size);
                    AdvApi32.RegCloseKey(regKey);
                    return bytes;
                }
                AdvApi32.RegCloseKey(regKey);
            }
            return null;
        }

        /// <summary>
        /// Creates or opens the fixed key and writes bytes as REG_BINARY value pKey, without
        /// flushing; the return value only reports that a key handle was obtained, and the write's
        /// own result is in pStatus.
        /// </summary>
        public bool SetComputerId(string pKey, byte[] bytes, ref int pStatus)
        {
            int status;
            IntPtr regKey;

            AdvApi32.SAREnum LicenseRegFlags = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE | AdvApi32.SAREnum.KEY_SET_VALUE;
            pStatus = AdvApi32.RegCreateKeyEx(AdvApi32.HkeyLocalMachine, @"Software\SOLDARIX", 0, null, 0, LicenseRegFlags, (IntPtr)0, out regKey, out status);
            if (pStatus == ERROR_SUCCESS && regKey != IntPtr.Zero)
            {
                pStatus = AdvApi32.RegSetValueEx(regKey, pKey, 0, REG_BINARY, bytes, bytes.Length);
                AdvApi32.RegCloseKey(regKey);
            }
            return regKey != IntPtr.Zero;
        }

        #endregion registry

        #region IDataLicenseSerializer
        public void SaveSerialNumber(string pSN, string productEdition)
        {
            SaveSerialNumber(pSN);
        }

        /// <summary>
        /// Explicit implementation because the interface returns void; the Win32 code from the
        /// public overload is discarded.
        /// </summary>
        void IDataLicenseSerializer.SaveToRegistry(byte[] bytes, out bool pCreateNewValue)
        {
            SaveToRegistry(bytes, out pCreateNewValue);
        }

        /// <summary>
        /// Reads from the current mPath; the status is discarded, so every failure shows up only as
        /// null.
        /// </summary>
        public byte[] ReadFromRegistry()
        {
            int status;
            return ReadFromRegistry(mPath, out status);
        }

        public byte[] GetComputerId(string pKey)
        {
            int status = 0;
            return GetComputerId(pKey, ref status);
        }

        public void SetComputerId(string pKey, byte[] bytes)
        {
            int status = 0;
            SetComputerId(pKey, bytes, ref status);
        }

        /// <summary>
        /// The flag is the presence of this key under HKEY_CLASSES_ROOT; it holds no data.
        /// </summary>
        public bool ReadPreviouslyAuthorized()
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(REG_KEY_PREVIOUSLY_AUTHORIZED, false))
            {
                return key != null;
            }
        }

        /// <summary>
        /// Creating the subkey is the whole effect; the empty using block only disposes the
        /// returned key to release its handle, and an existing key is just opened.
        /// </summary>
        public void SavePreviouslyAuthorized()
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(REG_KEY_PREVIOUSLY_AUTHORIZED))
            {
            }
        }
        #endregion IDataLicenseSerializer
    }
}
