/*
 * Reads and writes per-user and per-machine application settings in the Windows registry through
 * static properties and methods, and checks whether certain system and plugin registry keys exist.
 * Most getters call Registry.GetValue with a default and catch every exception, returning that
 * default and logging through the optional static Logger. Setters for numeric and string settings
 * delete the registry value instead of storing zero or an empty string; they do this by routing
 * through DeleteValueInKey, which strips the hive prefix and picks the HKCU or HKLM delete helper.
 * Because Registry.GetValue returns null when the key itself is missing, string getters can return
 * null even when their default is an empty string.
 */
using System;

using System.Windows.Forms;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;

using Microsoft.Win32;

namespace Mirilix.Core.Utilities
{
	public class GenericRegistryValues
	{
		#region Registry value names
		/// <summary>
		/// Value name read and written under the HKCU key by LangShortCodeSettingInReg; the HKLM
		/// key is used only as a fallback source.
		/// </summary>
		public const string REG_VALUE_LANGUAGE_SHORTCODE = "Language";
		public const string REG_VALUE_TEMPORARY_LANGUAGE_SHORTCODE = "TemporaryLanguage";
		#endregion


		/// <summary>
		/// Optional sink for caught exceptions; every use checks it for null, so leaving it unset
		/// only silences logging.
		/// </summary>
		public static ILogger Logger { get; set; }

		/// <summary>
		/// Sets and gets the language short code setting from the registry
		/// </summary>
		public static string LangShortCodeSettingInReg
		{
			// Order matters: an HKCU value wins, otherwise the HKLM value (or "en") is used and
			// then written back to HKCU, so later reads find it in HKCU.
			get
			{
				// Also serves as the result when reading throws, e.g. an HKCU value that is not a
				// string fails the cast and "en" is returned.
				string langShortCode = "en"; //english if not found
				string langPrefValue = langShortCode;

				try
				{
					object regLocation;
					if ((regLocation = Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT,
						REG_VALUE_LANGUAGE_SHORTCODE, null)) != null) //check HKCU first.
					{
						langPrefValue = (string)regLocation;
					}
					else
					{
						//Get language pref from HKLM if not set in HKCU - This method copies HKLM pref to HKCU
						langPrefValue = (string)Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_CURRENT,
							REG_VALUE_LANGUAGE_SHORTCODE, langShortCode) ?? langShortCode;

						// If this write fails, the HKLM value read just before is still returned,
						// because langPrefValue was assigned before the exception.
						Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT, REG_VALUE_LANGUAGE_SHORTCODE,
							langPrefValue, RegistryValueKind.String);
					}
				}
				catch (Exception ex)
				{
					if (Logger != null)
					{
						Logger.Err("GenericRegistryValues.LangShortCodeSettingInReg", null, ex);
					}
				}

				return langPrefValue;
			}
			// No try block here, so exceptions from Registry.SetValue, including one for a null
			// value, reach the caller.
			set
			{
				Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT, REG_VALUE_LANGUAGE_SHORTCODE, value,
					RegistryValueKind.String);
			}
		}

		/// <summary>
		/// Sets and get a temporary language preference key, if found in HKCU it will be used prior to the regular language setting
		/// This can be used to override but not change the preference setting in instances where that is desired (e.g. Changing UI Language via command line param)
		/// </summary>
		public static string TemporaryLanguagePreference
		{
			get
			{
				// Null also results when the HKCU key does not exist, since Registry.GetValue then
				// returns null.
				string tempLangPref = null; //not found by default, return null to let the caller know.

				try
				{
					object regLocation;
					if ((regLocation = Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT,
						REG_VALUE_TEMPORARY_LANGUAGE_SHORTCODE, null)) != null)
					{
						tempLangPref = (string)regLocation;
					}
				}
				catch (Exception ex)
				{
					if (Logger != null)
					{
						Logger.Err("GenericRegistryValues.TemporaryLanguagePreference", null, ex);
					}
				}

				return tempLangPref;
			}
			// Writes the value as a string; like the language setter, exceptions are not caught
			// here.
			set
			{
				Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_CURRENT, REG_VALUE_TEMPORARY_LANGUAGE_SHORTCODE, value,
					RegistryValueKind.String);
			}
		}

		#region helpers specifically for PC Gateway triggered log collection

		public static bool GetDebugLoggingFlag()
		{
			// Starts true, so a failed read (missing key, or a non-DWORD value) leaves debug
			// logging on.
			bool debugLogging = true;

			try
			{
				// Missing value yields the default 1, so true; a missing key yields null, and
				// unboxing null to int throws, which the catch turns into true as well.
				debugLogging =
					(int)
						Registry.GetValue(
							string.Format("HKEY_CURRENT_USER\\Software\\Mirilix Software\\{0}\\",
								UtilitiesFactory.Worker.GetBrand().ProductYear), "DebugLogging", 1) == 1;
			}
			catch (Exception ex)
			{             
				if (Logger != null)
				{
					Logger.Err("GenericRegistryValues.ExtendedDebuggingGet", null, ex);
				}
			}
		    
			return debugLogging;
		}

		public static void SetDebugLoggingFlag(bool debugValue)
		{
			try
			{
				// Stores 1 or 0 as a DWORD under the key for the current brand's ProductYear, the
				// same key GetDebugLoggingFlag reads.
				Registry.SetValue(
					string.Format("HKEY_CURRENT_USER\\Software\\Mirilix Software\\{0}\\",
						UtilitiesFactory.Worker.GetBrand().ProductYear), "DebugLogging", debugValue ? 1 : 0,
					RegistryValueKind.DWord);
			}
			catch (Exception ex)
			{
				if (Logger != null)
				{
					Logger.Err("GenericRegistryValues.ExtendedDebuggingSet", null, ex);
				}
			}
		}

		public static string GetRegistryRevuBuildNumber(string revuYear)
		{
			// A null or empty year falls back to the current brand's ProductYear.
			if (string.IsNullOrEmpty(revuYear))
			{
				revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
			}

			var buildNo = "";
			try
			{
				// Returns "" when the value is absent but null when the year's key is absent; a
				// non-string value throws and leaves "".
				buildNo =
					(string)
						Registry.GetValue(string.Format("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\{0}\\", revuYear),
							"RevuBuildNo", "");
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					Logger.Err("GenericRegistryValues.GetRegistryRevuBuildNumber", null, e);
				}
			}

			return buildNo;
		}
		public static string GetRegistryDesignatedDebugRevuVersion()
		{
			var version = "";
			try
			{
				// Reads from the vendor root key, not from a year-specific key.
				version = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "DebugRevuVersion", "");
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					Logger.Err("GenericRegistryValues.GetRegistryDesignatedDebugRevuVersion", null, e);
				}
			}

			return version;
		}
		#endregion

		public static string GetHelpFolderPath
		{
			get
			{
				var folderPath = "";
				try
				{
					// Null when the key is missing, "" when only the value is missing.
					folderPath = (string)Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_CURRENT, "HelpFolder", "");
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("GenericRegistryValues.GetHelpFolderPath", null, e);
					}
				}

				return folderPath;
			}
		}

		public static bool DisableStartupMode
		{
			get
			{
				bool disabled = false;
				try
				{
					// Convert.ToInt32 turns a missing key (null) into 0; any nonzero number, e.g.
					// DWORD 2, becomes true, while a non-numeric string throws and the result
					// stays false.
					disabled = Convert.ToBoolean(Convert.ToInt32(Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "DisableStartupMode", 0)));
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("GenericRegistryValues.DisableStartupMode", "Determining if disabling startup mode", e);
					}
				}

				return disabled;
			}
		}

		public static bool IsInAppUpdatesDisabled
		{
			get
			{
				bool disabled = false;
				try
				{
					// Same conversion as DisableStartupMode but read from the machine-wide key, so
					// it applies to all users.
					disabled = Convert.ToBoolean(Convert.ToInt32(Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT, "DisableInAppUpdates", 0)));
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("GenericRegistryValues.IsInAppUpdatesDisabled", "Determining if In-App updates is disabled", e);
					}

				}

				return disabled;
			}
		}

		public static string InAppUpdateVersionToSkip
		{
			get
			{
				var versionToSkip = "";
				try
				{
					// Per-user value; "" when not set.
					versionToSkip = (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateVersionToSkip", "");
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("InAppUpdateVersionToSkip", null, e);
					}
				}

				return versionToSkip;
			}
			set
			{
				try
				{
					// Null or empty removes the value so the getter falls back to its "" default.
					if (string.IsNullOrEmpty(value))
					{
						DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateVersionToSkip");
					}
					else
					{
						Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateVersionToSkip", value, RegistryValueKind.String);
					}
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("InAppUpdtResumingFileOffsets", null, e);
					}
				}
			}
		}

		public static string InAppUpdtResumingFileOffsets
		{
			get
			{
				var inAppFileOffsets = "";
				try
				{
					// Holds the stored string as written by the setter; no parsing happens here.
					inAppFileOffsets = (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateResuming", "");
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("InAppUpdtResumingFileOffsets", null, e);
					}
				}

				return inAppFileOffsets;
			}
			set
			{
				try
				{
					// Clearing uses deletion, so an empty string is never stored.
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
					if (Logger != null)
					{
						Logger.Err("InAppUpdtResumingFileOffsets", null, e);
					}
				}

			}
		}

		public static string InAppUpdateOverride
		{
			get
			{
				try
				{
					// Null when the value or key is missing, or when it is not a string.
					return (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateOverride",
						null);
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
					// Only a DWORD greater than zero enables redirection; a missing key gives
					// null, which fails the unbox and returns false.
					return (int)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "InAppUpdateRedirect", 0) > 0;
				}
				catch (Exception e)
				{
					Logger?.Err("InAppUpdateRedirect", null, e);
					return false;
				}
			}
		}

		/// <summary>
		/// Stored as a QWORD through the shared helpers; assigning 0 deletes the value and reading
		/// it back then gives 0.
		/// </summary>
		public static long PostponedUpdateTimeStamp
		{
			get
			{
				return GetCurrentUserValue("InAppUpdatePostponed");
			}
			set
			{
				SetCurrentUserValue("InAppUpdatePostponed", value);
			}
		}

		#region Delete helper functions

		/// <summary>
		/// Deletes a value in HKCU key given key and value name
		/// </summary>
		/// <param name="keyName">The full name of the key in the subtree</param>
		/// <param name="valueName">The name of a value in the key</param>
		/// <returns></returns>
		private static bool DeleteValueInHKCU(string keyName, string valueName)
		{
			try
			{
				// Opened writable; a missing key returns false without logging.
				var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName, true);
				if (key == null) return false;
				// throwOnMissingValue is false, so deleting an absent value is not an error.
				key.DeleteValue(valueName, false);
				key.Close();
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					Logger.Err("DeleteValueInHKLM", null, e);
				}
			}

			// Any exception is logged and true is still returned; false comes only from a key that
			// cannot be opened.
			return true;
		}

		/// <summary>
		/// Deletes a value in HKLM key given key and value name
		/// </summary>
		/// <param name="keyName">The full name of the key in the subtree</param>
		/// <param name="valueName">The name of a value in the key</param>
		/// <returns></returns>
		private static bool DeleteValueInHKLM(string keyName, string valueName)
		{
			try
			{
				var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, true);
				if (key == null) return false;
				// Unlike the HKCU helper this overload throws when the value is absent; the catch
				// logs it and true is returned.
				key.DeleteValue(valueName);
				key.Close();
			}
			catch (Exception e)
			{
				if (Logger != null)
				{
					Logger.Err("DeleteValueInHKLM", null, e);
				}
			}

			return true;
		}


		/// <summary>
		/// Deletes a value of a key given key (maybe with subkey) and value name
		/// </summary>
		/// <param name="hive">Registry hive HKCU or HKLM</param>
		/// <param name="keyName">The full name of the key in the subtree</param>
		/// <param name="valueName">The name of a value in the key</param>
		/// <returns></returns>
		private static bool DeleteValueInKey(RegistryHive hive, string keyName, string valueName)
		{
			// Strips everything up to the first backslash, e.g. "HKEY_CURRENT_USER\Software\X"
			// gives index 17 and name "Software\X"; with no backslash IndexOf is -1 and the whole
			// name is kept.
			int length = keyName.IndexOf('\\');
			string name = keyName.Substring(length + 1);

			// The hive argument, not the stripped prefix, decides which delete helper runs.
			if (hive == RegistryHive.CurrentUser)
				return DeleteValueInHKCU(name, valueName);

			if (hive == RegistryHive.LocalMachine)
				return DeleteValueInHKLM(name, valueName);

			// Hives other than CurrentUser and LocalMachine are not handled and report false.
			return false;
		}

		/// <summary>
		/// Write the module name and status to Regkey
		/// </summary>
		/// <param name="pKeyName"></param>
		/// <param name="pValue"></param>
		public static void SetPromoStatus(string pKeyName, int pValue)
		{			
			try
			{
				// Zero means off and is represented by deleting the value, so GetPromoStatus then
				// reads its default 0.
				if (pValue == 0)
				{
					DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
				}
				else
				{
					Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, pValue, RegistryValueKind.DWord);
				}
			}
			catch (Exception ex)
			{
				Logger?.Err($"{nameof(GenericRegistryValues)}.{nameof(SetPromoStatus)}.{pKeyName}", null, ex);
			}
		}

		/// <summary>
		/// Reads module status from Regkey 
		/// </summary>
		/// <param name="pKeyName"> Name of the module to read its status from registry </param>
		/// <returns> ON/OFF (1/0) </returns>
		public static int GetPromoStatus(string pKeyName)
		{
			int pValue = 0;
			try
			{
				// The unbox succeeds only for a DWORD; a missing key or another value kind throws
				// and 0 is returned.
				pValue = (int) Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, 0);
			}
			catch (Exception ex)
			{
				Logger?.Err($"{nameof(GenericRegistryValues)}.{nameof(GetPromoStatus)}.{pKeyName}", null, ex);
			}
			return pValue;
		}

		/// <summary>
		/// Setter for an integer registry value in the user's registry
		/// </summary>
		/// <param name="pKeyName"></param>
		/// <param name="pValue"></param>
		private static void SetCurrentUserValue(string pKeyName, long pValue)
		{
			try
			{
				// Zero deletes the value; other values are written as a QWORD so a full long fits.
				if (pValue == 0)
				{
					DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
				}
				else
				{
					Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, pValue, RegistryValueKind.QWord);
				}
			}
			catch (Exception ex)
			{
				Logger?.Err($"{nameof(GenericRegistryValues)}.{nameof(SetCurrentUserValue)}.{pKeyName}", null, ex);
			}
		}

		private static long GetCurrentUserValue(string pKeyName)
		{
			long pValue = 0;
			try
			{
				// Convert.ToInt64 accepts both DWORD and QWORD data, and a missing key (null)
				// converts to 0.
				pValue = Convert.ToInt64(Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, 0));
			}
			catch (Exception ex)
			{
				Logger?.Err($"{nameof(GenericRegistryValues)}.{nameof(GetCurrentUserValue)}.{pKeyName}", null, ex);
			}
			return pValue;
		}

		private static void SetCurrentUserString(string pKeyName, string pString)
		{
			try
			{
				// An empty string deletes the value rather than storing it.
				if (pString.IsNullOrEmpty())
				{
					DeleteValueInKey(RegistryHive.CurrentUser, StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName);
				}
				else
				{
					Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, pString, RegistryValueKind.String);
				}
			}
			catch (Exception ex)
			{
				Logger?.Err($"{nameof(GenericRegistryValues)}.{nameof(SetCurrentUserValue)}.{pKeyName}", null, ex);
			}
		}

		private static string GetCurrentUserString(string pKeyName)
		{
			string pValue = "";
			try
			{
				// "" when the value is absent, null when the key is absent; a non-string value
				// throws and "" is kept.
				pValue = (string) Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, pKeyName, "");

			}
			catch (Exception ex)
			{
				Logger?.Err($"{nameof(GenericRegistryValues)}.{nameof(GetCurrentUserValue)}.{pKeyName}", null, ex);
			}
			return pValue;
		}
		#endregion
		
		public static string SerialNumberFromRegistry
		{
			get
			{
				var serialNumber = "";
				try
				{
					// Read from the machine-wide licenses key; "" on a missing value or any
					// failure.
					serialNumber =
						(string)
							Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_CURRENT_LICENSES, "Registered", "");
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("SerialNumberFromRegistry", null, e);
					}
				}

				return serialNumber;
			}
		}

		public static string ProductPackageFromRegistry
		{
			get
			{
				try
				{
					// Returns "" when the value is missing but null when reading throws, so
					// callers see two different empty results.
					return (string)Registry.GetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "ProductPackage", string.Empty);
				}
				catch (Exception ex)
				{
					Logger?.Err("Failed to get ProductPackageFromRegistry", null, ex);
					return null;
				}
			}
			set
			{
				try
				{
					// Exceptions are logged and swallowed, so a failed write leaves the previous
					// value in place without notice.
					Registry.SetValue(StringConstants.REG_KEY_HKCU_BB_REVU_CURRENT, "ProductPackage", value, RegistryValueKind.String);
				}
				catch (Exception ex)
				{
					Logger?.Err("Failed to set ProductPackageFromRegistry", null, ex);
				}
			}
		}

		public static string RevuLaunchFolder
		{
			get
			{
				var directory = "";
				try
				{
					// Machine-wide value; "" if absent or unreadable.
					directory = (string)Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT, "RevuLauncherFolder", "");
				}
				catch (Exception e)
				{
					if (Logger != null)
					{
						Logger.Err("RevuLaunchFolder", null, e);
					}
				}

				return directory;
			}
		}

		public static bool IsWindowsMediaInstalled()
		{
			try
			{			
				// Only the key's existence is tested; no value inside it is read.
				var regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\WindowsFeatures\WindowsMediaVersion");

				if (regKey != null)
				{
					// Closed as soon as its existence is known, since nothing else is read from
					// it.
					regKey.Close();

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
				// Presence of this servicing key alone is taken as a pending reboot.
				var regKey =
					Registry.LocalMachine.OpenSubKey(
						@"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending");

				if (regKey != null)
				{
					regKey.Close();

					return true;
				}
			}
			catch (Exception e)
			{
				Logger?.Err("RebootPending Check", null, e);
			}

			return false;
		}

		public static bool IsRevitLabsInstalled()
		{
			try
			{
				// Existence of the per-user key is the whole test; an exception also yields false.
				var regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Mirilix Software\21\Plugins\Plugins\Labs");

				if (regKey != null)
				{
					regKey.Close();

					return true;
				}
			}
			catch (Exception ex)
			{
				Logger?.Err("Labs Registry Check (Revit)", null, ex);
			}

			return false;
		}

		public static bool IsNavisworksLabsInstalled()
		{
			try
			{
				// Same existence test as IsRevitLabsInstalled, on a different per-user key.
				var regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Mirilix Software\21\Plugins\Navisworks\Labs");

				if (regKey != null)
				{
					regKey.Close();

					return true;
				}
			}
			catch (Exception ex)
			{
				Logger?.Err("Labs Registry Check (NW)", null, ex);
			}

			return false;
		}

		public static string GetDefaultWebBrowser()
		{
			try
			{
				using (var subKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\https\UserChoice"))
				{				    
				    // Null when the UserChoice key or its Progid value is missing; that null or
				    // empty result is returned unchanged.
				    var browserName = subKey?.GetValue("Progid")?.ToString();

				    if (string.IsNullOrEmpty(browserName))
				        return browserName;

                    // Either Microsoft Edge HTML file or Edge
                    var dash = browserName.IndexOf('-');
				    // Keeps the text before the first dash, e.g. "Name-Suffix" gives "Name"; a
				    // dash at index 0 or no dash keeps the whole ProgId.
				    return dash > 0 ? browserName.Substring(0, dash) : browserName;
				}
			}
			catch (Exception exception)
			{
				// On failure the exception's type name is returned as the result, so callers
				// cannot tell it from a ProgId by type alone.
				return exception.GetType().Name;
			}
		}

		public static string RoverPromoHelpMenuText
		{
			get
			{
				var value = GetCurrentUserString("RoverPromoHelpMenuText");
				// An empty or missing registry value falls back to the localized default text.
				if (value.IsNullOrEmpty())
				{
					value = Mirilix.Core.Localization.CoreLoc.Translated.StrTryNewMirilixProducts;
				}
				return value;
			}
			set { SetCurrentUserString("RoverPromoHelpMenuText", value); }
		}

		/// <summary>
		/// When the promotion's "remind me later" was last chosen (DateTime.ToBinary), or 0.
		/// </summary>
		public static long RoverPromoTimeStamp
		{
			// 0 when never set; setting 0 deletes the stored value.
			get { return GetCurrentUserValue("RoverPromoTimeStamp"); }
			set { SetCurrentUserValue("RoverPromoTimeStamp", value); }
		}

		/// <summary>
		/// False when the machine's DisableRoverPromo value is set (nonzero), or when it cannot be read.
		/// </summary>
		public static bool IsRoverPromoEnabled
		{
			get
			{
				bool isEnabled = false;
				try
				{
					// A missing key converts to 0 and so counts as enabled; any nonzero DWORD
					// disables the promotion.
					isEnabled = !Convert.ToBoolean(Convert.ToInt32(Microsoft.Win32.Registry.GetValue(StringConstants.REG_KEY_HKLM_BB_REVU_CURRENT, "DisableRoverPromo", 0)));
				}
				catch (Exception ex)
				{
					// Logs only the exception type name, as a warning rather than an error.
					Logger?.Warn("GenericRegistryValues", "Unable to read promo settings: " + ex.GetType().Name);
				}
				return isEnabled;
			}
		}
	}
}
