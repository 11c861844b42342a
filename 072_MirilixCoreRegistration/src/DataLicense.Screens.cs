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
        public DataLicenseScreens CurrentScreen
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
            set { _currentScreen = value == DataLicenseScreens.Manual ? DataLicenseScreens.MANUAL_AUTH : value; }
        }

        public bool ShowFinishScreen { get; set; } = true;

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

        public bool RegisterKeys(string pSerialNumber, string pPart1, string pPart2)
        {
            return RegisterKeys(pSerialNumber, pPart1, pPart2, GetLicenseTypeFromSerial(pSerialNumber));
        }

        public bool AuthorizeKeys(string pComputerKey)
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

        public string ProductName
        {
            get { return (ProductInformation.ProductName ?? _companyName) + " " + ProductCodeToEditionString(_productCode); }
        }

        public string VersionNumberString
        {
            get { return _productVersionMajor + "." + _productVersionMinor + "." + _productVersionPatchNumber; }
        }

        public string VersionNumberStringFormated
        {
            get { return string.IsNullOrEmpty(ProductInformation.ProductDisplayVersion) ? VersionNumberString : ProductInformation.ProductDisplayVersion; }
        }

        /// <summary>
        /// The product key as the dialogs show a stored one: masked, or empty without a key.
        /// </summary>
        public string ProductKeyFormattedMasked
        {
            get { return string.IsNullOrEmpty(_productKey1) && string.IsNullOrEmpty(_productKey2) ? string.Empty : RegistrationStrings.ProductKeyMask; }
        }

        public string TrialSubtitle
        {
            get { return Properties.Resources.RegTrialSubtitle; }
        }

        /// <summary>
        /// The trial uses left, as the registration dialogs word them.
        /// </summary>
        public string InfoFormated
        {
            get
            {
                int remainingUses = this.TrialRemainingUses;
                if (remainingUses > 1)
                    return string.Format(Properties.Resources.RegTrialNormalInfo, remainingUses);
                if (remainingUses == 1)
                    return string.Format(Properties.Resources.RegTrialLastInfo, remainingUses);
                return Properties.Resources.RegTrialExpiredInfo;
            }
        }

        /// <summary>
        /// The status line: authorized, waiting for authorization, or the trial subtitle.
        /// </summary>
        public string TrialMessage
        {
            get
            {
                if (this.Authorized == "True")
                    return Properties.Resources.MsgAuthSuccessful;
                if (this.Registered == "True")
                    return Properties.Resources.MsgToAuthorize;
                return Properties.Resources.RegTrialSubtitle;
            }
        }

        /// <summary>
        /// The registration dialog is shown when forced or when 7 or fewer trial uses remain.
        /// </summary>
        public bool DisplayTrial(bool pForceDisplay)
        {
            return pForceDisplay || this.TrialRemainingUses <= 7;
        }

        /// <summary>
        /// The message for the last error of a registration attempt; empty without one.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                switch (LastErrorCode)
                {
                    case DataLicenseErrorCodes.InvalidRegUserPrivileges: return Properties.Resources.ERR_USER_PRIVILEGES;
                    case DataLicenseErrorCodes.InvalidLicenseVersion: return Properties.Resources.ERR_INVALID_VERSION;
                    case DataLicenseErrorCodes.InvalidLicenseProdCode: return Properties.Resources.ERR_INVALID_PRODUCT_CODE;
                    case DataLicenseErrorCodes.NoError: return string.Empty;
                    default: return Properties.Resources.WARN_INVALID_REGISTRATION;
                }
            }
        }

        public void ErrorMessageClear()
        {
            ClearErrorCode();
        }

        /// <summary>
        /// Every authorization method (online, manual, e-mail, phone, mail) is offered.
        /// </summary>
        public bool GetDisplayAuthMethod(DataLicenseDisplayAuthFlags pMethod)
        {
            return (DataLicenseDisplayAuthFlags.ALL & pMethod) != 0;
        }

        public string CompanyURL
        {
            get { return Properties.Resources.CompanyURL; }
        }

        public string ContactURL
        {
            get { return Properties.Resources.CompanyURL; }
        }

        public string ContactEmail
        {
            get { return Properties.Resources.LicensingAndRegistrationSupportEmail; }
        }

        public string ContactCompany
        {
            get { return _companyName; }
        }

        public string ContactName
        {
            get { return string.Empty; }
        }

        public string ContactAddressLine1
        {
            get { return string.Empty; }
        }

        public string ContactAddressLine2
        {
            get { return string.Empty; }
        }

        public string ContactAddressLine3
        {
            get { return string.Empty; }
        }

        public string PhoneDescription1
        {
            get { return Properties.Resources.StrAuthPhoneLabel; }
        }

        public string PhoneNumber1
        {
            get { return Properties.Resources.StrAuthPhoneNumber; }
        }

        public string PhoneDescription2
        {
            get { return string.Empty; }
        }

        public string PhoneNumber2
        {
            get { return string.Empty; }
        }

        public string PhoneDescription3
        {
            get { return string.Empty; }
        }

        public string PhoneNumber3
        {
            get { return string.Empty; }
        }
    }
}
