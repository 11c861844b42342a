/*
 * Registers, detects and removes a handler for the application/pdf content type in the Windows
 * registry by writing a version-dependent CLSID under the MIME database key. It writes this under
 * HKLM and under either HKCU or, when running as SYSTEM, every subkey of HKEY_USERS.
 * AddRegistryKeyValue saves a foreign CLSID in OLD_CLSID before overwriting it, and
 * RestoreRegistryKeyValue puts that saved value back, so enabling and disabling work as a pair.
 * While enabling, EnableShim also adds an AttachmentExecute marker value and moves the UserChoice
 * Progid aside; disabling moves it back where the root key allows. IsShimEnabled both reports the
 * current state and reapplies it through EnableShim.
 */
using Mirilix.Windows.Utilities;
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;

namespace Mirilix.Admin.Library.Plugin
{
    public static class IEPlugin2
    {
        /// <summary>
        /// Fixed CLSID used when the dominant version is exactly "2016"; any other version goes
        /// through the format string below.
        /// </summary>
        private const string MirilixIEADe_CLSID_2016 = "{5296D3FC-6847-4792-B479-EEACDD957AC6}";
        /// <summary>
        /// Doubled braces are literal in string.Format, so a version of "2019" yields
        /// "{5296D3FC-6847-4792-B479-EEACDD952019}", with the version text filling the end of the
        /// last group.
        /// </summary>
        private const string MirilixIEADe_CLSID_FMT = "{{5296D3FC-6847-4792-B479-EEACDD95{0}}}";
        private const string MirilixIEADe_CLSID_VU_2016 = "{8D22E2E3-03CC-4C36-B43F-05F649ED9F54}";
        private const string MirilixIEADe_CLSID_SubPathRoot = @"Software\Classes";
        private const string MirilixIEADe_CLSID_EnabledPath = @"MIME\Database\Content Type\application/pdf";
        /// <summary>
        /// Path, relative to a user root, where AddAttachmentExecuteRegistryKey records its value
        /// name.
        /// </summary>
        private const string AttachmentExecuteRegistryKeyPath = @"Software\Microsoft\Windows\Shell\AttachmentExecute\{0002DF01-0000-0000-C000-000000000046}";
        private const string AttachmentExecuteRegistryKeyValueName = "MirilixIEADe.MirilixIEADe.2019.0";
        private const string AttachmentExecuteRegistryKeyValueNameVu = "MirilixIEADe.MirilixIEADe.Vu.1";
        /// <summary>
        /// Value name holding the CLSID that the shim displaced, so RestoreRegistryKeyValue can put
        /// it back.
        /// </summary>
        private const string OldSubKeyName = "OLD_CLSID";
        /// <summary>
        /// Progid is renamed to Progid_old while enabling and renamed back by
        /// RestoreUserChoiceKeyValue.
        /// </summary>
        private const string ProgidValue = "Progid";
        private const string OldProgidValue = "Progid_old";

        private const string userChoiceSubKeyPath = @"SOFTWARE\Microsoft\Windows\Shell\Associations\MIMEAssociations\application/pdf\UserChoice";

        /// <summary>
        /// Recomputed from AdminManager on every access, so each read, write and comparison below
        /// uses the CLSID for the version that is current at that moment.
        /// </summary>
        private static string sMirilixIEADe_CLSID
        {
            get
            {
                string sAdminManagerVersion = AdminManager.DominantRevuVersion;
                if (sAdminManagerVersion == "2016")
                {
                    return MirilixIEADe_CLSID_2016;
                }
                else
                {
                    return string.Format(MirilixIEADe_CLSID_FMT, AdminManager.DominantRevuVersion);                    
                }
            }
        }

        /// <summary>
        /// Only checks that the CLSID key exists under HKLM\Software\Classes\CLSID, not its
        /// contents; any error is logged and reported as not installed.
        /// </summary>
        public static bool IsShimInstalled()
        {
            RegistryKey oKey = null;
            try
            {
                oKey = Registry.LocalMachine.OpenSubKey(string.Format(@"{0}\CLSID\{1}", MirilixIEADe_CLSID_SubPathRoot, sMirilixIEADe_CLSID));
                return oKey != null;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                if (oKey != null) oKey.Close();
            }
        }

        /// <summary>
        /// Reports whether application/pdf maps to the shim's CLSID, preferring the current user's
        /// hive, then passes that result to EnableShim, so every check also writes or removes the
        /// registration to match.
        /// </summary>
        public static bool IsShimEnabled()
        {
            string sSubPath = string.Format(@"{0}\{1}", MirilixIEADe_CLSID_SubPathRoot, MirilixIEADe_CLSID_EnabledPath);
            bool bIsKeyPresentHkcu = false;
            bool bIsKeyPresentHklm = false;
            bool bContains = false;

            // When running as SYSTEM the per-user lookup is skipped and only HKLM decides.
            if (!EnvironmentUtil.IsUserSYSTEM)
            {
                bContains = DoesValueMatchRegistryKey(Registry.CurrentUser, sSubPath, sMirilixIEADe_CLSID, "CLSID", out bIsKeyPresentHkcu);
            }

            // HKLM is read only when HKCU has no CLSID value at all; a HKCU CLSID naming another
            // handler gives false without consulting HKLM.
            if (!bIsKeyPresentHkcu)
            {
                bContains = DoesValueMatchRegistryKey(Registry.LocalMachine, sSubPath, sMirilixIEADe_CLSID, "CLSID", out bIsKeyPresentHklm);
            }

            EnableShim(bContains);
            return bContains;
        }

        /// <summary>
        /// As SYSTEM it walks every subkey of HKEY_USERS, otherwise it uses HKCU; HKLM is written
        /// in both cases. Errors are logged per hive, so one failing hive does not stop the others.
        /// </summary>
        public static void EnableShim(bool enable)
        {
            string[] usrSubKeyNames = null;

            if (EnvironmentUtil.IsUserSYSTEM)
            {
                try
                {
                    // Reused by the MIME step and the OLD_CLSID copy below; it stays null if this
                    // enumeration throws.
                    usrSubKeyNames = Registry.Users.GetSubKeyNames();

                    foreach (string sSubkeyName in usrSubKeyNames)
                    {
                        try
                        {
                            RegistryKey regKey = Registry.Users.OpenSubKey(sSubkeyName, true);

                            // The attachment marker is only ever added here; disabling does not
                            // remove it.
                            if (enable)
                            {
                                AddAttachmentExecuteRegistryKey(regKey);
                            }

                            regKey.Close();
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
            else if (enable)
            {
                AddAttachmentExecuteRegistryKey(Registry.CurrentUser);
            }

            // Resolves to Software\Classes\MIME\Database\Content Type\application/pdf and is used
            // relative to every root.
            string sSubKeyPath = string.Format(@"{0}\{1}", MirilixIEADe_CLSID_SubPathRoot, MirilixIEADe_CLSID_EnabledPath);

            if (enable)
            {
                if (EnvironmentUtil.IsUserSYSTEM)
                {
                    try
                    {
                        foreach (string sSubkeyName in usrSubKeyNames)
                        {
                            try
                            {
                                RegistryKey regKey = Registry.Users.OpenSubKey(sSubkeyName, true);

                                if (enable)
                                {
                                    // Each user hive gets the shim CLSID, with any previous
                                    // handler saved in OLD_CLSID.
                                    AddRegistryKeyValue(regKey, sSubKeyPath);
                                }
                                else
                                {
                                    RestoreRegistryKeyValue(regKey, sSubKeyPath);
                                }

                                regKey.Close();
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
                else
                {
                    AddRegistryKeyValue(Registry.CurrentUser, sSubKeyPath);
                }

                // HKLM is written after the user hives, so the machine-wide entry also points at
                // the shim.
                AddRegistryKeyValue(Registry.LocalMachine, sSubKeyPath);

                RegistryKey localHklmSubKey = null;
                RegistryKey localHkcuSubKey = null;
                try
                {
                    localHklmSubKey = Registry.LocalMachine.OpenSubKey(sSubKeyPath, false);
                    if (localHklmSubKey != null)
                    {
                        // A foreign handler saved under HKLM is copied into each user key that has
                        // no saved value of its own, so a later restore in that hive puts back the
                        // machine's former handler instead of deleting the entry.
                        string sOldCLSID = (string)localHklmSubKey.GetValue(OldSubKeyName);
                        if (!string.IsNullOrEmpty(sOldCLSID))
                        {
                            if (EnvironmentUtil.IsUserSYSTEM)
                            {
                                try
                                {
                                    foreach (string sSubKeyName in usrSubKeyNames)
                                    {
                                        // Each user key is closed and nulled inside the loop, so
                                        // the finally block only closes a key left open by an
                                        // exception.
                                        localHkcuSubKey = Registry.Users.OpenSubKey(sSubKeyName + @"\" + sSubKeyPath, true);

                                        if (localHkcuSubKey != null)
                                        {
                                            object oExists = localHkcuSubKey.GetValue(OldSubKeyName);
                                            if (string.IsNullOrEmpty((string)oExists))
                                            {
                                                localHkcuSubKey.SetValue(OldSubKeyName, sOldCLSID);
                                            }
                                            localHkcuSubKey.Close();
                                            localHkcuSubKey = null;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    AdminManager.log.Err("EnableShim", null, e);
                                }
                            }
                            else
                            {
                                localHkcuSubKey = Registry.CurrentUser.OpenSubKey(sSubKeyPath, true);
                                if (localHkcuSubKey != null)
                                {
                                    object oExists = localHkcuSubKey.GetValue(OldSubKeyName);
                                    if (string.IsNullOrEmpty((string)oExists))
                                    {
                                        localHkcuSubKey.SetValue(OldSubKeyName, sOldCLSID);
                                    }
                                }
                            }
                        }
                    }
                    // Only the calling process's HKCU UserChoice is touched, even as SYSTEM;
                    // copying Progid to Progid_old and deleting it clears the explicit choice for
                    // application/pdf while enabled.
                    RegistryKey userHkcuSubKey = Registry.CurrentUser.OpenSubKey(userChoiceSubKeyPath, true);
                    if (userHkcuSubKey != null)
                    {
                        object oProgidValue = userHkcuSubKey.GetValue(ProgidValue);
                        if (oProgidValue != null)
                        {
                            userHkcuSubKey.SetValue(OldProgidValue, oProgidValue);
                            userHkcuSubKey.DeleteValue(ProgidValue);
                        }
                        userHkcuSubKey.Close();
                    }
                    // Enabling ends here; everything after the if block runs only when disabling.
                    return;
                }
                catch (Exception e)
                {
                    AdminManager.log.Err("EnableShim", null, e);
                    return ;
                }
                finally
                {
                    if (localHkcuSubKey != null) localHkcuSubKey.Close();
                    if (localHklmSubKey != null) localHklmSubKey.Close();
                }
            }

            // if we're disabling, remove all traces of the plugin
            if (!EnvironmentUtil.IsUserSYSTEM)
            {
                // Restoration goes through the user hives first and HKLM last, the same order used
                // when enabling.
                RestoreRegistryKeyValue(Registry.CurrentUser, sSubKeyPath);
            }
            else if (usrSubKeyNames != null)
            {
                foreach (string sSubkeyName in usrSubKeyNames)
                {
                    // HKEY_USERS is passed as the root with the hive name prefixed to the path, so
                    // RestoreUserChoiceKeyValue then looks for UserChoice directly under
                    // HKEY_USERS.
                    RestoreRegistryKeyValue(Registry.Users, sSubkeyName + @"\" + sSubKeyPath);
                }
            }
            RestoreRegistryKeyValue(Registry.LocalMachine, sSubKeyPath);
        }

        /// <summary>
        /// Reverses the Progid move by copying Progid_old back to Progid and deleting Progid_old;
        /// nothing changes when the key or Progid_old is absent. The UserChoice path is opened
        /// relative to the given root.
        /// </summary>
        private static void RestoreUserChoiceKeyValue(RegistryKey rootKey)
        {
            RegistryKey userChoiceSubKey = rootKey.OpenSubKey(userChoiceSubKeyPath, true);
            if (userChoiceSubKey != null)
            {
                object oOldProgidValue = userChoiceSubKey.GetValue(OldProgidValue);
                if (oOldProgidValue != null)
                {
                    userChoiceSubKey.SetValue(ProgidValue, oOldProgidValue);
                    userChoiceSubKey.DeleteValue(OldProgidValue);
                }
                userChoiceSubKey.Close();
            }
        }

        /// <summary>
        /// Ensures the AttachmentExecute key under the given root holds a value named after the
        /// shim's ProgID; an existing value is left as it is, and exceptions are swallowed without
        /// logging.
        /// </summary>
        private static void AddAttachmentExecuteRegistryKey(RegistryKey rootkey)
        {
            RegistryKey oAttachmentExecuteSubKey = null;

            try
            {
                string sValueName = AttachmentExecuteRegistryKeyValueName;

                oAttachmentExecuteSubKey = rootkey.OpenSubKey(AttachmentExecuteRegistryKeyPath, false);
                if (oAttachmentExecuteSubKey != null)
                {
                    // Uses an exact, case-sensitive comparison of value names.
                    foreach (string sValue in oAttachmentExecuteSubKey.GetValueNames())
                    {
                        if (sValue == sValueName)
                        {
                            // The registry key and value already exist, so we don't need to do anything ;-)
                            return;
                        }
                    }
                }

                RegistryKey oSubKey = rootkey.CreateSubKey(AttachmentExecuteRegistryKeyPath);
                if (oSubKey != null)
                {
                    // The value carries no data, only a zero-length binary payload.
                    oSubKey.SetValue(sValueName, new byte[]{}, RegistryValueKind.Binary);
                    oSubKey.Close();
                }

                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (oAttachmentExecuteSubKey != null) oAttachmentExecuteSubKey.Close();
            }
        }

        /// <summary>
        /// Returns whether the string value stringValueName under subPath equals matchingValue.
        /// keyExists reports whether the value exists, not just the key, so a key without the value
        /// gives false. On error it returns false, and keyExists keeps whatever it was last set to.
        /// </summary>
        private static bool DoesValueMatchRegistryKey(RegistryKey rootKey, string subPath, string matchingValue, string stringValueName, out bool keyExists)
        {
            keyExists = false;
            RegistryKey oSubKey = null;
            try
            {
                oSubKey = rootKey.OpenSubKey(subPath);

                string sValue = null;
                if (oSubKey != null)
                {
                    // A non-string value makes this cast throw, which lands in the empty catch and
                    // yields false.
                    sValue = (string)oSubKey.GetValue(stringValueName);
                }

                keyExists = (sValue != null);

                if (oSubKey == null) return false;

                // The value is read a second time for the comparison; a missing value is null and
                // never equals a CLSID string.
                return matchingValue == (string)oSubKey.GetValue(stringValueName);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (oSubKey != null) oSubKey.Close();
            }
            return false;
        }

        /// <summary>
        /// Points the content-type key under rootKey at the shim by creating the key if needed and
        /// setting Extension to .pdf and CLSID to the shim's CLSID. Returns false if the key cannot
        /// be created or an error is logged.
        /// </summary>
        private static bool AddRegistryKeyValue(RegistryKey rootKey, string subPath)
        {
            RegistryKey oSubKey = null;

            try
            {
                oSubKey = rootKey.OpenSubKey(subPath, true);
                if (oSubKey == null)
                {
                    oSubKey = rootKey.CreateSubKey(subPath);
                    if (oSubKey == null) return false;
                }

                oSubKey.SetValue("Extension", ".pdf");

                string sOldClsidValue = (string)oSubKey.GetValue("CLSID");
                // Example: with CLSID {A} present, OLD_CLSID becomes {A} and CLSID becomes the
                // shim's. A second call sees the shim's own CLSID and leaves OLD_CLSID as {A}, so
                // repeated enabling keeps the original handler.
                if (!string.IsNullOrEmpty(sOldClsidValue) && sMirilixIEADe_CLSID != sOldClsidValue)
                {
                    oSubKey.SetValue(OldSubKeyName, sOldClsidValue);
                }
                oSubKey.SetValue("CLSID", sMirilixIEADe_CLSID);
                return true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err("AddRegistryKeyValue", null, e);
            }
            finally
            {
                if (oSubKey != null) oSubKey.Close();
            }

            return false;
        }

        /// <summary>
        /// Undoes AddRegistryKeyValue only when the key still names the shim: it puts back a saved
        /// OLD_CLSID, or deletes CLSID and Extension if none was saved. A foreign CLSID is left
        /// alone. Returns false if the key is missing or an error occurred.
        /// </summary>
        private static bool RestoreRegistryKeyValue(RegistryKey rootKey, string subPath)
        {
            RegistryKey oSubKey = null;

            try
            {
                oSubKey = rootKey.OpenSubKey(subPath, true);
                if (oSubKey == null) return false;

                string sStaleKey = string.Empty;

                object oOldSubKeyNameValue = oSubKey.GetValue(OldSubKeyName);
                if (oOldSubKeyNameValue != null)
                {
                    sStaleKey = (string)oOldSubKeyNameValue;
                }

                string sClsid = (string)oSubKey.GetValue("CLSID");
                if (sMirilixIEADe_CLSID == sClsid)
                {
                    if (string.IsNullOrEmpty(sStaleKey))
                    {
                        // DeleteValue throws when a value is missing, so a key lacking Extension
                        // ends in the catch, gets logged, returns false and skips both the
                        // OLD_CLSID cleanup and the UserChoice restore.
                        oSubKey.DeleteValue("CLSID");
                        oSubKey.DeleteValue("Extension");
                    }
                    else
                    {
                        oSubKey.SetValue("CLSID", sStaleKey);
                    }

                    // Passing false stops DeleteValue from throwing when OLD_CLSID is absent.
                    oSubKey.DeleteValue(OldSubKeyName, false);
                }
                // Runs whether or not the CLSID matched the shim's.
                RestoreUserChoiceKeyValue(rootKey);
                return true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err("RestoreRegistryKeyValue", null, e);
            }
            finally
            {
                if (oSubKey != null) oSubKey.Close();
            }

            return false;
        }
        /// <summary>
        /// The pattern is unanchored, so it matches the prefix followed by zero or more digits
        /// anywhere in a name, including names with other text before or after it.
        /// </summary>
        public static Regex IEPluginTempDirNamePattern = new Regex(@"BBBrowserPluginTmpDir_\d*"); 
    }
}
