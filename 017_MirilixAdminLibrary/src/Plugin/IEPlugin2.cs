using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Mirilix.Admin.Library.Plugin
{
    public static class IEPlugin2
    {
        private const string MirilixIEADe_CLSID_2016 = @"{5296D3FC-6847-4792-B479-EEACDD957AC6}";
        private const string MirilixIEADe_CLSID_FMT = @"{{5296D3FC-6847-4792-B479-EEACDD95{0}}}";
        private const string MirilixIEADe_CLSID_VU_2016 = @"{8D22E2E3-03CC-4C36-B43F-05F649ED9F54}";
        private const string MirilixIEADe_CLSID_SubPathRoot = "Software\\Classes";
        private const string MirilixIEADe_CLSID_EnabledPath = "MIME\\Database\\Content Type\\application/pdf";
        private const string AttachmentExecuteRegistryKeyPath = @"Software\Microsoft\Windows\Shell\AttachmentExecute\{0002DF01-0000-0000-C000-000000000046}";
        private const string AttachmentExecuteRegistryKeyValueName = "MirilixIEADe.MirilixIEADe.2021.1";
        private const string AttachmentExecuteRegistryKeyValueNameVu = "MirilixIEADe.MirilixIEADe.Vu.1";
        private const string OldSubKeyName = "OLD_CLSID";
        private const string ProgidValue = "Progid";
        private const string OldProgidValue = "Progid_old";
        private const string userChoiceSubKeyPath = "SOFTWARE\\Microsoft\\Windows\\Shell\\Associations\\MIMEAssociations\\application/pdf\\UserChoice";

        public static Regex IEPluginTempDirNamePattern = new Regex(
            @"BBBrowserPluginTmpDir_\d*"
            );

        /// <summary>
        /// The CLSID depends on the dominant installed Revu. 2016 uses its fixed CLSID; other
        /// versions fill in the last group of the format from the year.
        /// </summary>
        static string sMirilixIEADe_CLSID
        {
            get
            {
                string strRevu = AdminManager.DominantRevuVersion;
                if (strRevu == "2016")
                {
                    return MirilixIEADe_CLSID_2016;
                }
                else
                {
                    return string.Format(MirilixIEADe_CLSID_FMT, AdminManager.DominantRevuYear);
                }
            }
        }

        /// <summary>
        /// Tests if the IE PDF shim is installed on the local computer
        /// </summary>
        /// <returns>True if installed</returns>
        public static bool IsShimInstalled()
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(MirilixIEADe_CLSID_SubPathRoot + "\\CLSID\\" + sMirilixIEADe_CLSID);
                return key != null;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Tests if the IE PDF Shim is enabled.  This is really only needed in Crazy mode.
        /// Analysis : Even though this reads a global HKLM setting, the methods USED to ENABLE the
        /// shim are run on a user by user basis.  AS SUCH ... this result can only beok when using elevated privilages.
        /// </summary>
        /// <returns></returns>
        public static bool IsShimEnabled()
        {
            string regSubPath = string.Format("{0}\\{1}", MirilixIEADe_CLSID_SubPathRoot, MirilixIEADe_CLSID_EnabledPath);
            bool keyExists = false;
            bool ret = false;
            // keyExists is always false at this point, so the lookup always runs.
            if (!keyExists)
            {
                ret = DoesValueMatchRegistryKey(Registry.LocalMachine, regSubPath, sMirilixIEADe_CLSID, "CLSID", out keyExists);
            }
            EnableShim(ret);
            return ret;
        }

        /// <summary>
        /// Enables or disables the specified registry key path in the root registry key.
        /// </summary>
        /// <param name="enable">Turn on or off</param>
        public static void EnableShim(bool enable)
        {
            // Get all the users on the machine and iterate through the registry replacing the 
            // MIME/Database/Content Type/application/pdf key info (update or restore the original)
            string[] rgSubkeys = null;
            try
            {
                rgSubkeys = Registry.Users.GetSubKeyNames();
                foreach (string subkey in rgSubkeys)
                {
                    // A hive that cannot be opened is logged and skipped; the remaining users
                    // are still processed.
                    try
                    {
                        RegistryKey key = Registry.Users.OpenSubKey(subkey, true);
                        if (enable)
                        {
                            AddAttachmentExecuteRegistryKey(key);
                        }

                        key.Close();
                    }
                    catch (Exception e)
                    {
                        AdminManager.log.Err("EnableShim", null, e);
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("EnableShim", null, e);
            }

            string regSubPath = string.Format("{0}\\{1}", MirilixIEADe_CLSID_SubPathRoot, MirilixIEADe_CLSID_EnabledPath);
            if (enable)
            {
                try
                {
                    foreach (string subkey in rgSubkeys)
                    {
                        try
                        {
                            RegistryKey key = Registry.Users.OpenSubKey(subkey, true);
                            AddRegistryKeyValue(key, regSubPath);
                            key.Close();
                        }
                        catch (Exception e)
                        {
                            AdminManager.log.Err("EnableShim", null, e);
                        }
                    }
                }
                catch (Exception e)
                {
                    AdminManager.log.Err("EnableShim", null, e);
                }

                // Also change it from the Local Machine (HKLM) key
                AddRegistryKeyValue(Registry.LocalMachine, regSubPath);

                // read header
                RegistryKey srcKey = null;
                RegistryKey dstKey = null;
                try
                {
                    srcKey = Registry.LocalMachine.OpenSubKey(regSubPath, false);
                    if (srcKey != null)
                    {
                        string oldClsId = (string)srcKey.GetValue(IEPlugin2.OldSubKeyName);
                        // The HKLM backup CLSID is copied to each user only where the user has no
                        // backup yet, so an earlier backup is never overwritten.
                        if (!string.IsNullOrEmpty(oldClsId))
                        {
                            if (rgSubkeys != null)
                            {
                                try
                                {
                                    // update header to all users
                                    foreach (string subkey in rgSubkeys)
                                    {
                                        try
                                        {
                                            dstKey = Registry.Users.OpenSubKey(subkey, true);
                                            if (dstKey != null)
                                            {
                                                object oldValue = dstKey.GetValue(IEPlugin2.OldSubKeyName);
                                                if (string.IsNullOrEmpty((string)oldValue))
                                                {
                                                    dstKey.SetValue(IEPlugin2.OldSubKeyName, oldClsId);
                                                }
                                                dstKey.Close();
                                                dstKey = null;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            AdminManager.log.Err("EnableShim", null, e);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    AdminManager.log.Err("EnableShim", null, e);
                                }
                            }
                        }
                    }

                    // UserChoice Key
                    RegistryKey userChoiceKey = Registry.CurrentUser.OpenSubKey(userChoiceSubKeyPath, true);
                    if (userChoiceKey != null)
                    {
                        object progidValue = userChoiceKey.GetValue(ProgidValue);
                        if (progidValue != null)
                        {
                            userChoiceKey.SetValue(OldProgidValue, progidValue);
                            userChoiceKey.DeleteValue(ProgidValue);
                        }
                        userChoiceKey.Close();
                    }
                    return;
                }
                catch (Exception e)
                {
                    AdminManager.log.Err("EnableShim", null, e);
                }
                finally
                {
                    if (dstKey != null)
                    {
                        dstKey.Close();
                    }

                    if (srcKey != null)
                    {
                        srcKey.Close();
                    }
                }

                return;
            }

            // Restore each user's key
            if (rgSubkeys != null)
            {
                foreach (string subkey in rgSubkeys)
                {
                    try
                    {
                        RegistryKey key = Registry.Users.OpenSubKey(subkey, true);
                        if (key != null)
                        {
                            RestoreRegistryKeyValue(key, regSubPath);
                            key.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        AdminManager.log.Err("EnableShim", null, e);
                    }
                }
            }

            // Restore from the Local Machine key
            RestoreRegistryKeyValue(Registry.LocalMachine, regSubPath);
        }

        /// <summary>
        /// Attempt to restore the UserChoice Key
        /// </summary>
        /// <param name="rootKey"></param>
        /// <returns></returns>
        private static void RestoreUserChoiceKeyValue(RegistryKey rootKey)
        {
            RegistryKey key = rootKey.OpenSubKey(userChoiceSubKeyPath, true);
            if (key != null)
            {
                object oldProgid = key.GetValue(OldProgidValue);
                if (oldProgid != null)
                {
                    key.SetValue(ProgidValue, oldProgid);
                    key.DeleteValue(OldProgidValue);
                }
                key.Close();
            }

            return;
        }

        /// <summary>
        /// Attempt to create the IEADe Registry Key and value
        /// </summary>
        /// <param name="rootkey">Pass in a user for the base registry check</param>
        /// <returns></returns>
        private static void AddAttachmentExecuteRegistryKey(RegistryKey rootkey)
        {
            RegistryKey key = null;
            try
            {
                // Crafting the value name (should be the 2021.1 for IEADe)
                string valueName = IEPlugin2.AttachmentExecuteRegistryKeyValueName;

                key = rootkey.OpenSubKey(IEPlugin2.AttachmentExecuteRegistryKeyPath, false);
                if (key != null)
                {
                    foreach (string value in key.GetValueNames())
                    {
                        // If the value already exists, nothing is written.
                        if (value == valueName)
                        {
                            return;
                        }
                    }
                }

                RegistryKey createKey = rootkey.CreateSubKey(IEPlugin2.AttachmentExecuteRegistryKeyPath);
                if (createKey != null)
                {
                    // The value name alone is the marker; an empty binary payload is stored.
                    byte[] empty = new byte[0];
                    createKey.SetValue(valueName, empty, RegistryValueKind.Binary);
                    createKey.Close();
                }

                return;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
            return;
        }

        /// <summary>
        /// Helper function to confirm the register key matches the expected value
        /// </summary>
        /// <param name="rootKey">Pass in that this should open relative to the rootKey.  But also assumes that the registry user is holding it.</param>
        /// <param name="subPath">Registry key path</param>
        /// <param name="matchingValue">Value to match</param>
        /// <returns></returns>
        private static bool DoesValueMatchRegistryKey(RegistryKey rootKey, string subPath, string matchingValue, string stringValueName, out bool keyExists)
        {
            keyExists = false;
            RegistryKey key = null;

            try
            {
                key = rootKey.OpenSubKey(subPath);
                string value = null;
                if (key != null)
                {
                    value = (string)key.GetValue(stringValueName);
                }
                keyExists = value != null;
                // The key is read a second time here. Returns false if the key or the value is
                // missing.
                return key == null ? false : matchingValue == (string)key.GetValue(stringValueName);
            }
            catch (Exception) { }
            finally
            {
                if (key != null)
                    key.Close();
            }
            return false;
        }

        /// <summary>
        /// Private helper to add the new value to the registry key
        /// </summary>
        /// <param name="subPath">Sub path to open and add the stringValueName to</param>
        private static bool AddRegistryKeyValue(RegistryKey rootKey, string subPath)
        {
            RegistryKey key = null;
            try
            {
                key = rootKey.OpenSubKey(subPath, true);
                if (key == null)
                {
                    key = rootKey.CreateSubKey(subPath);
                    // key still null after trying to create: Maintain Elevated UAC permissions
                    if (key == null)
                    {
                        return false;
                    }
                }

                key.SetValue("Extension", ".pdf");
                string old_clsid = (string)key.GetValue("CLSID");    // Backup old value in the registry

                // The existing CLSID is backed up only when it belongs to another handler. This
                // keeps repeated enables from replacing the backup with this shim's own CLSID.
                if (!String.IsNullOrEmpty(old_clsid))
                {
                    if (sMirilixIEADe_CLSID != old_clsid)
                    {
                        key.SetValue(IEPlugin2.OldSubKeyName, old_clsid);
                    }
                }

                key.SetValue("CLSID", IEPlugin2.sMirilixIEADe_CLSID);

                return true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err("AddRegistryKeyValue", null, e);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Private helper to restore the old value(or remove it) to the registry key
        /// </summary>
        /// <param name="subPath">Sub path to open</param>
        /// <returns></returns>
        private static bool RestoreRegistryKeyValue(RegistryKey rootKey, string subPath)
        {
            RegistryKey key = null;
            try
            {
                key = rootKey.OpenSubKey(subPath, true);
                if (key == null)
                {
                    return false;
                }

                string old_clsid = string.Empty;
                object value = key.GetValue(IEPlugin2.OldSubKeyName);
                if (value != null)
                {
                    old_clsid = (string)value;
                }

                string crnt_clsid = (string)key.GetValue("CLSID");
                // Only rolls back when this shim is still registered; another handler's CLSID is
                // left alone.
                if (sMirilixIEADe_CLSID == crnt_clsid)
                {
                    if (String.IsNullOrEmpty(old_clsid))
                    {
                        // delete if crnt_clsid == new_clsid
                        key.DeleteValue("CLSID");
                        key.DeleteValue("Extension");
                    }
                    else
                    {
                        key.SetValue("CLSID", old_clsid);
                    }

                    // The backup value is removed if it exists.
                    key.DeleteValue(IEPlugin2.OldSubKeyName, false);
                }

                IEPlugin2.RestoreUserChoiceKeyValue(rootKey);

                return true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err("RestoreRegistryKeyValue", null, e);
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
            return false;
        }

    }
}
