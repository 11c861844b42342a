/*
 * Supplies the Windows versions of what the base Factory exposes: install and edition data read
 * from HKEY_LOCAL_MACHINE, license serializers, a cached registration UI provider, and ping and
 * offline data kept by Util. The constructor checks proxy needs up front and hooks
 * Application.ApplicationExit, so each WinFactory built adds one more exit subscription.
 */
using Mirilix.Core.Registration.Dependencies;
using Microsoft.Win32;
using System;
using timers = System.Timers;
using System.Windows.Forms;
using Mirilix.Utilities;
using System.Threading;
using System.Resources;

namespace Mirilix.Windows.Registration.Dependencies
{
    public class WinFactory : Factory
    {
        WinRegistrationUIProvider mReg;

        public WinFactory()
            : base()
        {
            WebUtilInfo.CheckProxyRequired();
            
            Application.ApplicationExit += (sender, eventArgs) => ApplicationExitHandler(sender, eventArgs);
        }

        #region Base overrides
        /// <summary>
        /// Returns false with pEdition -1 only when the key is missing; otherwise the Edition value
        /// is unboxed straight to int, so it must exist and be stored as a DWORD or the cast
        /// throws.
        /// </summary>
        public override bool GetEdition(out int pEdition)
        {
            pEdition = -1;
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software");
            if (regKey == null)
            {
                return false;
            }
            pEdition = (int)regKey.GetValue("Edition");
            regKey.Close();
            return true;
        }

        public override string InstallPath
        {
            get
            {
                string installFolder = @"C:\program files\Mirilix Software\";
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software");
                if (regKey != null)
                {
                    // The GetValue default covers a missing value and the hard-coded folder covers
                    // a missing key; a stored value is returned exactly as stored, trailing
                    // backslash or not.
                    installFolder = (string)regKey.GetValue("InstallFolder", installFolder);
                    regKey.Close();
                }
                return installFolder;
            }
        }

        public override string RegsteinPath
        {
            get
            {
                // Same fallback pattern as InstallPath, read from the V4 key.
                string installFolder = @"C:\Program Files\Common Files\Mirilix Software\Regstein\V4\";
                string fullRegsteinRegKeyPath = @"SOFTWARE\Mirilix Software\RegStein\V4";
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(fullRegsteinRegKeyPath);
                if (regKey != null)
                {
                    installFolder = (string)regKey.GetValue("InstallFolder", installFolder);
                    regKey.Close();
                }
                return installFolder;
            }
        }

        public override IDataLicenseSerializer CreateDataLicenseSerializer()
        {
            return new WinDataLicenseSerializer();
        }

        public override IRegistrationUIProvider GetRegistrationUIProvider()
        {
            // Created on the first call and cached, so every later call returns the same provider.
            if (mReg == null)
            {
                mReg = new WinRegistrationUIProvider();
            }
            return mReg;
        }

        public override bool SaveSerialNumber(string pSN)
        {
            // Returns true whatever the registry calls did, since SaveSerialNumber reports no
            // result.
            new WinDataLicenseSerializer().SaveSerialNumber(pSN);
            return true;
        }

        public override double GetPingPeriod(double pDefaultPeriod)
        {
            return (Util.GetPingPeriod(pDefaultPeriod));
        }

        public override DateTime LastPingTime
        {
            set { Util.SetLastPingTime(value); }
            get { return Util.GetLastPingTime(); }
        }

        public override byte[] FLOfflineData
        {
            set { Util.SetFLOfflineData(value); }
            get { return Util.GetFLOfflineData(); }
        }

        public override string LanguageCode
        {
            get 
            {
                if (Mirilix.Utilities.LocalizationUtil.IsInternational)
                {
                    // Returns the UI culture's lower-case two-letter ISO code, e.g. "de" for
                    // de-DE; Norwegian cultures are merged, so nb-NO gives "nb" and then "no".
                    var twoLetterLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower();

                    switch (twoLetterLanguage.ToLower())
                    {
                        // Norwegian (Bokmal) and Norwegian (Nynorsk) have the same
                        // non-unique ISO code - change it to only "no" for both
                        case "nb":
                        case "nn":
                            twoLetterLanguage = "no";
                            break;
                    }

                    return twoLetterLanguage;
                }

                return null;
            }
        }
        #endregion Base overrides
    }
}
