using System;
using Mirilix.Core.Registration.Dependencies;

namespace Mirilix.Core.Registration
{
    internal partial class DataLicense
    {
        private DataLicenseScreens _currentScreen = DataLicenseScreens.REGISTRATION;

        /// <summary>
        /// A licence over the brand, registry and log of RegistrationCoreVM's registration.
        /// </summary>
        internal DataLicense(bool pInit)
            : this(pInit, RegistrationCoreVM.log, RegistrationCoreVM.Registration.Brand, RegistrationCoreVM.Model.Registry)
        {
        }

        /// <summary>
        /// The screen the licence is at: registration until it is registered, the finish screen
        /// once it is authorized, and in between authorization (or the manual or web authorization
        /// screen when one was set).
        /// </summary>
        internal DataLicenseScreens CurrentScreen
        {
            get
            {
                if (this.Registered != "True")
                    return DataLicenseScreens.REGISTRATION;
                if (this.Authorized == "True")
                    return DataLicenseScreens.FINISH_REG;
                if (_currentScreen == DataLicenseScreens.MANUAL_AUTH || _currentScreen == DataLicenseScreens.WEB_AUTH)
                    return _currentScreen;
                return DataLicenseScreens.AUTHORIZATION;
            }
            set { _currentScreen = value; }
        }

        internal bool ShowFinishScreen { get; set; } = true;

        /// <summary>
        /// Whether a web command may run for this licence when its monthly ping is due.
        /// </summary>
        internal bool ExecWebCmdIfMonthlyPinged { get; private set; }

        internal void SetExecWebCmdIfMonthlyPinged(bool pExec)
        {
            ExecWebCmdIfMonthlyPinged = pExec;
        }

        /// <summary>
        /// Reads the stored licence for the product code. Returns the key material it holds (its
        /// computer key, or its computer id when it has no computer key yet); null when no valid
        /// licence is stored or a registered one is for another product.
        /// </summary>
        internal string ProcessLicense(int pProductCode)
        {
            if (!ReadFromRegistry())
                return null;

            if (this.Registered == "True" && (int)this.ProductCode != pProductCode)
                return null;

            ScanLicenses();
            return string.IsNullOrEmpty(this.ComputerKey) ? this.ComputerID : this.ComputerKey;
        }

        internal bool ValidateKeys(string pComputerKey)
        {
            return validateKeys() && (pComputerKey == this.ComputerKey || pComputerKey == this.ComputerID);
        }

        /// <summary>
        /// The serial number's first two digits (97, 98, 99, ...); empty without a serial number.
        /// </summary>
        internal string SerialNumberPrefix
        {
            get { return (_serialNumber != null && _serialNumber.Length >= 2) ? _serialNumber.Substring(0, 2) : string.Empty; }
        }

        /// <summary>
        /// Loads the stored licence into this one; true when one is stored and its serial number
        /// has the given prefix.
        /// </summary>
        internal bool LoadPreviousSerialNum(string pPrefix)
        {
            return ReadFromRegistry() && this.SerialNumber.StartsWith(pPrefix ?? string.Empty, StringComparison.Ordinal);
        }

        /// <summary>
        /// Sets the current screen from the registration state.
        /// </summary>
        internal void ScanLicenses()
        {
            _currentScreen = this.CurrentScreen;
        }

        internal bool RegisterKeys(string pSerialNumber, string pPart1, string pPart2)
        {
            return RegisterKeys(pSerialNumber, pPart1, pPart2, GetLicenseTypeFromSerial(pSerialNumber));
        }

        internal bool AuthorizeKeys(string pComputerKey)
        {
            return AuthorizeKeys(pComputerKey, Environment.MachineName);
        }

        /// <summary>
        /// Checks the computer key read from the store against this computer again.
        /// </summary>
        internal void ApplyComputerKey(string pComputerKey)
        {
            if (!string.IsNullOrEmpty(this.ComputerKey) && pComputerKey == this.ComputerKey && this.Registered == "True")
            {
                AuthorizeKeys(pComputerKey, this.ComputerName);
            }
        }

        /// <summary>
        /// Difference of the major versions; 0 when both licences are of the same version series.
        /// </summary>
        internal int DifferingVersionNumber(DataLicense pOther)
        {
            return _productVersionMajor - pOther._productVersionMajor;
        }

        internal void MarkAsExpired(int pExpireCode, bool pSaveInfo)
        {
            MarkExpired(pExpireCode, pSaveInfo);
        }

        /// <summary>
        /// Writes the licence back (coded) when it changed since it was read.
        /// </summary>
        internal void EncryptLicense(bool pOpening)
        {
            if (_dirty)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// Brings the trial count up to date; true while trial uses remain and the trial is not
        /// marked expired.
        /// </summary>
        internal bool ComputeRemainingTrialUsesDisplayThreshold(bool pSaveInfo)
        {
            NormalizeTrialLimit(pSaveInfo);
            return this.TrialRemainingUses > 0 && !_trialExpired;
        }

        /// <summary>
        /// A registered electronic licence (serial 97) is saved rather than authorized online; true
        /// when that applies and the save succeeds.
        /// </summary>
        internal bool IsContinousModalWebAuthoriszationRecommented()
        {
            return ExecWebCmdIfMonthlyPinged
                && this.Registered == "True"
                && this.SerialNumber.StartsWith("97", StringComparison.Ordinal)
                && SaveChanges();
        }

        internal string ProductName
        {
            get { return (ProductInformation.ProductName ?? _companyName) + " " + ProductCodeToEditionString(_productCode); }
        }

        internal string VersionNumberString
        {
            get { return _productVersionMajor + "." + _productVersionMinor + "." + _productVersionPatchNumber; }
        }
    }
}
