using System;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Globalization;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Windows.Registration
{
	class Util
	{
		internal static BBDialogResult ToBBDialogResult(DialogResult pResult )
		{
			// Relies on BBDialogResult using the same numeric values as DialogResult; any mismatch
			// maps the wrong way with no error.
			return (BBDialogResult)pResult;
		}

        /// <summary>
        /// Reads the period from HKLM, which an installer can write; if the key or value is missing
        /// the given default is returned.
        /// </summary>
        internal static double GetPingPeriod(double pDefLastPingPeriod)
        {   // BB-7068
            double lastPingPeriod = pDefLastPingPeriod;
            try
            {
                RegistryKey CurrentUser = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software");
                if (CurrentUser != null)
                {
                    string strPingPeriod = (string)CurrentUser.GetValue("RegPingPeriod");   // BB-7075
                    // If parsing fails TryParse sets lastPingPeriod to 0, not the default.
                    if (!string.IsNullOrEmpty(strPingPeriod))
                        double.TryParse(strPingPeriod, NumberStyles.Number, NumberUtil.NFI, out lastPingPeriod);
                }
            }
            catch (Exception e)
            {
                RegistrationCoreVM.log.Err("Mirilix.Windows.Registration.Util.GetPingPeriod", null, e);
            }
            return lastPingPeriod;
        }

        internal static DateTime GetLastPingTime()
        {   // BB-7068
            // Note - this value for the latest ping is stored in the current user registry, whereas the
            // ping period is stored in the shares user setting registry (since we can't write it to there
            // via the specified installers)
            DateTime lastPingDate = DateTime.MinValue;
            try
            {
                // CreateSubKey makes the key when missing, so a first run reads no value and
                // returns DateTime.MinValue.
                RegistryKey CurrentUser = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software");
                if (CurrentUser != null)
                {
                    string strregPing = (string)CurrentUser.GetValue("RegPing");
                    CurrentUser.Close();
                    if (strregPing != null)
                    {
                        // The value is stored as Ticks, so it round-trips what SetLastPingTime
                        // writes; Kind is not kept and comes back Unspecified.
                        lastPingDate = new DateTime(long.Parse(strregPing));
                    }
                }
            }
            catch (Exception e)
            {
                RegistrationCoreVM.log.Err("Mirilix.Windows.Registration.Util.GetLastPingTime", null, e);
            }
            return lastPingDate;
        }

        internal static void SetLastPingTime(DateTime pLastPingDate)
        {   // BB-7068
            // Note - this value for the latest ping is stored in the current user registry, whereas the
            // ping period is stored in the shares user setting registry (since we can't write it to there
            // via the specified installers)
            try
            {
                RegistryKey CurrentUser = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software");
                if (CurrentUser != null)
                {
                    // Stored as a tick string so GetLastPingTime can read it back with long.Parse.
                    CurrentUser.SetValue("RegPing", pLastPingDate.Ticks.ToString());
                    CurrentUser.Close();
                }
            }
            catch (Exception e)
            {
                RegistrationCoreVM.log.Err("Mirilix.Windows.Registration.Util.SetLastPingTime", null, e);
            }
        }

        #region FL - XR026.09.16 - XX49143

        /// <summary>
        /// To support FL's offline floating-user licensing.
        /// Return the stored opaque offline license data. XR026.10.07 Update to new interface vNext
        /// </summary>
        /// <returns></returns>
        public static byte[] GetFLOfflineData()
        {
            byte[] data = null;
            try
            {
                RegistryKey CurrentUser = Registry96_15_5();
                if (CurrentUser != null)
                {
                    // Returns null if nothing is stored; a value of another registry type throws
                    // on the cast and is logged, also returning null.
                    data = (byte[])CurrentUser.GetValue("96.15.5");
                    CurrentUser.Close();
                }
            }
            catch (Exception e)
            {
                RegistrationCoreVM.log.Err("Mirilix.Windows.Registration.Util.GetFLOfflineData", null, e);
            }
            return data;
        }

        /// <summary>
        /// To support FL's offline floating-user licensing.
        /// Store the opaque offline license data. XR026.10.07 Update to new interface vNext
        /// If the data is null or empty, any stored data is removed.
        /// </summary>
        /// <param name="data"></param>
        public static void SetFLOfflineData(byte[] data)
        {
            try
            {
                RegistryKey CurrentUser = Registry96_15_5();
                if (CurrentUser != null)
                {
                    // Null or empty data deletes the value, so an empty array is never stored and
                    // a later Get returns null.
                    if (data == null || data.Length <= 0)
                    {
                        // remove any stored data. XR026.10.10
                        if (CurrentUser.GetValue("96.15.5") != null)
                        {
                            CurrentUser.DeleteValue("96.15.5");
                        }
                    }
                    else
                    {
                        CurrentUser.SetValue("96.15.5", data, RegistryValueKind.Binary);
                    }
                    CurrentUser.Close();
                }
            }
            catch (Exception e)
            {
                RegistrationCoreVM.log.Err("Mirilix.Windows.Registration.Util.SetFLOfflineData", null, e);
            }
        }

        /// <summary>
        /// Utility to get the specific registry for 96.15.5. XR026.08.21
        /// </summary>
        private static RegistryKey Registry96_15_5()
        {
            // Grants the current domain user rights on the key; only applies when CreateSubKey
            // actually creates it.
            String username = Environment.UserDomainName + @"\" + Environment.UserName;
            RegistrySecurity secObj = new RegistrySecurity();
            RegistryAccessRule accRule = new RegistryAccessRule(username,
                    RegistryRights.QueryValues | RegistryRights.SetValue | RegistryRights.CreateSubKey | RegistryRights.EnumerateSubKeys | RegistryRights.Notify | RegistryRights.Delete | RegistryRights.ReadPermissions,
                    InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow);
            secObj.AddAccessRule(accRule);
            // The only difference to the ping time methods is HKCU.CreateSubKey with a RegistrySecurity.
            RegistryKey CurrentUser = Registry.CurrentUser.CreateSubKey("Software\\SOLDARIX", RegistryKeyPermissionCheck.Default, secObj);
            return CurrentUser;
        }

        #endregion
    }
}
