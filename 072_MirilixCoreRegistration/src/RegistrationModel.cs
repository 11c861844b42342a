using System;
using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Registration.WebAPI;
using IBBRegistry = Mirilix.Core.Utilities.IBBRegistry;

namespace Mirilix.Core.Registration
{
    /// <summary>
    /// The licensing state of the process: loads the stored licence through DataLicense, runs the
    /// web commands against the licensing provider and keeps the floating seat through FloatLicense.
    /// One instance is made by GetRegModelSingleton; later calls return it and ignore their arguments.
    /// </summary>
    internal class RegistrationModel : IRegistrationInternal
    {
        private const string CLASS_NAME = "Core.Registration.RegistrationModel.";

        public const string STR_TRUE = "True";

        public event LicenseEventHandler OnLicenseStatusChange;

        /// <summary>
        /// The logger of the singleton, for the static helpers of this assembly.
        /// </summary>
        internal static ILogger log
        {
            get { return s_oSingleton != null ? s_oSingleton.Logger : null; }
        }

        public ILogger Logger { get; set; }

        public Mirilix.Licensing.Client.IProvider LicensingProvider { get; private set; }

        /// <summary>
        /// The licensing service address handed to the authorization dialogs.
        /// </summary>
        internal string _providerLicensingBaseURL;

        internal IBBRegistry Registry
        {
            get { return _registry; }
        }

        public string ApplicationName { get; set; }

        public ApplicationContextType ApplicationType { get; set; }

        public ProductCodeEnum ProductCode
        {
            get
            {
                DataLicense license = LoadDataLicense();
                return license != null ? license.ProductCode : ProductCodeEnum.Extreme;
            }
        }

        internal FloatLicense GetFloatLicense
        {
            get { return m_oFloatLicense; }
        }

        internal static RegistrationModel GetRegModelSingleton(
            ApplicationContextType AppType,
            RegistrationAPI registration,
            IBrandManager brand,
            IFileSourceFactory fileFactory,
            string localDataFolder,
            ILogger logger,
            Mirilix.Licensing.Client.IProvider provider,
            IBBRegistry registry)
        {
            if (s_oSingleton == null)
            {
                s_oSingleton = new RegistrationModel(AppType, registration, brand, fileFactory, localDataFolder, logger, provider, registry);
            }
            return s_oSingleton;
        }

        private RegistrationModel(
            ApplicationContextType AppType,
            RegistrationAPI registration,
            IBrandManager brand,
            IFileSourceFactory fileFactory,
            string localDataFolder,
            ILogger logger,
            Mirilix.Licensing.Client.IProvider provider,
            IBBRegistry registry)
        {
            ApplicationType = AppType;
            ApplicationName = string.Empty;
            _registration = registration;
            _brand = brand;
            _fileFactory = fileFactory;
            _localDataFolder = localDataFolder;
            _registry = registry ?? new Mirilix.Core.Utilities.BBRegistry();
            Logger = logger;

            _providerLicensingBaseURL = RegistrationCoreVM.RESOURCE_ID;
            LicensingProvider = provider ?? new Mirilix.Licensing.Client.Provider(
                RegistrationCoreVM.AUTHORITY,
                RegistrationCoreVM.CLIENT_ID,
                RegistrationCoreVM.RESOURCE_ID,
                RegistrationCoreVM.CLID_PASSWORD,
                null,
                null);
        }

        /// <summary>
        /// Reads the stored licence; null when none is stored or its checksum does not hold.
        /// </summary>
        internal DataLicense LoadDataLicense()
        {
            DataLicense license = new DataLicense(true, Logger, _brand, _registry);
            if (!license.ReadFromRegistry())
            {
                Logger?.Debug(CLASS_NAME + "LoadDataLicense", "no valid licence stored: " + license.LastErrorCode);
                return null;
            }
            return license;
        }

        public void DoApplicationExit(object sender, EventArgs e)
        {
            FloatingLicenseRelease();
        }

        public void ReleaseResources()
        {
            if (m_oFloatLicense != null)
            {
                m_oFloatLicense.ThreadStop();
            }
        }

        public bool IsRegistered()
        {
            return IsRegistered(null);
        }

        public bool IsRegistered(HashSet<ProductCodeEnum> productCodes)
        {
            DataLicense license = LoadDataLicense();
            return license != null && license.Registered == STR_TRUE && license.Authorized == STR_TRUE
                && (productCodes == null || productCodes.Contains(license.ProductCode));
        }

        public bool IsRegisteredOrInTrial()
        {
            return IsRegisteredOrInTrial(null);
        }

        public bool IsRegisteredOrInTrial(HashSet<ProductCodeEnum> productCodes)
        {
            DataLicense license = LoadDataLicense();
            return license != null && (productCodes == null || productCodes.Contains(license.ProductCode))
                && ((license.Registered == STR_TRUE && license.Authorized == STR_TRUE) || license.TrialRemainingUses > 0);
        }

        /// <summary>
        /// A perpetual licence authorized under another computer name tells the licensing service
        /// the new name (the update command); false when the service did not take it.
        /// </summary>
        public bool HandlePerpetualLicenseComputerNameChange(string msgComplete)
        {
            DataLicense license = LoadDataLicense();
            if (license == null || license.Authorized != STR_TRUE || license.LicenseType != LicenseType.Regular)
                return true;

            if (string.Equals(license.ComputerName, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return true;

            AWebCommand update = GetProcessUpdateVersion(Environment.MachineName);
            _registration.PerformCommandWithProgress(license, Properties.Resources.MsgOnlineAuthorization, null, update, false, false, msgComplete);
            return update.Status == AWebCommand.WebCommandStatus.Success;
        }

        public string GetSerialNumber()
        {
            DataLicense license = LoadDataLicense();
            return license != null ? license.SerialNumber : string.Empty;
        }

        public bool IsSnPkSameAsRegistered(string serialNum, string ProdKey)
        {
            DataLicense license = LoadDataLicense();
            return license != null && license.Registered == STR_TRUE
                && string.Equals(license.SerialNumber, serialNum != null ? serialNum.Trim() : null, StringComparison.Ordinal)
                && string.Equals(license.ProductKeyFormatted, ProdKey != null ? ProdKey.Trim() : null, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the stored licence back (with its edition) so that a damaged copy is restored.
        /// </summary>
        public bool PushLicense()
        {
            DataLicense license = LoadDataLicense();
            if (license == null)
                return false;
            license.SaveEdition();
            return license.SaveChanges();
        }

        public bool ExpireTrial()
        {
            DataLicense license = LoadDataLicense();
            if (license == null || license.Authorized == STR_TRUE)
                return false;
            license.MarkExpired(0, true);
            return true;
        }

        /// <summary>
        /// Sends the interval ping for the stored licence and waits for it; false when the server
        /// did not answer OK.
        /// </summary>
        public bool Ping()
        {
            DataLicense license = LoadDataLicense();
            if (license == null)
                return false;

            ELPingResetStatus();
            WebCommandPing ping = new WebCommandPing(this, false, _brand.ProductYear);
            System.Threading.Tasks.Task task = ping.ExecASync(license, null);
            if (task != null)
            {
                task.Wait();
                ping.PostProcessCommand(license, null);
            }
            return IsELPingOK && !IsELPingRevoked;
        }

        /// <summary>
        /// Saves the licence's computer id with the server by a ping that is only recorded.
        /// </summary>
        internal void PingSave(IDataLicense license)
        {
            WebCommandPing ping = new WebCommandPing(this, true, _brand.ProductYear);
            ping.ExecASync(license, null);
        }

        void IRegistrationModel.DispatchLicenseStatusEvents(IDataLicense pDataLicense, EnumLicenseTransitionState eLicenseStatus, string szMessage)
        {
            DispatchLicenseStatusEvents(pDataLicense, eLicenseStatus, szMessage);
        }

        public void DispatchLicenseStatusEvents(IDataLicense license, EnumLicenseTransitionState transType, string message = "")
        {
            LicenseEventHandler handler = OnLicenseStatusChange;
            if (handler == null)
                return;
            try
            {
                handler(license, transType, message ?? string.Empty);
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "DispatchLicenseStatusEvents", null, ex);
            }
        }

        /// <summary>
        /// Tells the server the licence is being revoked, drops the local registration and tells
        /// the server it is revoked. Revokes on the same lock object run one at a time.
        /// </summary>
        public bool RevokeLicense(object oObjectForLock, IDataLicense pDataLicense)
        {
            if (pDataLicense == null)
                return false;

            lock (oObjectForLock ?? s_oRevokeLock)
            {
                string serial = pDataLicense.SerialNumber;
                string productKey = pDataLicense.ProductKeyFormatted;
                string computerId = pDataLicense.ComputerID;

                if (!FloatLicense.NotifyRevoking(LicensingProvider, pDataLicense, serial, productKey, computerId, Environment.UserName))
                    return false;

                pDataLicense.UnRegisterKeys();
                DataLicense stored = pDataLicense as DataLicense;
                if (stored != null)
                    stored.SaveChanges();

                FloatLicense.NotifyRevoked(LicensingProvider, pDataLicense, serial, productKey, computerId, Environment.UserName);
                DispatchLicenseStatusEvents(pDataLicense, EnumLicenseTransitionState.Revoked, ELPingMessage);
                return true;
            }
        }

        public bool CheckAndDoRevoke()
        {
            if (!IsELPingRevoked)
                return false;
            DataLicense license = LoadDataLicense();
            if (license == null || license.SerialNumber != m_szELPingSerial)
                return false;
            return RevokeLicense(s_oRevokeLock, license);
        }

        public void FloatingLicenseRelease()
        {
            if (m_oFloatLicense == null)
                return;
            try
            {
                m_oFloatLicense.SignalLicenseStop();
                m_oFloatLicense.ThreadStop();
                if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline)
                    m_oFloatLicense.RecordAppOfflineAtExit();
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "FloatingLicenseRelease", null, ex);
            }
        }

        internal void FloatingLicenseThreadStart(IDataLicense licenseDc, string applicationName, ApplicationContextType applicationType, string userToken, string localDataFolder, IFileSourceFactory fileFactory)
        {
            m_oFloatLicense = FloatLicense.GetOrCreateInstance(this, Logger, localDataFolder, fileFactory);
            m_oFloatLicense.SignalReset();
            m_oFloatLicense.ThreadStart(licenseDc, applicationName, applicationType, userToken);
        }

        internal string GetFormatedTimeSpan()
        {
            return RegistrationCoreVM.GetFormatedTimeSpan();
        }

        internal AWebCommand GetProcessWebAuth(string language, string computerName)
        {
            return new WebCommandAuth(this, language, computerName);
        }

        internal AWebCommand GetProcessUnregister(bool pStopUnregisterOnAbort, bool notify)
        {
            return new WebCommandUnregister(this, pStopUnregisterOnAbort, notify);
        }

        internal AWebCommand GetProcessUpdateVersion(string computerName)
        {
            return new WebCommandUpdateVersion(this, computerName, _registration);
        }

        public bool IsELPingOK { get; set; }

        public bool IsELPingPending { get; set; }

        public bool IsELPingRevoked { get; private set; }

        public string ELPingMessage { get; private set; }

        public void ELPingResetStatus()
        {
            IsELPingOK = false;
            IsELPingPending = false;
            IsELPingRevoked = false;
            ELPingMessage = string.Empty;
            m_szELPingSerial = null;
        }

        public void ELPingSetStatus(string serialNum, EnumLicenseTransitionState licenseState, string message)
        {
            m_szELPingSerial = serialNum;
            IsELPingPending = false;
            IsELPingRevoked = licenseState == EnumLicenseTransitionState.Revoked;
            IsELPingOK = !IsELPingRevoked;
            ELPingMessage = message;
        }

        public LicenseType GetLicenseTypeFromSerial(string serialNum)
        {
            return DataLicense.GetLicenseTypeFromSerial(serialNum);
        }

        public void TurnOnRegMutexes()
        {
            RegistrationMutex.TurnOnMutexes();
        }

        public bool IsLicenseOpenLicense(IDataLicense pDatalicense)
        {
            return pDatalicense != null && FloatLicense.isSerialNumFloating(pDatalicense.SerialNumber);
        }

        public bool IsLicenseUniversalLicense(IDataLicense pDataLicense)
        {
            return pDataLicense != null && pDataLicense.LicenseType == LicenseType.Universal;
        }

        public bool IsLicenseFloating(IDataLicense pDataLicense)
        {
            return IsLicenseOpenLicense(pDataLicense);
        }

        public string GetFloatingLicenseStatusDescription(EnumFloatLicenseStatus LicenseStatus)
        {
            switch (LicenseStatus)
            {
                case EnumFloatLicenseStatus.Registered: return Properties.Resources.MsgLicStatusRegistered;
                case EnumFloatLicenseStatus.Unregistered: return Properties.Resources.MsgLicStatusUnregistered;
                case EnumFloatLicenseStatus.Connected: return Properties.Resources.MsgLicStatusConnected;
                case EnumFloatLicenseStatus.Verified: return Properties.Resources.MsgLicStatusVerified;
                case EnumFloatLicenseStatus.NotVerified: return Properties.Resources.MsgLicStatusNotVerified;
                case EnumFloatLicenseStatus.Offline: return Properties.Resources.MsgLicStatusOffline;
                case EnumFloatLicenseStatus.Revoke: return Properties.Resources.MsgLicStatusRevoked;
                default: return Properties.Resources.MsgLicStatusUnknown;
            }
        }

        public void SendFLStatusChangeEvents(IDataLicense pDatalicense, EnumFloatLicenseStatus floatLicenseStatus, LicenseInfo2Register Lic2Reg = null)
        {
            FloatLicense.FloatingLicenseStatus = floatLicenseStatus;
            FloatLicense.GetOrCreateInstance(this, Logger, _localDataFolder, _fileFactory).SendStatusChangeEvents(pDatalicense, Lic2Reg);
        }

        private static RegistrationModel s_oSingleton = null;
        private static readonly object s_oRevokeLock = new object();

        private readonly RegistrationAPI _registration;
        private readonly IBrandManager _brand;
        private readonly IFileSourceFactory _fileFactory;
        private readonly string _localDataFolder;
        private readonly IBBRegistry _registry;
        private FloatLicense m_oFloatLicense = null;
        private string m_szELPingSerial;
    }
}
