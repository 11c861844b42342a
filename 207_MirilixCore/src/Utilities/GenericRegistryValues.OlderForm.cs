/*
 * Static helpers that read and write the application's Windows registry settings, split between
 * per-user values under HKEY_CURRENT_USER and machine-wide values under HKEY_LOCAL_MACHINE. They
 * cover language, debug logging, update and promo flags, the license serial, folders, and a few
 * operating-system and plugin presence checks. Most accessors wrap each registry call in
 * try/catch, log through the shared static Logger and return a fixed default, so callers rarely
 * see exceptions. Writers for numbers and strings delete the value on zero or empty input through
 * DeleteValueInKey, which strips the hive prefix and hands off to a hive-specific delete helper.
 * Because the getters use the same default, a deleted value reads back the same as a stored zero
 * or empty string.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities
{
    public class GenericRegistryValues
    {
        #region Private Members

        /// <summary>
        /// Value name used for the language code under both the per-user and the machine-wide key,
        /// so the getter can fall back from one hive to the other.
        /// </summary>
        public const string REG_VALUE_LANGUAGE_SHORTCODE = "Language";
        
        #endregion
        #region Public Members

        /// <summary>
        /// Shared by every member here; each call uses the null-conditional operator, so while it
        /// is unset, errors are swallowed without being logged.
        /// </summary>
        public static ILogger Logger { get; set; }

        /// <summary>
        /// Resolves the UI language code in three steps: the per-user value, then the machine-wide
        /// value, then "en". A machine-wide result is copied into the per-user key, so later reads
        /// stop at the first step.
        /// </summary>
        public static string LangShortCodeSettingInReg
        {
            get
            {
                const string def = "en";
                var retVal = def;
                try
                {
                    var v = Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT, REG_VALUE_LANGUAGE_SHORTCODE, null);
                    if (v != null)
                    {
                        retVal = (string)v;
                    }
                    else
                    {
                        // Registry.GetValue returns null when the key itself is missing, even
                        // though a default is passed, so the ?? is needed to still end up with
                        // "en".
                        retVal = (string)Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_CURRENT, REG_VALUE_LANGUAGE_SHORTCODE, def) ?? def;
                        // Copies the resolved code into HKCU. If this write throws, the catch
                        // still returns the machine-wide code already held in retVal.
                        Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT, REG_VALUE_LANGUAGE_SHORTCODE, retVal,
                            RegistryValueKind.String);
                    }
                }
                catch (Exception e)
                {
                    // On failure the result is whatever retVal held at that point. For example, a
                    // per-user value stored as a DWORD makes the string cast throw, and "en" is
                    // returned.
                    Logger?.Err("GenericRegistryValues.LangShortCodeSettingInReg", null, e);
                }
                return retVal;
            }
            // Has no try/catch, so write failures reach the caller. Only HKCU is written, and that
            // value then takes precedence over HKLM on the next get.
            set
            {
                Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT, REG_VALUE_LANGUAGE_SHORTCODE, value,
                    RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Defaults to true. That default is kept both when the value is absent (GetValue returns
        /// the default 1) and when any exception is caught, such as a missing key giving null to
        /// the int unboxing.
        /// </summary>
        public static bool GetDebugLoggingFlag()
        {
            bool retVal = true;
            try
            {
                // The key path is built from the brand's ProductYear, so each product year keeps
                // its own flag. Only a stored 1 counts as enabled; 0 or any other integer gives
                // false.
                retVal = ((int)Registry.GetValue($"HKEY_CURRENT_USER\\Software\\Mirilix Software\\{UtilitiesFactory.Worker.GetBrand().ProductYear}\\", "DebugLogging", 1)) == 1;
            }
            catch (Exception e)
            {
                Logger?.Err("GenericRegistryValues.ExtendedDebuggingGet", null, e);
            }
            return retVal;
        }

        public static void SetDebugLoggingFlag(bool debugValue)
        {
            try
            {
                // Stored as a DWORD of 1 or 0, which is the type the getter's (int) cast expects.
                Registry.SetValue($"HKEY_CURRENT_USER\\Software\\Mirilix Software\\{UtilitiesFactory.Worker.GetBrand().ProductYear}\\", "DebugLogging", (debugValue ? 1 : 0), RegistryValueKind.DWord);
            }
            catch (Exception e)
            {
                Logger?.Err("GenericRegistryValues.ExtendedDebuggingSet", null, e);
            }
        }

        /// <summary>
        /// Reads the build number from the machine-wide key of the given product year. Null or
        /// empty input falls back to the brand's ProductYear.
        /// </summary>
        public static string GetRegistryRevuBuildNumber(string revuYear)
        {
            if (string.IsNullOrEmpty(revuYear))
            {
                revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
            }
            string retVal = "";
            try
            {
                // Gives "" when the value is missing. It gives null when the year's key does not
                // exist, because GetValue ignores the default in that case.
                retVal =
                    (string)
                        Registry.GetValue($"HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\{revuYear}\\",
                            "RevuBuildNo", "");
            }
            catch (Exception e)
            {
                Logger?.Err("GenericRegistryValues.GetRegistryRevuBuildNumber", null, e);
            }
            return retVal;
        }
        #endregion

        public static string GetHelpFolderPath
        {
            get
            {
                string retVal = "";
                try
                {
                    // Machine-wide value. It is "" when absent, null when the key is missing, and
                    // "" after a logged exception.
                    retVal = (string)Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_CURRENT, "HelpFolder", "");
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.GetHelpFolderPath", null, e);
                }
                return retVal;
            }
        }

        public static bool DisableStartupMode
        {
            get
            {
                bool retVal = false;
                try
                {
                    // Convert.ToInt32 turns a null from a missing key into 0 and parses numeric
                    // strings, so any nonzero stored number means true. For example, a DWORD 2
                    // gives true.
                    retVal = Convert.ToBoolean(Convert.ToInt32(Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "DisableStartupMode", 0)));
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.DisableStartupMode", "Determining if disabling startup mode", e);
                }
                return retVal;
            }
        }


        public static bool IsInAppUpdatesDisabled
        {
            get
            {
                bool retVal = false;
                try
                {
                    // Same 0/nonzero conversion as DisableStartupMode, but read from the
                    // machine-wide key. A per-user setting cannot turn in-app updates off.
                    retVal = Convert.ToBoolean(Convert.ToInt32(Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT, "DisableInAppUpdates", 0)));
                }
                catch (Exception e)
                {
                    Logger?.Err("GenericRegistryValues.IsInAppUpdatesDisabled", "Determining if In-App updates is disabled", e);
                }
                return retVal;
            }
        }

        public static string InAppUpdateVersionToSkip
        {
            get
            {
                string retVal = "";
                try
                {
                    retVal = (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateVersionToSkip", "");
                }
                catch (Exception e)
                {
                    Logger?.Err("InAppUpdateVersionToSkip", null, e);
                }
                return retVal;
            }
            set
            {
                try
                {
                    // Null or empty input removes the value rather than storing an empty string.
                    // The getter's "" default makes both cases read alike.
                    if (string.IsNullOrEmpty(value))
                    {
                        DeleteValueInKey(RegistryHive.CurrentUser, 
                            StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, 
                            "InAppUpdateVersionToSkip");
                    }
                    else
                    {
                        Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                            "InAppUpdateVersionToSkip", value, RegistryValueKind.String);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("InAppUpdtResumingFileOffsets", null, e);
                }
            }
        }

        public static string InAppUpdtResumingFileOffsets
        {
            get
            {
                string retVal = "";
                try
                {
                    // Stored as a plain string. Any parsing of the offsets is left to the caller.
                    retVal = (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateResuming", "");
                }
                catch (Exception e)
                {
                    Logger?.Err("InAppUpdtResumingFileOffsets", null, e);
                }
                return retVal;
            }
            set
            {
                try
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateResuming");
                    }
                    else
                    {
                        Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateResuming", value, RegistryValueKind.String);
                    }
                }
                catch (Exception e)
                {
                    Logger?.Err("InAppUpdtResumingFileOffsets", null, e);
                }
            }
        }

        //used to configure where Revu downloads from during an InAppUpgrade
        public static string InAppUpdateOverride
        {
            // Uses null as the default, so "no override configured", a missing key and a read
            // failure all return null rather than an empty string.
            get
            {
                try
                {
                    var val = Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateOverride",
                        null);
                    return (string)val;
                }
                catch (Exception e)
                {
                    Logger?.Err("InAppUpdateOverride", null, e);
                    return null;
                }
            }
        }

        public static bool InAppUpdateRedirect
        {
            get
            {
                try
                {
                    // The (int) cast expects a DWORD. A string value or a missing key throws
                    // inside the try and yields false.
                    var val = Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateRedirect",
                        0);

                    // Only positive values turn the redirect on; negative DWORDs count as off.
                    return (int) val > 0; //0 == false
                }
                catch (Exception e)
                {
                    Logger?.Err("InAppUpdateRedirect", null, e);
                    return false;
                }
            }
        }

        ////////////////////////////////////////
        // InAppUpdate skipping functionality //

        public static long PostponedUpdateTimeStamp
        {
            // Stored as a QWORD through SetCurrentUserValue. Assigning 0 deletes the value, and a
            // missing value reads back as 0.
            get { return GetCurrentUserValue("InAppUpdatePostponed"); }
            set { SetCurrentUserValue("InAppUpdatePostponed", value); }
        }

        /////////////////////////////////////////
        // RoverPromoDialog skipping functions //

        public static long RoverPromoTimeStamp
        {
            get { return GetCurrentUserValue("RoverPromoTimeStamp"); }
            set { SetCurrentUserValue("RoverPromoTimeStamp", value); }
        }

        /// <summary>
        /// An empty or missing stored string falls back to the translated default text. Assigning
        /// an empty string deletes the value, which restores that default.
        /// </summary>
        public static string RoverPromoHelpMenuText
        {
            get
            {
                var value = GetCurrentUserString("RoverPromoHelpMenuText");
                if (value.IsNullOrEmpty())
                {
                    value = CoreLoc.Translated.StrTryNewMirilixProducts;
                }
                return value;
            }
            set { SetCurrentUserString("RoverPromoHelpMenuText", value); }
        }

        public static bool IsRoverPromoEnabled
        {
            get
            {
                bool value = false;
                try
                {
                    // The stored flag is inverted: a missing or zero DisableRoverPromo means
                    // enabled. Any read failure leaves value false, so the promo is treated as
                    // disabled.
                    value = !Convert.ToBoolean(Convert.ToInt32(Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT, "DisableRoverPromo", 0)));
                }
                catch (Exception e)
                {
                    // Logs only the exception type name, as a warning rather than an error.
                    Logger?.Warn(nameof(GenericRegistryValues), $"Unable to read promo settings: {e.GetType().Name}");
                }
                return value;
            }
        }

        /// <summary>
        /// Returns false only when the key cannot be opened. Otherwise, including after a caught
        /// exception, it returns true.
        /// </summary>
        private static bool DeleteValueInHKCU(string keyName, string valueName)
        {

            try
            {
                // Opened writable because DeleteValue needs write access. A null result means the
                // key does not exist.
                var subkey = Registry.CurrentUser.OpenSubKey(keyName, true);
                if (subkey == null)
                {
                    return false;
                }
                // Passing false keeps DeleteValue from throwing when the value is already absent,
                // so repeated clears are harmless.
                subkey.DeleteValue(valueName, false);
                subkey.Close();
            }
            catch (Exception e)
            {
                Logger?.Err("DeleteValueInHKLM", null, e);
            }
            return true;
        }

        private static bool DeleteValueInHKLM(string keyName, string valueName)
        {
            try
            {
                var subkey = Registry.LocalMachine.OpenSubKey(keyName, true);
                if (subkey == null)
                {
                    return false;
                }
                // This overload throws when the value is absent. The catch logs it and the method
                // still returns true.
                subkey.DeleteValue(valueName);
                subkey.Close();

            }
            catch (Exception e)
            {
                Logger?.Err("DeleteValueInHKLM", null, e);
            }
            return true;

        }

        /// <summary>
        /// Expects a full path that starts with the hive name. The hive argument, not that prefix,
        /// picks the helper.
        /// </summary>
        private static bool DeleteValueInKey(RegistryHive hive, string keyName, string valueName)
        {
            //keyname will be something like:
            // "HKEY_CURRENT_USER\Software\Mirilix Software\11\Revu"
            //we want to break apart the hive (CURRENT_USER) and key (Software\Mirilix Software\11\Revu)
            var separatorIndex = keyName.IndexOf('\\');
            // When there is no backslash, IndexOf gives -1 and Substring(0) keeps the whole string
            // as the key name.
            string actualKeyName = keyName.Substring(separatorIndex + 1);
            if (hive == RegistryHive.CurrentUser)
            {
                return DeleteValueInHKCU(actualKeyName, valueName);
            }
            else if (hive == RegistryHive.LocalMachine)
            {
                return DeleteValueInHKLM(actualKeyName, valueName);
            }
            // Hives other than CurrentUser and LocalMachine are not handled and return false
            // without touching the registry.
            return false;
        }


        ///////////////////////////////////
        // ChangeRevu promotional functions //

        public static void SetPromoStatus(string pKeyName, int pValue)
        {
            try
            {
                //if the value is 0, just delete the value, makes it tidier in the registry
                if (pValue == 0)
                {
                    // Deleting on 0 relies on GetPromoStatus defaulting to 0, so a cleared status
                    // reads back the same as a stored 0.
                    DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
                }
                else
                {
                    // Stored as a DWORD so GetPromoStatus can unbox it with an (int) cast.
                    Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, pValue, RegistryValueKind.DWord);
                }
            }
            catch (Exception e)
            {
                Logger?.Err($"{nameof(GenericRegistryValues)}.SetPromoStatus.{pKeyName}", null, e);
            }
        }

        public static int GetPromoStatus(string pKeyName)
        {
            int value = 0;
            try
            {
                // A missing key gives null, which makes the unboxing throw. The catch then returns
                // 0, just as a missing value does.
                value = (int) Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, 0);
            }
            catch (Exception e)
            {
                Logger?.Err($"{nameof(GenericRegistryValues)}.GetPromoStatus.{pKeyName}", null, e);
            }
            return value;
        }

        /// <summary>
        /// Zero deletes the value; any other number, negative ones included, is written as a QWORD.
        /// </summary>
        private static void SetCurrentUserValue(string pKeyName, long pValue)
        {
            try
            {
                if (pValue == 0)
                {
                    DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
                }
                else
                {
                    Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, pValue, RegistryValueKind.QWord);
                }
            }
            catch (Exception e)
            {
                Logger?.Err($"{nameof(GenericRegistryValues)}.SetCurrentUserValue.{pKeyName}", null, e);
            }
        }

        private static long GetCurrentUserValue(string pKeyName)
        {
            long value = 0;
            try
            {
                // Convert.ToInt64 accepts both the QWORD long written by SetCurrentUserValue and
                // an older DWORD int, and turns null into 0.
                value = Convert.ToInt64(Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, 0));
            }
            catch (Exception e)
            {
                Logger?.Err($"{nameof(GenericRegistryValues)}.GetCurrentUserValue.{pKeyName}", null, e);
            }
            return value;
        }

        private static void SetCurrentUserString(string pKeyName, string pString)
        {
            try
            {
                // Uses the IsNullOrEmpty extension, so null and "" both delete the value rather
                // than writing it.
                if (pString.IsNullOrEmpty())
                {
                    DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
                }
                else
                {
                    Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, pString, RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                Logger?.Err($"{nameof(GenericRegistryValues)}.SetCurrentUserValue.{pKeyName}", null, e);
            }
        }

        private static string GetCurrentUserString(string pKeyName)
        {
            string value = "";
            try
            {
                // Returns null when the whole key is missing, so callers such as
                // RoverPromoHelpMenuText check for null as well as empty.
                value = (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, "");
            }
            catch (Exception e)
            {
                Logger?.Err($"{nameof(GenericRegistryValues)}.GetCurrentUserValue.{pKeyName}", null, e);
            }
            return value;
        }

        public static string SerialNumberFromRegistry
        {
            get
            {
                string retVal = "";
                try
                {
                    // Read from the machine-wide licenses key. It is "" when the value is absent
                    // or a read fails.
                    retVal =
                        (string)
                            Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_CURRENT_LICENSES,
                                "Registered", "");
                }
                catch (Exception e)
                {
                    Logger?.Err("SerialNumberFromRegistry", null, e);
                }
                return retVal;
            }
        }

        public static string ProductPackageFromRegistry
        {
            get
            {
                try
                {
                    // Returns string.Empty when the value is missing, null when the key is
                    // missing, and null after a logged exception.
                    return
                    (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                        "ProductPackage", string.Empty);
                }
                catch (Exception e)
                {
                    Logger?.Err("Failed to get ProductPackageFromRegistry", null,
                        e);
                    return null;
                }
            }
            set
            {
                try
                {
                    // Write failures are logged and not rethrown, so callers cannot tell a failed
                    // set from a successful one.
                    Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                        "ProductPackage", value, RegistryValueKind.String);
                }
                catch (Exception e)
                {
                    Logger?.Err("Failed to set ProductPackageFromRegistry", null,
                        e);

                    return;
                }
            }
        }

        public static string RevuLaunchFolder
        {
            get
            {
                string retVal = "";
                try
                {
                    // Machine-wide folder path, with the same ""/null behavior as the other string
                    // getters that pass "".
                    retVal =
                        (string)
                            Registry.GetValue(
                                StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT,
                                "RevuLauncherFolder", "");
                }
                catch (Exception e)
                {
                    Logger?.Err("RevuLaunchFolder", null, e);
                }
                return retVal;
            }
        }
        #region OS Registry Checks

        public static bool IsWindowsMediaInstalled()
        {
            try
            {
                // Tests only whether the key exists; its contents are not read. The key is opened
                // read-only and closed right away.
                var subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\WindowsFeatures\WindowsMediaVersion");
                if (subKey != null)
                {
                    subKey.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger?.Err("WindowsMediaFeaturePack", null, e);
            }
            return false;
        }

        public static bool IsWindowsComponentRebootPending()
        {
            try
            {
                // The presence of this servicing key is taken to mean a pending reboot. Access
                // errors are logged and read as false.
                var subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending");
                if (subKey != null)
                {
                    subKey.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger?.Err("RebootPending Check", null, e);
            }
            return false;
        }

        #endregion

        #region Current user Registry Checks

        public static bool IsRevitLabsInstalled()
        {
            try
            {
                // Presence test under the current user's hive, with the full path fixed in the
                // string. A missing key or any error gives false.
                var subKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Mirilix Software\21\Plugins\Plugins\Labs");
                if (subKey != null)
                {
                    subKey.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger?.Err("Labs Registry Check (Revit)", null, e);
            }
            return false;
        }

        public static bool IsNavisworksLabsInstalled()
        {
            try
            {
                // Same presence pattern as IsRevitLabsInstalled, with a different plugin subkey.
                var subKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Mirilix Software\21\Plugins\Navisworks\Labs");
                if (subKey != null)
                {
                    subKey.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger?.Err("Labs Registry Check (NW)", null, e);
            }
            return false;
        }

        #endregion
    }
}
