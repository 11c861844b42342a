/*
 * Drives product registration, authorization, unregistration and floating-seat acquisition for the
 * host application, through one process-wide instance built by Create together with a shared
 * RegistrationModel. Public entry points load the DataLicense from the model. They then either
 * walk the user through a loop of modal dialogs (ProcessForms) or run a web command from the model
 * through PerformCommandWithProgress, which shows or waits on a progress window and turns error
 * states into log entries and message boxes. Floating licenses work by starting the model's
 * background thread and then polling the static FloatLicense status until it leaves Registered or
 * Connected. Most license-changing entry points hold a BBMutex on one shared key while they work.
 * Dialogs stay cached in fields until CloseForms drops them at the end of each flow.
 */
using System;
using System.IO;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using IBBRegistry = Mirilix.Core.Utilities.IBBRegistry;
using Mirilix.Core.Utilities.IO;
using IBBMutex = Mirilix.Core.Utilities.IBBMutex;
using Mirilix.Core.Utilities.Brand;
using Microsoft.Win32;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration.WebAPI;

namespace Mirilix.Core.Registration
{
    /// <summary>
    /// Instances only come from Create, because the constructor is private. The two static fields
    /// at the bottom hold the single instance and its model for the whole process.
    /// </summary>
    public class RegistrationAPI : IRegistration
    {
        /// Class Name
        private const string CLASS_NAME = "Core.Registration.RegistrationAPI.";

        public System.Action<Object, EventArgs> ApplicationExitHandler => BBMutex.ApplicationExitHandler;

        /// <summary>
        /// Reads through to the model singleton, so a logger swapped in by SetLog is seen by every
        /// caller. The null-conditional calls throughout cover a model whose logger is null.
        /// </summary>
        public ILogger Logger => _registrationModelSingleton.Logger;

        public IBrandManager Brand { get; }

        public IFileSourceFactory FileFactory { get; }

        public string LocalDataFolder { get; }

        public string Language { get; }

        public bool IsBeta { get; }

        /// <summary>
        /// Exposes the same RegistrationModel object that the static field holds, typed as its
        /// interface.
        /// </summary>
        public IRegistrationModel Model => _registrationModelSingleton;

        // ----------------------------------------------------------------------

        public static IRegistration Create(
            ApplicationContextType AppType,
            IBrandManager brand,
            IFileSourceFactory fileFactory,
            string localDataFolder,
            string language,
            ILogger logger,
            bool isBeta
        )
        {
            // Delegates with no licensing provider and no registry, leaving the model to decide
            // what those nulls mean.
            return Create(
                AppType: AppType,
                brand: brand,
                fileFactory: fileFactory,
                localDataFolder: localDataFolder,
                language: language,
                logger: logger,
                isBeta: isBeta,
                provider: null,
                registry: null);
        }

        public static IRegistration Create(
            ApplicationContextType AppType,
            IBrandManager brand,
            IFileSourceFactory fileFactory,
            string localDataFolder,
            string language,
            ILogger logger,
            bool isBeta,
            Licensing.Client.IProvider provider,
            IBBRegistry registry)
        {
            // Only the first call builds anything. Later calls return the existing instance and
            // ignore all of their arguments, including a different AppType, brand or logger.
            if (_registrationSingleton == null)
            {
                _registrationSingleton = new RegistrationAPI(brand, fileFactory, localDataFolder, language, isBeta);
                // The model is built after the API instance because it receives that instance as
                // its registration argument. Until this line runs, Logger and Model on the new
                // instance would read a null field.
                _registrationModelSingleton = RegistrationModel.GetRegModelSingleton(
                    AppType: AppType,
                    registration: _registrationSingleton,
                    brand: brand,
                    fileFactory: fileFactory,
                    localDataFolder: localDataFolder,
                    logger: logger,
                    provider: provider,
                    registry: registry);
            }

            return _registrationSingleton;
        }

        // ----------------------------------------------------------------------
        /// ctor
        private RegistrationAPI(IBrandManager brand, IFileSourceFactory fileFactory, string localDataFolder, string language, bool isBeta)
        {
            Brand = brand;
            FileFactory = fileFactory;
            LocalDataFolder = localDataFolder;
            Language = language;
            IsBeta = isBeta;

            // The brand's version numbers are narrowed to ushort and kept for the license version
            // comparison in ProcessForms.
            _majorVersion = (ushort)Brand.MajorVersion;
            _minorVersion = (ushort)Brand.MinorVersion;

            // Stay-on-top starts off. Each entry point resets it from its owner through
            // SetStayOnTop, and CloseForms turns it off again.
            m_bStayOnTop = false;
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// Builds the message box once and reuses it. The help file chosen on that first call stays
        /// for every later call, whatever showHelpbutton says then; that file is null if the first
        /// call asked for no help button.
        /// </summary>
        private IUIMsgBox GetMessageBox(bool showHelpbutton = true)
        {
            // The help file is looked up in the install folder that RegsteinPath resolves from the
            // registry or its built-in default.
            string file = RegsteinPath + "\\MirilixRegistration.chm";

            if (!showHelpbutton)
            {
                file = null;
            }
            if (m_dialogMsgBox == null)
            {
                m_dialogMsgBox = new Core.Registration.Dialogs.WinMsgBox(file, Properties.Resources.MsgRegistration, null);
            }

            return m_dialogMsgBox;
        }

        private string RegsteinPath
        {
            get
            {
                // Default folder built from the brand's product year. It is returned unchanged
                // when the registry key is missing.
                string strRegsteinPath = "C:\\Program Files\\Common Files\\Mirilix Software\\Mirilix Revu\\" + Brand.ProductYear + "\\Regstein\\V4\\";

                // OpenSubKey opens the key under HKLM read-only and returns null when the key does
                // not exist, which the check below handles.
                RegistryKey rKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\" + Brand.ProductYear + "\\RegStein\\V4");

                if (rKey != null)
                {
                    // GetValue falls back to the default path when the InstallFolder value is
                    // missing. The cast expects a string value, and any exception from it reaches
                    // the caller.
                    strRegsteinPath = (String)rKey.GetValue("InstallFolder", strRegsteinPath);

                    rKey.Close();
                }

                return strRegsteinPath;
            }
        }

        /// <summary>
        /// Shows text through the cached box. iHelpID picks the help topic offered to the user; the
        /// floating-license messages pass -1 together with showHelp false.
        /// </summary>
        public BBRegDialogResult MsgBox(
            Object pOwner, 
            string strMsg,
            IUIMsgBoxEnums.MSGBOX_BUTTONS buttons = IUIMsgBoxEnums.MSGBOX_BUTTONS.OK,
            IUIMsgBoxEnums.MSGBOX_ICON icon = IUIMsgBoxEnums.MSGBOX_ICON.NONE,
            int iHelpID = 10,
            bool showHelp = true) // 10 is Registration help.
        {
            // showHelp only matters if this is the first box created, as GetMessageBox explains.
            return GetMessageBox(showHelp).MsgBox(pOwner, strMsg, buttons, icon, iHelpID);
        }

        internal void ShowHelp(Object pParent, int pHelpId)
        {
            // Uses the default help-button setting, so the first box may be created here with a
            // help file.
            GetMessageBox().ShowHelp(pParent, pHelpId);
        }

        // ----------------------------------------------------------------------
        private IRegistrationUIProvider RegistrationUIProvider
        {
            get
            {
                // The provider is created on first use and shared by every dialog, progress window
                // and login dialog. CloseForms does not clear it, so it lives as long as the
                // instance.
                if (m_uiProvider == null)
                {
                    m_uiProvider = new WinRegistrationUIProvider();
                }
                return m_uiProvider;
            }
        }

        private IRegistrationDialog RegistrationDialog
        {
            get
            {
                // Cached until CloseForms, so repeated Retry passes through the registration
                // screen reuse one dialog object within a flow.
                if (m_dialogRegistration == null)
                {
                    m_dialogRegistration = RegistrationUIProvider.CreateRegistrationDialog(this, Brand);
                }
                return m_dialogRegistration;
            }
        }

        public string RegistrationDialogComputerName
        {
            // Reading the name creates the registration dialog if none is cached, just to ask it
            // for the computer name. Once read or set, the value is kept even after CloseForms,
            // which leaves it alone.
            get { if (_computerName == null) _computerName = RegistrationDialog.ComputerName; return _computerName; }
            set { _computerName = value; }
        }

        private IAuthorizationDialog AuthorizationDialog
        {
            get
            {
                if (m_dialogAuthorization == null)
                {
                    // The authorization selection dialog also receives the language given to
                    // Create.
                    m_dialogAuthorization = RegistrationUIProvider.CreateAuthorationSelectionDialog(this, Brand, Language);
                }
                return m_dialogAuthorization;
            }
        }

        private IAuthorizationDialog ManualAuthorizationDialog
        {
            get
            {
                if (m_dialogManualAuthorization == null)
                {
                    // Created only when FigureOutNextScreen sends the flow to manual
                    // authorization.
                    m_dialogManualAuthorization = RegistrationUIProvider.CreateManualAuthorizationDialog(this, Brand);
                }
                return m_dialogManualAuthorization;
            }
        }

        private IRegistrationFinishDialog GetFinishRegistrationDialog(string msgComplete)
        {
            // msgComplete is only used when the dialog is first created. A cached dialog keeps the
            // message from the call that built it.
            if (m_dialogFinishRegistration == null)
            {
                m_dialogFinishRegistration = RegistrationUIProvider.CreateFinishRegistrationDialog(this, Brand, msgComplete);
            }
            return m_dialogFinishRegistration;
        }

        void SetStayOnTop(Object pOwner)
        {
            // With no owner window, dialogs are asked to stay on top. With an owner, they are not.
            m_bStayOnTop = pOwner == null;
        }

        private bool CloseForms()
        {
            // Drops the cached dialogs so the next flow builds fresh ones, and turns stay-on-top
            // off. The UI provider, message box and computer name remain. The method always
            // returns true.
            m_bStayOnTop = false;
            m_dialogFinishRegistration = null;
            m_dialogManualAuthorization = null;
            m_dialogAuthorization = null;
            m_dialogRegistration = null;
            return true;
        }

        // ----------------------------------------------------------------------
        private BBRegDialogResult ShowRegistrationDialog(Object pOwner, DataLicense pLicense, bool pForceDisplay)
        {
            // Every dialog receives the current stay-on-top flag, so SetStayOnTop must run before
            // the flow starts.
            return RegistrationDialog.ShowModal(pOwner, m_bStayOnTop, pForceDisplay, pLicense);
        }

        private BBRegDialogResult ShowAuthorizationDialog(Object pOwner, DataLicense pLicense, string registrationDisplayURL)
        {
            return AuthorizationDialog.ShowModal(pOwner, m_bStayOnTop, pLicense, registrationDisplayURL);
        }

        private BBRegDialogResult ShowManualAuthDialog(Object pOwner, DataLicense pLicense, string registrationDisplayURL)
        {
            return ManualAuthorizationDialog.ShowModal(pOwner, m_bStayOnTop, pLicense, registrationDisplayURL);
        }

        private BBRegDialogResult ShowFinishRegistration(Object pOwner, IDataLicense pLicense, bool pShowFinish, string msgComplete)
        {
            // The finish dialog takes the interface type, while the other dialogs take the
            // concrete DataLicense.
            return GetFinishRegistrationDialog(msgComplete).ShowModal(pOwner, m_bStayOnTop, pShowFinish, pLicense);
        }
        public BBRegDialogResult DoWebAuthorization (Object pOwner, IDataLicense pLicense, bool pShowErrors, string msgError, bool visible = true)
        {
            // Builds the model's web-authorization command from the current language and computer
            // name, and runs it under the online-authorization title. pShowErrors decides whether
            // failures become message boxes, and visible decides whether a progress window
            // appears.
            return PerformCommandWithProgress(pLicense, Properties.Resources.MsgOnlineAuthorization, pOwner, _registrationModelSingleton.GetProcessWebAuth(Language, RegistrationDialogComputerName), visible, pShowErrors, msgError);
        }

        // ----------------------------------------------------------------------
        private bool ProcessForms(
            Object pOwner, 
            bool pOpening, 
            bool pShowFinish, 
            bool pForceDisplay,
            string msgComplete)
        {
            // Returns true only when the app may proceed: either a fully registered and authorized
            // license that passes any floating-seat check, or a dialog sequence that ends in OK.
            // Any exception is logged and yields false.
            try
            {
                BBRegDialogResult ret = BBRegDialogResult.Cancel;
                // A null result means there is no usable license. ret then stays Cancel, so the
                // method returns false after the warning.
                DataLicense license = _registrationModelSingleton.LoadDataLicense();
                if (license == null)
                {
                    // No license?  Something is wrong.
                    Logger?.Warn(CLASS_NAME + "ProcessForms", "LoadDataLicense() returned false");

                    MsgBox(pOwner, Properties.Resources.WarnLicenseFileMissing, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 51);
                }
                else
                {
                    if (license.ProductVersionMajor != _majorVersion && license.ProductVersionMinor >= _minorVersion)
                    {
                        Logger?.Warn(CLASS_NAME + "ProcessForms", "Version check failed");

                        MsgBox(pOwner, Properties.Resources.WarnLicenseFileMissing, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 51);

                        return false;
                    }

                    // Fast path. Both flags must equal the exact "True" string, and the serial
                    // must be longer than five characters with a digit at index 3. For example,
                    // "AB12345" passes because index 3 is '2', while "ABCDEF" fails.
                    if (license.Registered == STR_TRUE && license.Authorized == STR_TRUE && license.SerialNumber.Length > 5 && Char.IsDigit(license.SerialNumber[3])) // serial # identifies as valid
                    {
                        Logger?.Debug(CLASS_NAME + "ProcessForms", string.Format("Calling PingSave with ComputerId: {0}", license.GetPartComputerID()));
                        // The license is pinged and saved before any floating check, so this runs
                        // even when seat acquisition is later cancelled.
                        _registrationModelSingleton.PingSave(license);

                        // Open licenses must get a floating seat before the app starts, except in
                        // eAppOther hosts, which skip acquisition entirely.
                        if (_registrationModelSingleton.IsLicenseOpenLicense(license) && _registrationModelSingleton.ApplicationType != ApplicationContextType.eAppOther) // no need to acquire a seat during this authorizatoin sequence.. license is not officially Authorized yet!
                        {
                            string userToken = null;
                            if (_registrationModelSingleton.IsLicenseUniversalLicense(license))
                            {
                                // Universal licenses pass a user token from the login dialog. A
                                // failed login yields an empty string, and the acquisition still
                                // runs with it.
                                userToken = GetUserTokenForUL();
                            }
                            // User will get prompted for login if thread reenters Here.
                            if (FloatingAcquireWithRetry(license, pOwner, true, true, userToken, msgComplete) == BBRegDialogResult.Cancel)
                            {
                                // acquire cancelled, not allowed to proceed with the app..
                                CloseForms();
                                return false;
                            }
                            else
                            {
                                // the result would be abort, in which case FloatingAcquire might continue trying in background
                                if (FloatLicense.FloatingLicenseStatus != EnumFloatLicenseStatus.Verified &&
                                    FloatLicense.FloatingLicenseStatus != EnumFloatLicenseStatus.Offline)
                                {
                                    // acquire could not be done in background, not allowed to proceed with the app..
                                    CloseForms();
                                    // A result other than Cancel still counts as failure unless
                                    // the shared floating status ended as Verified or Offline.
                                    return false;
                                }
                            }
                        }
                        
                        // Success without any registration dialogs.
                        return true;       // no need to show dialogs.
                    }
                    else
                    {
                        // The dialog sequence always starts at the registration screen. Each Retry
                        // asks FigureOutNextScreen for the next screen, and any other result ends
                        // the loop.
                        RegistrationScreens currentScreen = RegistrationScreens.REGISTRATION;
                        // Set only when the flow begins registered but not authorized. Because it
                        // is cleared after the first authorization visit, only that first visit
                        // can suppress the finish content.
                        bool bAuthForm = license.Registered == STR_TRUE && license.Authorized == STR_FALSE;

                        do
                        {
                            switch (currentScreen)
                            {
                                case RegistrationScreens.REGISTRATION:
                                    ret = ShowRegistrationDialog(pOwner, license, pForceDisplay);

                                    // When the app is opening with a serial that starts with "97",
                                    // a Retry from the registration dialog becomes OK once
                                    // SaveChanges succeeds. The loop then ends with success and
                                    // never shows the authorization screens.
                                    if (ret == BBRegDialogResult.Retry & pOpening && !String.IsNullOrEmpty(license.SerialNumber) && license.SerialNumber.StartsWith(LICENCE_PREFIX_97) && license.SaveChanges())
                                    {
                                        ret = BBRegDialogResult.OK;
                                    }
                                    break;
                                case RegistrationScreens.AUTHORIZATION:
                                    if (isULLoginDefault)
                                    {
                                        string userToken = GetUserTokenForUL();
                                        // We use a thread and run it asynchronously so that there is no UI lock by the calling application
                                        _registrationModelSingleton.FloatingLicenseThreadStart(
                                            licenseDc: license,
                                            applicationName: _registrationModelSingleton.ApplicationName,
                                            applicationType: _registrationModelSingleton.ApplicationType,
                                            userToken: userToken,
                                            localDataFolder: LocalDataFolder,
                                            fileFactory: FileFactory);
                                    }
                                    else
                                    {
                                        // The authorization selection dialog is given the model's
                                        // licensing base URL to display.
                                        ret = ShowAuthorizationDialog(pOwner, license, _registrationModelSingleton._providerLicensingBaseURL);
                                        if (bAuthForm && ret == BBRegDialogResult.Retry)
                                        {
                                            // This was done to determine whether or not we should
                                            // display the finish form.
                                            pShowFinish = false;
                                        }
                                        // Cleared after the first visit, so a later return to this
                                        // screen no longer changes pShowFinish.
                                        bAuthForm = false;
                                    }
                                    break;
                                case RegistrationScreens.MANUAL_AUTH:
                                    // Reached only after a second pass through authorization, as
                                    // decided by FigureOutNextScreen.
                                    ret = ShowManualAuthDialog(pOwner, license, _registrationModelSingleton._providerLicensingBaseURL);
                                    break;
                                case RegistrationScreens.FINISH_REG:
                                    {
                                        DataLicense dataLicense = license;

                                        // For an open license that is already authorized while the
                                        // floating thread is still Registered or Connected, the
                                        // code sets up floating data and, in hosts other than
                                        // eAppOther, tries for a seat. If the status does not end
                                        // as Verified, the finish content is hidden and the keys
                                        // are unregistered.
                                        if (_registrationModelSingleton.IsLicenseOpenLicense(dataLicense) && dataLicense.Authorized == STR_TRUE)
                                        {
                                            if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Registered || FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Connected)
                                            {
                                                FloatLicense.GetOrCreateInstance(_registrationModelSingleton, Logger, LocalDataFolder, FileFactory).SetupFLData();

                                                if (_registrationModelSingleton.ApplicationType != ApplicationContextType.eAppOther)
                                                {
                                                    FloatingAcquireWithRetry(dataLicense, pOwner, true, true, null, msgComplete);
                                                    if (FloatLicense.FloatingLicenseStatus != EnumFloatLicenseStatus.Verified)
                                                    {
                                                        pShowFinish = false;
                                                        dataLicense.UnRegisterKeys();
                                                    }
                                                }
                                            }
                                        }

                                        // The finish dialog gets pShowFinish as it stands now.
                                        // ShowInProcess always passes false, so only a caller
                                        // passing true would see the full finish content.
                                        ret = ShowFinishRegistration(pOwner, license, pShowFinish, msgComplete);
                                    }
                                    break;
                                default:
                                    // Unknown screen values end the loop as a cancellation.
                                    ret = BBRegDialogResult.Cancel;
                                    break;
                            }
                            if (ret == BBRegDialogResult.Retry)
                            {
                                // The next screen depends on the license flags as updated by the
                                // dialog that just closed, not on the screen order.
                                currentScreen = FigureOutNextScreen(currentScreen, license);
                            }
                        } while (ret == BBRegDialogResult.Retry);
                    }
                }

                // Reached after the missing-license warning and after the dialog loop. Only OK
                // counts as success, so Cancel, Abort or any other result returns false.
                CloseForms();
                return ret == BBRegDialogResult.OK;
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "ProcessForms", null, ex);
                return false;
            }
        }

        /// <summary>
        /// Picks the next screen from the license flags, with one special case. Registered and
        /// authorized goes to FINISH_REG. Registered but unauthorized goes to AUTHORIZATION, or to
        /// MANUAL_AUTH when coming from AUTHORIZATION. Unregistered goes back to REGISTRATION.
        /// </summary>
        private RegistrationScreens FigureOutNextScreen(RegistrationScreens currentScreen, IDataLicense dataLicenses)
        {
            RegistrationScreens retScreen = currentScreen;

            RegistrationScreens nextScreen = currentScreen;

            if (dataLicenses.Registered == STR_TRUE)
            {
                nextScreen = RegistrationScreens.AUTHORIZATION;

                if (dataLicenses.Authorized == STR_TRUE)
                    nextScreen = RegistrationScreens.FINISH_REG;
                else
                {

                    // Example: the first Retry on REGISTRATION with Registered "True" and
                    // Authorized "False" leads to AUTHORIZATION. A Retry there with the same flags
                    // leads to MANUAL_AUTH.
                    if (retScreen == RegistrationScreens.AUTHORIZATION)
                    {

                        nextScreen = RegistrationScreens.MANUAL_AUTH;

                    }
                }
            }
            else
            {
                nextScreen = RegistrationScreens.REGISTRATION;
            }

            return nextScreen;
        }

        public bool ShowInProcess(Object pOwner, bool pOpening, bool pForceDisplay, string szApplicationName, ApplicationContextType AppType, string msgComplete)
        {
            try
            {
                // Stay-on-top is decided here, before any dialog is created, because every
                // ShowModal call reads the flag.
                SetStayOnTop(pOwner);

                // The name and type are stored on the shared model before the flow starts, because
                // the floating-seat code passes the model's values to its thread and checks the
                // model's ApplicationType.
                _registrationModelSingleton.ApplicationName = szApplicationName;
                _registrationModelSingleton.ApplicationType = AppType;

                // The finish content is always suppressed for this entry point, since pShowFinish
                // is passed as false.
                return ProcessForms(pOwner, pOpening, false, pForceDisplay, msgComplete);
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "ShowInProcess", null, ex);

                return false;
            }
        }

        // ----------------------------------------------------------------------
        public bool Unregister(Object pOwner, bool pStopUnregisterOnAbort, string msgComplete)
        {
            // Needs an authorized license. Returns true only when the unregister command reports
            // OK.
            bool bRet = false;

            // Every license-changing entry point builds a BBMutex on the same
            // RegistrationCoreMutexKey, so these operations wait for one another.
            IBBMutex mutex = new BBMutex(BBMutex.RegistrationCoreMutexKey, true);

            try
            {
                SetStayOnTop(pOwner);

                if (!mutex.WaitOne())
                    return false;

                IDataLicense license = _registrationModelSingleton.LoadDataLicense();
                if (license == null)
                {
                    MsgBox(pOwner, Properties.Resources.WarnLicenseFileMissing, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 51);
                }
                else
                {
                    if (license.Authorized != STR_TRUE)
                        return false;

                    string serialNumber = license.SerialNumber;

                    // Read before the unregister command runs, so the cleanup decision below uses
                    // the license as it was before unregistering.
                    bool bIsFloating = _registrationModelSingleton.IsLicenseFloating(license);

                    // The unregister runs with a visible progress window but with the command's
                    // own error boxes turned off.
                    BBRegDialogResult ret = PerformUnregister(pOwner, license, pStopUnregisterOnAbort, true, false, msgComplete);

                    bRet = ret == BBRegDialogResult.OK;

                    // With pStopUnregisterOnAbort set, a result other than OK gets one generic
                    // failure box here, since the command itself shows no errors.
                    if (!bRet && pStopUnregisterOnAbort)
                    {
                        MsgBox(pOwner, Properties.Resources.ErrLicenseFailedToUnregister, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 51);
                    }

                    if (ret == BBRegDialogResult.OK)
                    {
                        if (bIsFloating)
                        {
                            // Floating-license data is removed only after a successful unregister
                            // of a floating license.
                            FloatLicense.GetOrCreateInstance(_registrationModelSingleton, Logger, LocalDataFolder, FileFactory).CleanupFLData();
                        }
                    }
                }

                CloseForms();

                return bRet;
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "Unregister", null, ex);

                bRet = false;
            }
            finally
            {
                mutex.ReleaseMutex();
            }

            return bRet;
        }
        /// <summary>
        /// Runs the model's update-version command with a visible progress window and with errors
        /// shown, reusing the online-authorization progress title. Returns true only for an OK
        /// result.
        /// </summary>
        public bool UpdateVersion(Object pOwner, string msgError)
        {
            bool bRet = false;

            IBBMutex mutex = new BBMutex(BBMutex.RegistrationCoreMutexKey, true);

            try
            {
                SetStayOnTop(pOwner);

                if (!mutex.WaitOne())
                    return false;

                DataLicense license = _registrationModelSingleton.LoadDataLicense();
                if (license == null)
                {
                    MsgBox(pOwner, Properties.Resources.WarnLicenseFileMissing, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 51);
                }
                else
                {
                    bRet = PerformCommandWithProgress(license, Properties.Resources.MsgOnlineAuthorization, pOwner, _registrationModelSingleton.GetProcessUpdateVersion(RegistrationDialogComputerName), true, true, msgError) == BBRegDialogResult.OK;
                }

                CloseForms();
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "UpdateVersion", null, ex);

                bRet = false;
            }
            finally
            {
                mutex.ReleaseMutex();
            }

            return bRet;
        }
        /// <summary>
        /// Runs unregister with no progress window, no stay-on-top change and no error boxes.
        /// Without a window, PerformCommandWithProgress returns OK unless it throws, so this
        /// returns true whenever a license loaded and no exception escaped.
        /// </summary>
        public bool UnregisterSilent(Object pOwner, string msgComplete, bool notify = true)
        {
            bool bRet = false;

            IBBMutex mutex = new BBMutex(BBMutex.RegistrationCoreMutexKey, true);

            // Unlike Unregister, the mutex is taken before the try block, so a failed wait returns
            // without reaching the finally.
            if (!mutex.WaitOne())
                return false;

            try
            {
                DataLicense license = _registrationModelSingleton.LoadDataLicense();
                if (license != null)
                {
                    // The mutex is released while the unregister command runs and taken again
                    // afterwards. That way the outer finally still has a hold to release.
                    mutex.ReleaseMutex();

                    try
                    {
                        bRet = PerformUnregister(pOwner, license, false, false, false, msgComplete, notify) == BBRegDialogResult.OK;
                    }
                    finally
                    {
                        mutex.WaitOne();
                    }
                }

                CloseForms();
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "UnregisterSilent", null, ex);

                bRet = false;
            }
            finally
            {
                mutex.ReleaseMutex();
            }

            return bRet;
        }

        /// <summary>
        /// Registers the given serial and product key, and optionally authorizes online. Returns
        /// true once the keys register, or once authorization marks the license as authorized. A
        /// missing license yields false.
        /// </summary>
        public bool RegisterSilentCodes(
            Object pOwner,
            string pSerialNumber,
            string pProductKey,
            bool pAuthorize,
            string language,
            bool reregister,
            bool visible = true)
        {
            bool bRet = false;

            IBBMutex mutex = new BBMutex(BBMutex.RegistrationCoreMutexKey, true);

            if (!mutex.WaitOne())
                return false;

            try
            {
                SetStayOnTop(pOwner);

                DataLicense license = _registrationModelSingleton.LoadDataLicense();

                // A blank serial or key falls back to the stored one only when reregister is set
                // and a license exists. Otherwise a null product key makes the Length check below
                // throw, and the method returns false.
                if (reregister && license != null)// they don't get this info from the user and they should alrdy be registered
                {
                    if (String.IsNullOrEmpty(pSerialNumber))
                        pSerialNumber = license.SerialNumber;

                    if (String.IsNullOrEmpty(pProductKey))
                        pProductKey = license.ProductKeyFormatted;
                }

                string sSerialNum = pSerialNumber;
                string sProductKey = pProductKey;
                string sSection = "";
                string sKey = "";

                // Only 13-character keys are split: five characters of section, one skipped
                // separator, then seven characters of key. For example, "ABCDE-FGHIJKL" gives
                // section "ABCDE" and key "FGHIJKL". Any other length registers empty section and
                // key.
                if (sProductKey.Length == 13)
                {
                    sSection = sProductKey.Substring(0, 5);
                    sKey = sProductKey.Substring(6, 7);
                }

                if (license != null)
                {
                    // The trial limit is normalized before the new keys are written into the
                    // license.
                    license.NormalizeTrialLimit(true);
                    // The license type comes from the serial through the same static helper that
                    // GetLicenseTypeFromSerial exposes.
                    license.RegisterKeys(sSerialNum, sSection, sKey, DataLicense.GetLicenseTypeFromSerial(sSerialNum));

                    // Uses the same serial rule as the ProcessForms fast path, but checks only the
                    // registered flag.
                    if (license.Registered == STR_TRUE && license.SerialNumber.Length > 5 && Char.IsDigit(license.SerialNumber[3]))
                    {
                        // Authorizes online only when asked to and when the serial does not start
                        // with "97". Serials starting with "97", or calls that did not ask for
                        // authorization, just save the registered keys and count as success.
                        if (pAuthorize && !String.IsNullOrEmpty(sSerialNum) && !sSerialNum.StartsWith(LICENCE_PREFIX_97))
                        {
                            // The mutex is released around the web authorization and taken back in
                            // the finally, so the outer release stays balanced.
                            mutex.ReleaseMutex();

                            try
                            {
                                // The dialog result is ignored. Success is judged from
                                // license.Authorized afterwards.
                                DoWebAuthorization(pOwner, license, false, language, visible);
                            }
                            finally
                            {
                                mutex.WaitOne();
                            }
                            if (license.Authorized == STR_TRUE)
                                bRet = true;
                        }
                        else
                        {
                            license.SaveChanges();

                            bRet = true;
                        }

                        // update the computer id - only handles changing the computer id from blank to something, but that is ok since
                        // that is our first time Ex-Lic case.
                        if (license.Authorized == STR_TRUE && sSerialNum.StartsWith(LICENCE_PREFIX_97))
                        {
                            // The old computer ID is captured before the reload so the debug line
                            // can log the old and new values side by side.
                            string computerID = license.GetPartComputerID();
                            // Reloads a fresh license from the model, so the ping saves state as
                            // stored after authorization rather than the in-memory object.
                            license = _registrationModelSingleton.LoadDataLicense();

                            // this is done so that ElectronicLicenses don't take more seat on Exchanger than needed
                            // old licenses would take seat with no computer id as they would be treated as new one by exchanger and would not update the cache info.
                            // we ignore the errorQueried, assuming it to be a serialized license, and hence a loggged Error message (for devs only) when everything else would be perfectly fine
                            Model.Logger?.Debug("RegisterSilentCodes", string.Format("PingSave EL 97 license. Old ComputerId: {0}, New ComputerId: {1}", computerID, license.GetPartComputerID()));
                            _registrationModelSingleton.PingSave(license);
                        }
                    }
                }

                CloseForms();

                //This wait lets the server finalize the license registration. This can cause problems for the server if you
                //close or start the application right away. 
                if(!bRet)
                {
                    System.Threading.Tasks.Task.Delay(5000).Wait();
                }

                return bRet;
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "RegisterSilent", null, ex);

                bRet = false;
            }
            finally
            {
                mutex.ReleaseMutex();
            }

            return bRet;
        }

        public void SetLog(ILogger logger)
        {
            // Stores the logger on the shared model, which the Logger property reads, so it
            // applies to every caller of this instance.
            _registrationModelSingleton.Logger = logger;
        }
        public BBRegDialogResult PerformUnregister(Object pOwner, IDataLicense pDataLicense, bool pStopUnregisterOnAbort, bool pVisible, bool pShowErrors, string msgComplete, bool notify = true)
        {
            // Runs the model's unregister command under the unregister progress title.
            // pStopUnregisterOnAbort and notify go to the command, and the visibility and error
            // flags go to the progress runner.
            return PerformCommandWithProgress(pDataLicense, Properties.Resources.MsgUnregister, pOwner, _registrationModelSingleton.GetProcessUnregister(pStopUnregisterOnAbort, notify), pVisible, pShowErrors, msgComplete);
        }

        // ----------------------------------------------------------------------
        internal BBRegDialogResult PerformCommandWithProgress(
            IDataLicense pLicense,
            string pProgressTitle,
            Object pOwner,
            AWebCommand pCommand,
            bool pVisible,
            bool pShowErrors,
            string msgComplete)
        {
            // Error display is set on the command before it starts, so the command and the switch
            // below follow the same flag.
            pCommand.ShowErrors = pShowErrors;

            try
            {
                // A progress window exists only when pVisible is set. That choice also decides how
                // the method waits and what it returns.
                IUIProgressWindow wndProgress = pVisible ? RegistrationUIProvider.CreateProgressDialog(pProgressTitle, msgComplete) : null;

                // The cast needs a concrete DataLicense. Any other IDataLicense throws
                // InvalidCastException, which is caught below and returns Abort.
                var task = pCommand.ExecASync((DataLicense)pLicense, wndProgress);

                // A null task skips the waiting and post-processing, but the command's error state
                // is still checked.
                if (task != null)
                {
                    if (wndProgress != null)
                    {
                        // The window is handed to ExecASync, and ShowModal blocks here until the
                        // window closes. Without a window, the calling thread blocks on the task
                        // instead.
                        wndProgress.ShowModal(pOwner);
                    }
                    else
                    {
                        task.Wait();
                    }

                    // Post-processing runs after the command has finished, on the calling thread,
                    // and gets the same window, which may be null.
                    pCommand.PostProcessCommand(pLicense, wndProgress);
                }

                // Every error status is logged. A message box follows only when both pShowErrors
                // and pVisible are set, each with its own help topic number.
                if (pCommand.IsInErrorState())
                {
                    switch (pCommand.Status)
                    {
                        case AWebCommand.WebCommandStatus.ErrorMessage:
                        case AWebCommand.WebCommandStatus.LicenseSeatsExhausted:
                            {
                                // Server-supplied text, used for both a plain error message and
                                // exhausted seats, is placed into the custom warning resource.
                                string szMsg = string.Format(Properties.Resources.WarnCustomMsg, pCommand.Message);
                                Logger?.Warn("PerformCommandWithProgress_" + pCommand.ToString(), szMsg);
                                if (pShowErrors && pVisible)
                                    MsgBox(pOwner, szMsg, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 61);
                            }
                            break;
                        case AWebCommand.WebCommandStatus.InvalidResponse:
                            Logger?.Err("PerformCommandWithProgress_" + pCommand.ToString(), Properties.Resources.ErrInvalidResponse, null);
                            if (pShowErrors && pVisible)
                                MsgBox(pOwner, Properties.Resources.ErrInvalidResponse, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 31);
                            break;
                        case AWebCommand.WebCommandStatus.SocketError:
                            Logger?.Err("PerformCommandWithProgress_" + pCommand.ToString(), Properties.Resources.ErrSockError, null);
                            if (pShowErrors && pVisible)
                                MsgBox(pOwner, Properties.Resources.ErrSockError, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 31);
                            break;
                        case AWebCommand.WebCommandStatus.InvalidCompKey:
                            Logger?.Err("PerformCommandWithProgress_" + pCommand.ToString(), Properties.Resources.ErrInvalidCompKeyLength, null);
                            if (pShowErrors && pVisible)
                                MsgBox(pOwner, Properties.Resources.ErrInvalidCompKeyLength, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 31);
                            break;
                        case AWebCommand.WebCommandStatus.WarnUnregisteredKey:
                            Logger?.Warn("PerformCommandWithProgress_" + pCommand.ToString(), Properties.Resources.WarnUnregKey);
                            if (pShowErrors && pVisible)
                                MsgBox(pOwner, Properties.Resources.WarnUnregKey, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 56);
                            break;
                        case AWebCommand.WebCommandStatus.ErrUserPrivileges:
                            Logger?.Err("PerformCommandWithProgress_" + pCommand.ToString(), Properties.Resources.ErrUserPriviledges, null);
                            if (pShowErrors && pVisible)
                                MsgBox(pOwner, Properties.Resources.ErrUserPriviledges, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 51);
                            break;
                        default:
                            Logger?.Err("PerformCommandWithProgress_" + pCommand.ToString(), Properties.Resources.ErrUnknownError, null);
                            if (pShowErrors && pVisible)
                                MsgBox(pOwner, Properties.Resources.ErrUnknownError, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 31);
                            break;
                    }
                }

                // With a window, the result is whatever the window reports. Without one, it is OK
                // even when the command ended in an error state, which is why silent callers such
                // as RegisterSilentCodes check the license flags afterwards.
                return wndProgress != null ? wndProgress.Result : BBRegDialogResult.OK;
            }
            catch (Exception ex)
            {
                Logger?.Err(pCommand.ClassName + pCommand.CommandName, null, ex);

                // Any exception, including one from the cast or from the window, becomes Abort
                // after logging.
                return BBRegDialogResult.Abort;
            }
        }

        /// Acquire floating license with retry
        internal BBRegDialogResult FloatingAcquireWithRetry(IDataLicense pLicense, Object pOwner, bool pVisible, bool pShowErrors, string userToken, string msgComplete)
        {
            // Starts as Retry so the loop runs at least once. Each pass restarts the model's
            // floating thread and then waits on its status, and the loop repeats while the user
            // picks Retry in the failure box.
            BBRegDialogResult result = BBRegDialogResult.Retry;
            try
            {
                while (result == BBRegDialogResult.Retry)
                {
                    _registrationModelSingleton.FloatingLicenseThreadStart(
                       licenseDc: pLicense,
                       applicationName: _registrationModelSingleton.ApplicationName,
                       applicationType: _registrationModelSingleton.ApplicationType,
                       userToken: userToken,
                       localDataFolder: LocalDataFolder,
                       fileFactory: FileFactory);

                    result = FloatingAcquireWithProgress(pOwner, pVisible, pShowErrors, msgComplete);
                }
            }
            catch (Exception ex)
            {
                Logger?.Err("RegistrationCoreVM::FloatingAcquireWithRetry", null, ex);

                // An exception is treated as a cancellation, which callers such as ProcessForms
                // read as "do not proceed".
                result = BBRegDialogResult.Cancel;
            }

            return result;
        }

        /// Acquire floating license with progress window
        internal BBRegDialogResult FloatingAcquireWithProgress(Object pOwner, bool pVisible, bool pShowErrors, string msgComplete)
        {
            // OK is returned without any waiting when the model has no floating license object, or
            // when the status is already Verified or Offline in the runtime context.
            BBRegDialogResult retDialog = BBRegDialogResult.OK;

            if (_registrationModelSingleton.GetFloatLicense == null)
                return retDialog;

            // double make sure that floating license status is not displayed for runtime
            if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Verified || FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline)
                if (FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eRuntime) return retDialog;

            bool bAcquiredSeatSuccesfully = false;
            try
            {
                IUIProgressWindow wndProgress = pVisible ? RegistrationUIProvider.CreateProgressDialog(Properties.Resources.MsgLicenseSeat, msgComplete) : null;

                // The background task polls the shared static status while the window, if any, is
                // shown modally on this thread.
                var task = new System.Threading.Tasks.Task(() =>
                {
                    if(wndProgress != null )
                    {
                        wndProgress.StartProgress();
                    }
                    // Polls every 5 ms for as long as the floating thread reports Registered or
                    // Connected.
                    while (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Registered
                       || FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Connected)
                        System.Threading.Tasks.Task.Delay(5).Wait();
                    // Offline counts as a seat acquired, the same as Verified.
                    bAcquiredSeatSuccesfully = FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Verified
                        || FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline;

                    if (wndProgress != null)
                    {
                        // Reports the outcome to the window before it closes.
                        wndProgress.FinishProgress(bAcquiredSeatSuccesfully, true);
                    }
                });

                if (task != null)
                {
                    // The task is started before ShowModal blocks, so it can drive the progress
                    // window. Without a window, this thread waits for the task instead.
                    task.Start();
                    if (wndProgress != null)
                    {
                        wndProgress.ShowModal(pOwner);
                    }
                    else
                    {
                        task.Wait();
                    }
                }

                retDialog = wndProgress.Result;

                // A failure box is shown only when errors are wanted, the user did not cancel the
                // progress window, and no seat was acquired.
                if (pShowErrors && wndProgress.Result != BBRegDialogResult.Cancel
                    && !bAcquiredSeatSuccesfully)
                {
                    // Recomputes stay-on-top from this owner before showing the box.
                    SetStayOnTop(pOwner);

                    if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline)
                    {
                        // The offline warning includes the time span text formatted by the model.
                        string szMessage = string.Format(Properties.Resources.ErrServerErrorOffline, _registrationModelSingleton.GetFormatedTimeSpan());
                        retDialog = MsgBox(
                            pOwner,
                            szMessage,
                            IUIMsgBoxEnums.MSGBOX_BUTTONS.OK,
                            IUIMsgBoxEnums.MSGBOX_ICON.WARNING,
                            -1,
                            false);
                    }
                    else if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Revoke)
                    {
                        // A revoked license gets an error box with the floating license's last
                        // error text and no retry option.
                        string szMessage = string.Format(Properties.Resources.ErrLicenseNotAvailableOk, FloatLicense.LastStatusErrorMsg);
                        retDialog = MsgBox(
                            pOwner, 
                            szMessage,
                            IUIMsgBoxEnums.MSGBOX_BUTTONS.OK,
                            IUIMsgBoxEnums.MSGBOX_ICON.ERROR,
                            -1,
                            false);
                    }
                    else
                    {
                        // Any other failure offers Retry or Cancel. That answer becomes retDialog,
                        // so Retry sends FloatingAcquireWithRetry round again.
                        string szMessage = string.Format(Properties.Resources.ErrLicenseNotAvailableRetry, FloatLicense.LastStatusErrorMsg);
                        retDialog = MsgBox(
                            pOwner,
                            szMessage,
                            IUIMsgBoxEnums.MSGBOX_BUTTONS.RETRY_CANCEL,
                            IUIMsgBoxEnums.MSGBOX_ICON.NONE,
                            -1,
                            false);
                    }
                }

                if (retDialog == BBRegDialogResult.Cancel)
                {
                    // On Cancel, the seat is released and the status is forced to NotVerified,
                    // which makes CheckFLStatAndDisplayMessages return false afterwards.
                    _registrationModelSingleton.FloatingLicenseRelease();
                    FloatLicense.FloatingLicenseStatus = EnumFloatLicenseStatus.NotVerified;
                }
            }
            catch (Exception ex)
            {
                Logger?.Err("RegistrationCoreVM::FloatingAcquireWithProgress", null, ex);

                retDialog = BBRegDialogResult.Cancel;
            }

            return retDialog;
        }

        /// <summary>
        /// Re-acquires a floating seat for an authorized floating license, then sends status-change
        /// events with whatever status resulted. Exceptions are only logged.
        /// </summary>
        public void FloatingLicenseCheck(Object pOwner, string msgComplete)
        {
            try
            {
                DataLicense license = _registrationModelSingleton.LoadDataLicense();
                if (license != null)
                {
                    // Returns only when Authorized is exactly "False". Any other value, including
                    // "True", continues to the floating check.
                    if (license.Authorized == STR_FALSE) return;
                    if (_registrationModelSingleton.IsLicenseFloating(license) && _registrationModelSingleton.ApplicationType != ApplicationContextType.eAppOther)
                    {
                        // Errors are only shown while the floating license context is not yet set or is registration.
                        bool showErrors = FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eInvalid || FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eRegistration;
                        FloatingAcquireWithRetry(license, pOwner, true, showErrors, null, msgComplete);

                        _registrationModelSingleton.SendFLStatusChangeEvents(license, FloatLicense.FloatingLicenseStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "FloatingLicenseCheck", null, ex);
            }
        }

        /// <summary>
        /// Starts floating acquisition in the background without waiting. Returns false for a
        /// missing, unauthorized or non-floating license, or when a universal license gets no token
        /// from the login dialog.
        /// </summary>
        public bool CheckAndAcquireFloatingLicenses(string szApplicationName, ApplicationContextType AppType)
        {
            bool bRet = false;

            IDataLicense license = _registrationModelSingleton.LoadDataLicense();
            if (license == null) return false;
            if (license.Authorized != STR_TRUE) return false;

            if (_registrationModelSingleton.IsLicenseFloating(license))
            {
                string userToken = null;
                if (_registrationModelSingleton.IsLicenseUniversalLicense(license))
                {
                    userToken = GetUserTokenForUL();
                    // Catches both a null token from the dialog and the empty string returned when
                    // login throws.
                    if (String.IsNullOrEmpty(userToken))
                        return false;
                }
                // True means the thread was started, not that a seat was obtained. Callers learn
                // the outcome from FloatLicense's status later.
                bRet = true;
                _registrationModelSingleton.ApplicationName = szApplicationName;
                _registrationModelSingleton.ApplicationType = AppType;
                _registrationModelSingleton.FloatingLicenseThreadStart(
                    licenseDc: license,
                    applicationName: _registrationModelSingleton.ApplicationName,
                    applicationType: _registrationModelSingleton.ApplicationType,
                    userToken: userToken,
                    localDataFolder: LocalDataFolder,
                    fileFactory: FileFactory);
            }

            return bRet;
        }

        /// <summary>
        /// Returns false when the shared status is NotVerified or Revoke, or when it is Offline and
        /// the offline period has timed out. Every other status, including Registered and
        /// Connected, returns true.
        /// </summary>
        public bool CheckFLStatAndDisplayMessages(bool bDisplayMessages = true, bool bSuppressPassiveMessages = false)
        {
            bool bRet = true;

            try
            {
                switch (FloatLicense.FloatingLicenseStatus)
                {
                    case EnumFloatLicenseStatus.NotVerified:
                    case EnumFloatLicenseStatus.Revoke:
                        {
                            bRet = false;
                        }
                        break;
                    case EnumFloatLicenseStatus.Offline:
                        {
                            if (FloatLicense.HasLicenseOfflineTimedout()) // Wait for floating license checkin (at app open) to end before we allow the app to proceed
                            {
                                if (bDisplayMessages)
                                {
                                    // The timed-out message differs depending on whether the
                                    // offline release data says an internet connection is
                                    // required.
                                    if (FloatLicense.m_OfflineData4Release.m_InetConnectRequired)
                                        MsgBox(null, Properties.Resources.ErrServerErrorOfflineReconnect, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, -1, false);
                                    else
                                        MsgBox(null, Properties.Resources.ErrServerErrorOfflineTimedout, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.ERROR, -1, false);
                                }

                                bRet = false;

                                // Timed-out offline use is broadcast as a license transition with
                                // no license attached.
                                _registrationModelSingleton.DispatchLicenseStatusEvents(
                                    license: null,
                                    transType: EnumLicenseTransitionState.OfflineTimedout);
                            }
                            else
                            {
                                if (bDisplayMessages && !bSuppressPassiveMessages)
                                {
                                    // An offline period that has not timed out only gets a
                                    // warning, unless messages are turned off or passive messages
                                    // are suppressed.
                                    string szMessage = string.Format(Properties.Resources.ErrServerErrorOffline, _registrationModelSingleton.GetFormatedTimeSpan());
                                    MsgBox(null, szMessage, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON.WARNING, -1, false);
                                }

                                // The runtime context also makes FloatingAcquireWithProgress
                                // return early while the status is Offline or Verified.
                                FloatLicense.FloatingLicenseContext = EnumFloatingLicenseContext.eRuntime; // This is to make sure we don't track status change after the 1st ui display
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                Logger?.Err(CLASS_NAME + "CheckFLStatAndDisplayMessages", null, ex);
            }

            return bRet;
        }

        /// <summary>
        /// Returns the token from the login dialog. If creating or using the dialog throws, it
        /// returns an empty string, so callers must treat both null and empty as having no token.
        /// </summary>
        private string GetUserTokenForUL()
        {
            string userToken = null;
            try
            {
                var openIdLogin = RegistrationUIProvider.CreateOpenIDLoginDialog();
                userToken = openIdLogin.GetUserToken();

            }
            catch (Exception)
            {
                userToken = "";
            }

            return userToken;
        }
        public bool isULLoginDefault => false;// this is always false for now, may be useful later if we need this feature.

        #region License Update on / after 11/16/2016

        public LicenseType GetLicenseTypeFromSerial(string serialNum)
        {
            // Delegates to the static helper on DataLicense, with no instance state involved.
            return DataLicense.GetLicenseTypeFromSerial(serialNum);
        }

        /// <summary>
        /// Does nothing unless the delay marker file exists. Otherwise it starts the update-version
        /// command for an authorized license, with no window and no wait.
        /// </summary>
        public void CheckDoDelayUpdateLicense()
        {
            if (!ShouldDoDelayedAuth)
                return;

            IBBMutex mutex = new BBMutex(BBMutex.RegistrationCoreMutexKey, true);

            // A failed wait returns before the try block, so no release is attempted.
            if (!mutex.WaitOne())
                return;

            try
            {

                IDataLicense license = _registrationModelSingleton.LoadDataLicense();
                if (license != null && license.Authorized == STR_TRUE)
                {
                    // The returned task is not awaited. The finally below releases the mutex while
                    // the command may still be running, and the marker file is left in place.
                    _registrationModelSingleton.GetProcessUpdateVersion(RegistrationDialogComputerName)
                        .ExecASync((DataLicense)license, null);
                }
            }
            catch (Exception ex)
            {
                Logger?.Err(CLASS_NAME + "CheckDoDelayUpdateLicense", null, ex);
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        public bool ShouldDoDelayedAuth
        {
            get
            {
                // The marker lives in a product-year folder under CommonApplicationData, shared by
                // all users of the machine.
                string settingsFolder = @"Mirilix Software\Mirilix Revu\" + Brand.ProductYear + @"\";

                return File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), settingsFolder, DelayAuthFileName));
            }
            set
            {
                string settingsFolder = @"Mirilix Software\Mirilix Revu\" + Brand.ProductYear + @"\";
                string delayAuthFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), settingsFolder, DelayAuthFileName);
                if (value)
                {

                    // The marker's content is just its own file name. Only its presence is
                    // checked, and File.WriteAllText throws if the folder does not exist.
                    File.WriteAllText(delayAuthFile, DelayAuthFileName);
                }
                else
                {
                    // File.Delete does nothing when the file itself is absent.
                    File.Delete(delayAuthFile);
                }
            }
        }

        #endregion


        // ----------------------------------------------------------------------
        private const string DelayAuthFileName = "MirilixAuth.bin";

        public object SupportedLocales { get; private set; }

        /// <summary>
        /// FigureOutNextScreen returns only these four values. The value 4 is not defined, so it
        /// would fall to the default case in ProcessForms.
        /// </summary>
        public enum RegistrationScreens : int
        {
            REGISTRATION = 1,
            AUTHORIZATION = 2,
            MANUAL_AUTH = 3,
            FINISH_REG = 5
        };

        // ----------------------------------------------------------------------
        private bool m_bStayOnTop;

        /// <summary>
        /// License flags are stored as strings and compared with ordinal, case-sensitive equality,
        /// so "true" or "TRUE" would not match.
        /// </summary>
        public const string STR_TRUE = "True";
        public const string STR_FALSE = "False";

        /// <summary>
        /// Beginning in version 97, serial numbers starting with 97 are electronic licenses
        /// </summary>
        private const string LICENCE_PREFIX_97 = "97";

        /// <summary>
        /// Dialog caches filled on first use by the private properties and cleared by CloseForms.
        /// </summary>
        private IAuthorizationDialog m_dialogAuthorization;
        private IAuthorizationDialog m_dialogManualAuthorization;
        private IRegistrationDialog m_dialogRegistration;
        private IRegistrationFinishDialog m_dialogFinishRegistration;
        private IRegistrationUIProvider m_uiProvider;

        /// <summary>
        /// Copied from the brand in the constructor and compared with the license's product version
        /// in ProcessForms.
        /// </summary>
        private ushort _majorVersion;
        private ushort _minorVersion;

        private string _computerName;

        private IUIMsgBox m_dialogMsgBox;

        /// <summary>
        /// Static, so one model and one API instance are shared by all callers in the process.
        /// Neither field is ever reset to null here.
        /// </summary>
        private static RegistrationModel _registrationModelSingleton = null;
        private static RegistrationAPI _registrationSingleton = null;
     }
}
