/*
 * Helpers for the registration code that map WinForms dialog results and keep small pieces of
 * registration state in the Windows registry. The ping period comes from a machine-wide key, the
 * last ping time from a per-user key, and the previous ping response from a machine-wide licenses
 * subkey. The floating-license offline data lives in a fixed per-user key created with an access
 * rule for the current user. Each registry helper catches its own exceptions, logs them through
 * the static Logger when it is set, and falls back to a default value.
 */
using System;
using System.Security.AccessControl;
using System.Windows.Forms;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Logger;
using System.Security.Cryptography;

namespace Mirilix.Core.Registration
{
    internal class Util
    {
        private const string CLASS_NAME = "Mirilix.Windows.Registration.Util.";
        /// <summary>
        /// Per-user value holding the last ping time as a string of DateTime ticks.
        /// </summary>
        private const string KEY_REG_PING = "RegPing";
        /// <summary>
        /// Machine-wide value holding the ping period as a number in text form.
        /// </summary>
        private const string KEY_REG_PING_PERIOD = "RegPingPeriod";

        private const string REG_PATH_SOLDARIX = @"Software\SOLDARIX";

        private const string KEY_FLOATING_OFFLINE = "96.15.5"; // The Floating License Offline Data

        // Update pingresponse enumeration on the server side if values in this file changed
        private const string KEY_REG_PING_RESPONSE = "PingResponse";

        #region Properties
        /// <summary>
        /// Must be set by the caller for failures to be logged; while it is null, every registry
        /// helper swallows its errors silently.
        /// </summary>
        public static ILogger Logger { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// For example, "2021" gives Software\Mirilix Software\2021. The caller supplies the
        /// segment as-is.
        /// </summary>
        private static string GetRegPath(string year)
        {
            return "Software\\Mirilix Software\\" + year;
        }

        /// <summary>
        /// For example, "2021" gives Software\Mirilix Software\2021\Licenses.
        /// </summary>
        private static string GetPingRegPath(string year)
        {
            return GetRegPath(year) + @"\Licenses";
        }

        /// <summary>
        /// Maps each of the eight listed DialogResult values to the result value of the same name;
        /// any other value throws ArgumentException.
        /// </summary>
        internal static BBRegDialogResult ConvertToBB(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.None:
                    return BBRegDialogResult.None;
                case DialogResult.OK:
                    return BBRegDialogResult.OK;
                case DialogResult.Cancel:
                    return BBRegDialogResult.Cancel;
                case DialogResult.Abort:
                    return BBRegDialogResult.Abort;
                case DialogResult.Retry:
                    return BBRegDialogResult.Retry;
                case DialogResult.Ignore:
                    return BBRegDialogResult.Ignore;
                case DialogResult.Yes:
                    return BBRegDialogResult.Yes;
                case DialogResult.No:
                    return BBRegDialogResult.No;
                default:
                    throw new ArgumentException("result");
            }
        }

        /// <summary>
        /// Returns pDefaultPeriod when the key or value is missing, empty or not a string; in the
        /// last case the cast throws and is caught before period changes. Otherwise the text is
        /// parsed with the NumberUtil.NFI format info.
        /// </summary>
        internal static double GetPingPeriod(double pDefaultPeriod, string year)
        {
            double period = pDefaultPeriod;

            try
            {
                // Opened read-only; unlike the other helpers, this one does not create the key
                // when it is absent.
                Microsoft.Win32.RegistryKey RegKeyPing = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(GetRegPath(year), false);
                if (RegKeyPing != null)
                {
                    string str = (string)RegKeyPing.GetValue(KEY_REG_PING_PERIOD);  // will return null if value is not there
                    if (!String.IsNullOrEmpty(str))
                        double.TryParse(str, System.Globalization.NumberStyles.Number, NumberUtil.NFI, out period);
                }
            }
            catch (Exception exc)
            {
                if (Logger != null)
                {
                    Logger.Err(CLASS_NAME + "GetPingPeriod", null, exc);
                }
            }

            return period;
        }

        /// <summary>
        /// Returns DateTime.MinValue when no value is stored or the stored text cannot be converted
        /// to ticks, because the exception is caught before retVal is assigned. Example: a stored
        /// 637450560000000000 gives the DateTime with exactly that many ticks.
        /// </summary>
        internal static DateTime GetLastPingTime(string year)
        {
            DateTime retVal = DateTime.MinValue;

            try
            {
                // CreateSubKey creates the key if it is missing, so even a read leaves the key in
                // place.
                Microsoft.Win32.RegistryKey RegKeyPing = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GetRegPath(year));
                if (RegKeyPing != null)
                {
                    string str = (string)RegKeyPing.GetValue(KEY_REG_PING);
                    RegKeyPing.Close();
                    if (str != null)
                        retVal = new DateTime(Convert.ToInt64(str));
                }
            }
            catch (Exception exc)
            {
                if (Logger != null)
                {
                    Logger.Err(CLASS_NAME + "GetLastPingTime", null, exc);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Stores the ticks as a string, the form GetLastPingTime converts back with
        /// Convert.ToInt64, so the round trip keeps full tick precision.
        /// </summary>
        internal static void SetLastPingTime(DateTime pDateTime, string year)
        {
            try
            {
                Microsoft.Win32.RegistryKey RegKeyPing = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GetRegPath(year));
                if (RegKeyPing != null)
                {
                    RegKeyPing.SetValue(KEY_REG_PING, pDateTime.Ticks.ToString());
                    RegKeyPing.Close();
                }
            }
            catch (Exception exc)
            {
                if (Logger != null)
                {
                    Logger.Err(CLASS_NAME + "SetLastPingTime", null, exc);
                }
            }
        }

        /// <summary>
        /// Returns null when the value is absent or holds something other than binary data, since
        /// the byte array cast then throws and is caught.
        /// </summary>
        public static byte[] GetFLOfflineData()
        {
            byte[] data = null;

            try
            {
                Microsoft.Win32.RegistryKey regKey = GetCreate_HKCU_SOLDARIX();
                if (regKey != null)
                {
                    data = (byte[])regKey.GetValue(KEY_FLOATING_OFFLINE, null);
                    regKey.Close();
                }
            }
            catch (Exception exc)
            {
                if (Logger != null)
                {
                    Logger.Err(CLASS_NAME + "GetFLOfflineData", null, exc);
                }
            }

            return data;
        }

        public static void SetFLOfflineData(byte[] data)
        {
            try
            {
                Microsoft.Win32.RegistryKey regKey = GetCreate_HKCU_SOLDARIX();
                if (regKey != null)
                {
                    // Null or empty data removes the stored value. The code first checks that the
                    // value exists, because the single-argument DeleteValue throws when it is
                    // missing. Any other data overwrites it as a binary value.
                    if (data == null || data.Length == 0)
                    {
                        if (regKey.GetValue(KEY_FLOATING_OFFLINE, null) != null)
                        {
                            regKey.DeleteValue(KEY_FLOATING_OFFLINE);
                        }
                    }
                    else
                    {
                        regKey.SetValue(KEY_FLOATING_OFFLINE, data, Microsoft.Win32.RegistryValueKind.Binary);
                    }
                    regKey.Close();
                }
            }
            catch (Exception exc)
            {
                if (Logger != null)
                {
                    Logger.Err(CLASS_NAME + "SetFLOfflineData", null, exc);
                }
            }
        }

        #region Registry Utility

        private static Microsoft.Win32.RegistryKey GetCreate_HKCU_SOLDARIX()
        {
            // Create the key and grant the current user access to it
            string userAccount = Environment.UserDomainName + "\\" + Environment.UserName;
            RegistrySecurity rSec = new RegistrySecurity();
            RegistryAccessRule rule = new RegistryAccessRule(userAccount, RegistryRights.QueryValues | RegistryRights.SetValue | RegistryRights.CreateSubKey | RegistryRights.EnumerateSubKeys | RegistryRights.Notify | RegistryRights.Delete | RegistryRights.ReadPermissions, InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow);
            rSec.AddAccessRule(rule);

            return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_PATH_SOLDARIX, Microsoft.Win32.RegistryKeyPermissionCheck.Default, rSec);
        }

        #endregion


        /// <summary>
        /// Returns -1 when the value is missing, when it is not stored as a DWORD so the int cast
        /// throws, or when the machine-wide key cannot be created or opened.
        /// </summary>
        internal static int GetPrevPingResponse(string year)
        {
            int retVal = -1;

            try
            {
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(GetPingRegPath(year));
                if (regKey != null)
                {
                    retVal = (int)regKey.GetValue(KEY_REG_PING_RESPONSE, -1);
                    regKey.Close();
                }
            }
            catch (Exception exc)
            {
                retVal = -1;

                if (Logger != null)
                {
                    Logger.Err(CLASS_NAME + "GetPrevPingResponse", null, exc);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Writes the response as a DWORD, the form that GetPrevPingResponse casts back to int.
        /// </summary>
        internal static void SetPingResponse(int iPingResponse, string year)
        {
            try
            {
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(GetPingRegPath(year));
                if (regKey != null)
                {
                    regKey.SetValue(KEY_REG_PING_RESPONSE, iPingResponse, Microsoft.Win32.RegistryValueKind.DWord);
                    regKey.Close();
                }
            }
            catch (Exception exc)
            {
                if (Logger != null)
                {
                    Logger.Err(CLASS_NAME + "SetPingResponse", null, exc);
                }
            }
        }

        #endregion
    }
}
