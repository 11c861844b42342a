/*
 * Reads and writes product settings in the Windows registry, from both per-user (HKCU) and
 * machine-wide (HKLM) keys. The keys come from StringConstants paths or from paths built with the
 * brand's ProductYear. Most accessors wrap one Registry.GetValue or SetValue call in try/catch,
 * log any failure through the optional static Logger and return a fixed default instead of
 * throwing. Several setters remove the value instead of writing zero or an empty string; they go
 * through DeleteValueInKey, which strips the hive prefix from the full key path and hands off to
 * the HKCU or HKLM delete helper. The language getter reads HKCU first, falls back to HKLM and
 * copies the result into HKCU.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Plugin.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Provides all Registry access methods for generic Mirilix Key:Value pairs
    /// </summary>
    public class GenericRegistryValues
    {
        #region PROPERTIES

        /// <summary>if client logs debugging feature is enabled</summary>
        public static bool GetDebugLoggingFlag()
        {
            // Starts as true, so debug logging counts as on when the read throws, including when
            // the key is missing and GetValue returns null, which the unboxing cast cannot handle.
            bool retVal = true;
            try
            {
                // The unboxing cast needs a DWORD, so a string value throws and the result stays
                // true. A missing value yields the default 1, which is true. Only exactly 1 counts
                // as on: a stored 2 gives false.
                retVal = ((int)Microsoft.Win32.Registry.GetValue(
                    String.Format(@"HKEY_CURRENT_USER\Software\Mirilix Software\{0}\", UtilitiesFactory.Worker.GetBrand().ProductYear),
                    "DebugLogging", 1) == 1);
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.ExtendedDebuggingGet", null, err);
            }
            return retVal;
        }

        /// <summary>if client logs debugging feature is enabled or not</summary>
        public static void SetDebugLoggingFlag(bool debugValue)
        {
            try
            {
                // Stores 1 or 0 as a DWORD, which is the form the getter's int cast and comparison
                // with 1 expect. Registry.SetValue creates the key if it does not exist.
                Microsoft.Win32.Registry.SetValue(
                    String.Format(@"HKEY_CURRENT_USER\Software\Mirilix Software\{0}\", UtilitiesFactory.Worker.GetBrand().ProductYear),
                    "DebugLogging", debugValue ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.ExtendedDebuggingSet", null, err);
            }
        }

        /// <summary>Language Short Code. Only used internally by bbProduct from registry</summary>
        public const string REG_VALUE_LANGUAGE_SHORTCODE = "Language";

        /// <summary>
        /// Optional sink for errors. Every catch block calls it with ?., so when it is unset,
        /// failures are swallowed silently and the default is returned.
        /// </summary>
        public static ILogger Logger { get; set; }

        /// <summary>Language Short Code. Only used internally by bbProduct from registry</summary>
        public static string LangShortCodeSettingInReg
        {
            get
            {
                string default_value = "en";
                string retVal = default_value;
                try
                {
                    // The per-user value is checked first. A null result means that either the key
                    // or the value is absent under HKCU.
                    object hklmlangValue = Microsoft.Win32.Registry.GetValue(
                            StringConstants.REG_KEY_HKCU_BB_CURRENT,
                            REG_VALUE_LANGUAGE_SHORTCODE, null);

                    if (hklmlangValue != null)
                    {
                        // If the stored value is not a string, for example a DWORD, the cast
                        // throws, the catch logs it, and the method returns "en".
                        retVal = (string)hklmlangValue;
                    }
                    else
                    {
                        // The ?? is needed because GetValue returns null, not the supplied
                        // default, when the HKLM key itself does not exist.
                        retVal = (string)Microsoft.Win32.Registry.GetValue(
                                    StringConstants.REG_KEY_HKLM_BB_CURRENT,
                                    REG_VALUE_LANGUAGE_SHORTCODE, default_value) ?? default_value;

                        // Copies the resolved code into HKCU so that later reads take the first
                        // branch. For example, with HKCU empty and HKLM holding "de", the getter
                        // returns "de" and writes "de" to HKCU. If this write throws, retVal
                        // already holds the resolved code and that code is still returned.
                        Microsoft.Win32.Registry.SetValue(
                                    StringConstants.REG_KEY_HKCU_BB_CURRENT,
                                    REG_VALUE_LANGUAGE_SHORTCODE,
                                    retVal, Microsoft.Win32.RegistryValueKind.String);
                    }
                }
                catch (Exception err)
                {
                    Logger?.Err("GenericRegistryValues.LangShortCodeSettingInReg", null, err);
                }
                return retVal;
            }
            set
            {
                // Unlike the getter, the setter has no try/catch, so registry errors reach the
                // caller.
                Microsoft.Win32.Registry.SetValue(
                            StringConstants.REG_KEY_HKCU_BB_CURRENT,
                            REG_VALUE_LANGUAGE_SHORTCODE,
                            value, Microsoft.Win32.RegistryValueKind.String);
            }
        }

        /// <summary>Build number of the specified Revu</summary>
        public static string GetRegistryRevuBuildNumber(string revuYear)
        {
            // A null or empty year falls back to the current brand's ProductYear, so callers can
            // pass "" to mean the current install.
            if (String.IsNullOrEmpty(revuYear))
            {
                revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
            }

            string retVal = "";
            try
            {
                // Returns "" when the value is absent but null when the whole key is absent,
                // because GetValue then ignores the default. A non-string value throws, and "" is
                // returned.
                retVal = (string)Microsoft.Win32.Registry.GetValue(
                    String.Format(@"HKEY_LOCAL_MACHINE\Software\Mirilix Software\{0}\", revuYear), @"RevuBuildNo", "");
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.GetRegistryRevuBuildNumber", null, err);
            }
            return retVal;
        }

        /// <summary>Get Revu help folder path from registry</summary>
        public static string GetHelpFolderPath
        {
            get
            {
                string retVal = "";
                try
                {
                    // Same pattern as the build number: "" for a missing value, null for a missing
                    // key.
                    retVal = (string)Microsoft.Win32.Registry.GetValue(
                        StringConstants.REG_KEY_HKLM_BB_CURRENT,
                        @"HelpFolder", "");
                }
                catch (Exception err)
                {
                    Logger?.Err("GenericRegistryValues.GetHelpFolderPath", null, err);
                }
                return retVal;
            }
        }

        /// <summary>Determines if Revu should start in view mode or not</summary>
        public static bool IsViewModeOnly
        {
            get
            {
                bool retVal = false;
                try
                {
                    // Convert.ToInt32 accepts a DWORD or a numeric string, and any nonzero result
                    // is true; for example, the string "2" gives true. A missing key makes
                    // GetValue return null, which Convert.ToInt32 turns into 0, so the result is
                    // false. A non-numeric string throws, is logged, and the result is false.
                    retVal = Convert.ToBoolean(Convert.ToInt32(
                        Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT, @"ViewModeOnly", 0)));
                }
                catch (Exception err)
                {
                    Logger?.Err("GenericRegistryValues.IsViewModeOnly", "Determining if forcing to view mode", err);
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
                    // Same conversion as IsViewModeOnly, but read from the per-user Revu key.
                    retVal = Convert.ToBoolean(Convert.ToInt32(
                        Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, @"DisableStartupMode", 0)));
                }
                catch (Exception err)
                {
                    Logger?.Err("GenericRegistryValues.DisableStartupMode", "Determining if disabling startup mode", err);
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
                    // Read from the machine-wide key, so the flag applies to every user on the
                    // machine. A missing or zero value means in-app updates stay enabled.
                    retVal = Convert.ToBoolean(Convert.ToInt32(
                        Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT, @"DisableInAppUpdates", 0)));
                }
                catch (Exception err)
                {
                    Logger?.Err("GenericRegistryValues.IsInAppUpdatesDisabled", "Determining if In-App updates is disabled", err);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Version number to specifically not download
        /// </summary>
        public static string InAppUpdateVersionToSkip
        {
            get
            {
                string retVal = "";
                try
                {
                    // Null when the key is missing and "" when only the value is missing, so
                    // callers should treat both as "nothing to skip".
                    retVal = (string)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, @"InAppUpdateVersionToSkip", "");
                }
                catch (Exception err)
                {
                    Logger?.Err("InAppUpdateVersionToSkip", null, err);
                }
                return retVal;
            }
            set
            {
                try
                {
                    // An empty value removes the registry entry instead of storing "", so the
                    // getter falls back to its "" default.
                    if (String.IsNullOrEmpty(value))
                    {
                        DeleteValueInKey(Microsoft.Win32.RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateVersionToSkip");
                    }
                    else
                    {
                        Microsoft.Win32.Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                            @"InAppUpdateVersionToSkip",
                            value, Microsoft.Win32.RegistryValueKind.String);
                    }
                }
                catch (Exception err)
                {
                    Logger?.Err("InAppUpdtResumingFileOffsets", null, err);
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
                    // Same read pattern as InAppUpdateVersionToSkip, with the same
                    // null-versus-empty distinction.
                    retVal = (string)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, @"InAppUpdateResuming", "");
                }
                catch (Exception err)
                {
                    Logger?.Err("InAppUpdtResumingFileOffsets", null, err);
                }
                return retVal;
            }
            set
            {
                try
                {
                    // Clearing with null or "" deletes the stored offsets instead of leaving an
                    // empty string behind.
                    if (String.IsNullOrEmpty(value))
                    {
                        DeleteValueInKey(Microsoft.Win32.RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateResuming");
                    }
                    else
                    {
                        Microsoft.Win32.Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                            @"InAppUpdateResuming", value, Microsoft.Win32.RegistryValueKind.String);
                    }
                }
                catch (Exception err)
                {
                    Logger?.Err("InAppUpdtResumingFileOffsets", null, err);
                }
            }
        }

        public static string InAppUpdateOverride
        {
            get
            {
                try
                {
                    // The default here is null rather than "", so null means "no override set",
                    // both when the value is missing and when the read fails.
                    return (string)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateOverride", null);
                }
                catch (Exception err)
                {
                    Logger?.Err("InAppUpdateOverride", null, err);
                    return null;
                }
            }
        }

        /// <summary>If the online update and outbreak urls should be redirected (mock testing)</summary>
        public static bool InAppUpdateRedirect
        {
            get
            {
                try
                {
                    // The unboxing cast requires a DWORD. A missing key yields null and throws,
                    // and so does a string value; both are logged and give false. Any positive
                    // number turns redirection on, while zero or a negative value leaves it off.
                    var value = (int)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateRedirect", 0);
                    return value > 0;
                }
                catch (Exception err)
                {
                    Logger?.Err("InAppUpdateRedirect", null, err);
                    return false;
                }
            }
        }

        /// <summary>Gets the returns the Stored registry value for the last "Postponed Update"</summary>
        public static long PostponedUpdateTimeStamp
        {
            get
            {
                // 0 means nothing is stored, because SetCurrentUserValue deletes the value instead
                // of writing 0.
                return GetCurrentUserValue("InAppUpdatePostponed");
            }
            set
            {
                SetCurrentUserValue("InAppUpdatePostponed", value);
            }
        }

        public static long RoverPromoTimeStamp
        {
            get
            {
                return GetCurrentUserValue("RoverPromoTimeStamp");
            }
            set
            {
                SetCurrentUserValue("RoverPromoTimeStamp", value);
            }
        }

        public static string RoverPromoHelpMenuText
        {
            get
            {
                string value = GetCurrentUserString("RoverPromoHelpMenuText");
                // GetCurrentUserString can return null (missing key) or "" (missing value). Both
                // fall back to the localized default text.
                if (value.IsNullOrEmpty())
                {
                    return CoreLoc.Translated.StrTryNewMirilixProducts;
                }
                else
                {
                    return value;
                }
            }
            set
            {
                SetCurrentUserString("RoverPromoHelpMenuText", value);
            }
        }

        public static bool IsRoverPromoEnabled
        {
            get
            {
                bool isEnabled = false;
                //safe guarding from registry corruption
                try
                {
                    // The logic is inverted: a missing or zero "DisableRoverPromo" means the promo
                    // is enabled, and any nonzero value disables it. Unlike most getters here, a
                    // read failure leaves the result false, so the promo is off.
                    isEnabled = !Convert.ToBoolean(Convert.ToInt32(
                    Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT, "DisableRoverPromo", 0)));
                }
                catch (Exception ex)
                {
                    // we won't execute promo commands if registry is not readable
                    Logger?.Warn("GenericRegistryValues", "Unable to read promo settings: " + ex.GetType().Name);
                }
                return isEnabled;
            }
        }

        /// <summary>
        /// Delete the named value in MYCOMPUTER\HKEY_CURRENT_USER
        /// </summary>
        private static bool DeleteValueInHKCU(string keyName, string valueName)
        {
            try
            {
                // Opens the key writable, with a path relative to HKEY_CURRENT_USER. OpenSubKey
                // returns null when the key does not exist.
                Microsoft.Win32.RegistryKey hkcuKey =
                    Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName, true);

                if (hkcuKey == null)
                {
                    return false;
                }
                else
                {
                    // Passing false means a missing value is not an error, so deleting a value
                    // that is already gone succeeds quietly.
                    hkcuKey.DeleteValue(valueName, false);
                    hkcuKey.Close();
                }
            }
            catch (Exception err)
            {
                Logger?.Err("DeleteValueInHKLM", null, err);
            }
            // true only means the key could be opened. An exception during the delete is logged
            // and still returns true.
            return true;
        }

        /// <summary>
        /// Delete the named value in MYCOMPUTER\HKEY_LOCAL_MACHINE
        /// </summary>
        private static bool DeleteValueInHKLM(string keyName, string valueName)
        {
            try
            {
                Microsoft.Win32.RegistryKey hklmKey =
                    Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, true);

                if (hklmKey == null)
                {
                    return false;
                }

                else
                {
                    // Without the throwOnMissing argument, a missing value throws
                    // ArgumentException. It is caught and logged, and true is still returned.
                    hklmKey.DeleteValue(valueName);
                    hklmKey.Close();
                }
            }
            catch (Exception err)
            {
                Logger?.Err("DeleteValueInHKLM", null, err);
            }
            return true;
        }

        /// <summary>
        /// Delete the value for the given Registry key
        /// </summary>
        private static bool DeleteValueInKey(Microsoft.Win32.RegistryHive hive, string keyName, string valueName)
        {
            //remove the hive from the keyName then delete the value
            int hiveIndex = keyName.IndexOf('\\');
            // Removes everything up to the first backslash. For example,
            // "HKEY_CURRENT_USER\Software\X" becomes "Software\X". With no backslash, IndexOf
            // returns -1 and Substring(0) keeps the whole string. The hive argument alone picks
            // the helper; the stripped prefix is not compared with it.
            string keyPart = keyName.Substring(hiveIndex + 1);
            if (hive == Microsoft.Win32.RegistryHive.CurrentUser)
            {
                return DeleteValueInHKCU(keyPart, valueName);
            }

            if (hive == Microsoft.Win32.RegistryHive.LocalMachine)
            {
                return DeleteValueInHKLM(keyPart, valueName);
            }
            // Any hive other than CurrentUser or LocalMachine deletes nothing and reports false.
            return false;
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Registry access method for the "promotions" feature - setter
        /// </summary>
        public static void SetPromoStatus(string pKeyName, int pValue)
        {
            try
            {
                // Zero deletes the value instead of storing 0. GetPromoStatus returns 0 for a
                // missing value, so callers cannot tell the two apart.
                if (pValue == 0)
                {
                    DeleteValueInKey(Microsoft.Win32.RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
                }
                else
                {
                    Microsoft.Win32.Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                        pKeyName,
                        pValue, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.SetPromoStatus." + pKeyName, null, err);
            }
        }

        /// <summary>
        /// Registry access method for the "promotions" feature - getter
        /// </summary>
        public static int GetPromoStatus(string pKeyName)
        {
            int retVal = 0;
            try
            {
                // The unboxing cast needs a DWORD, which is what SetPromoStatus writes. A missing
                // key yields null, and the cast throws; the error is logged and 0 is returned.
                retVal = (int)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, 0);
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.GetPromoStatus." + pKeyName, null, err);
            }
            return retVal;
        }

        private static void SetCurrentUserValue(string pKeyName, long pValue)
        {
            try
            {
                // Zero is the "unset" marker for these 64-bit values, matching
                // GetCurrentUserValue's default of 0.
                if (pValue == 0)
                {
                    DeleteValueInKey(Microsoft.Win32.RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
                }
                else
                {
                    // Stored as a QWORD so that the full 64-bit long survives the round trip.
                    Microsoft.Win32.Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                        pKeyName, pValue, Microsoft.Win32.RegistryValueKind.QWord);
                }
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.SetCurrentUserValue." + pKeyName, null, err);
            }
        }

        private static long GetCurrentUserValue(string pKeyName)
        {
            long retVal = 0;
            try
            {
                // Convert.ToInt64 handles a boxed QWORD (long) as well as a DWORD (int). A null
                // from a missing key converts to 0.
                retVal = Convert.ToInt64(Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, 0));
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.GetCurrentUserValue." + pKeyName, null, err);
            }
            return retVal;
        }

        private static void SetCurrentUserString(string pKeyName, string pString)
        {
            try
            {
                // Null or empty removes the value, so GetCurrentUserString then returns its ""
                // default.
                if (pString.IsNullOrEmpty())
                {
                    DeleteValueInKey(Microsoft.Win32.RegistryHive.CurrentUser,
                        StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
                }
                else
                {
                    Microsoft.Win32.Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                        pKeyName, pString, Microsoft.Win32.RegistryValueKind.String);
                }
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.SetCurrentUserValue." + pKeyName, null, err);
            }
        }

        private static string GetCurrentUserString(string pKeyName)
        {
            string retVal = "";
            try
            {
                // Null when the Revu key is missing and "" when only the value is missing. Callers
                // such as RoverPromoHelpMenuText check for both.
                retVal = (string)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, "");
            }
            catch (Exception err)
            {
                Logger?.Err("GenericRegistryValues.GetCurrentUserValue." + pKeyName, null, err);
            }
            return retVal;
        }

        /// <summary>Returns Registry entry for "Registered"</summary>
        public static string SerialNumberFromRegistry
        {
            get
            {
                string retVal = "";
                try
                {
                    // Read from the machine-wide licenses key. Returns "" when the value is
                    // missing and null when the key is missing.
                    retVal = (string)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_CURRENT_LICENSES,
                        @"Registered", "");
                }
                catch (Exception err)
                {
                    Logger?.Err("SerialNumberFromRegistry", null, err);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Retrieve the product package, which indicates what level of product should be presented to the user
        /// </summary>
        public static string ProductPackageFromRegistry
        {
            get
            {
                try
                {
                    // Returns "" when the value is missing. Both a missing key and a read failure
                    // return null, so callers should handle all three outcomes.
                    return (string)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                        "ProductPackage", string.Empty);
                }
                catch (Exception err)
                {
                    Logger?.Err("Failed to get ProductPackageFromRegistry", null, err);
                    return null;
                }
            }
            set
            {
                try
                {
                    // No empty-value handling here: whatever string is passed is written as a
                    // REG_SZ.
                    Microsoft.Win32.Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT,
                        "ProductPackage", value, Microsoft.Win32.RegistryValueKind.String);
                }
                catch (Exception err)
                {
                    Logger?.Err("Failed to set ProductPackageFromRegistry", null, err);
                }
            }
        }

        /// <summary>
        /// Returns the productbase without any version info from the registry
        /// </summary>
        public static string EditionString
        {
            get
            {
                // "Extreme" is used both as the initial value and as the GetValue default, so a
                // missing "Edition" value yields it.
                string retVal = "Extreme";
                try
                {
                    retVal = (string)Microsoft.Win32.Registry.GetValue(
                        StringConstants.REG_KEY_HKLM_BB_CURRENT_LICENSES,
                        "Edition", retVal);
                    // Trims the stored text, so "  X  " becomes "X". A null result, which occurs
                    // when the licenses key is missing, becomes an empty string rather than the
                    // "Extreme" default.
                    retVal = retVal?.Trim() ?? string.Empty;
                }
                catch (Exception err)
                {
                    Logger?.Err("EditionString", null, err);
                }
                return retVal;
            }
        }

        /// <summary>
        /// The install directory
        /// </summary>
        public static string RevuLaunchFolder
        {
            get
            {
                string retVal = "";
                try
                {
                    // Read from the machine-wide Revu key. Returns "" when the value is missing
                    // and null when the key is missing.
                    retVal = (string)Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT,
                        "RevuLauncherFolder", "");
                }
                catch (Exception err)
                {
                    Logger?.Err("RevuLaunchFolder", null, err);
                }
                return retVal;
            }
        }

        #endregion METHODS
    }
}
