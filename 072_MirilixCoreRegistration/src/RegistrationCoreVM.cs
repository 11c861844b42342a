using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration.KeyCoder;
using Mirilix.Core.Registration.WebAPI;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Logger;
using IUIMsgBox = Mirilix.Core.Utilities.Dependencies.IUIMsgBox;
using BBDialogResult = Mirilix.Core.Utilities.Dependencies.BBDialogResult;
using IUIProgressWindow = Mirilix.Core.Registration.Dependencies.IUIProgressWindow;


namespace Mirilix.Core.Registration
{
  public partial class RegistrationCoreVM
  {
    public const string AUTHORITY = "https://mirilix-us-east.accesscontrol.windows.net/";

    /// <summary>
    /// client_id
    /// </summary>
    public const string CLIENT_ID = "<CLIENT_ID>";

    /// <summary>
    /// client_password
    /// </summary>
    public const string CLID_PASSWORD = "<CLIENT_PASSWORD>";

    /// <summary>
    /// scope value in SDS is set to activationapi.Resources[0].Value and it is created by the web team. It never changes.
    /// </summary>
    public const string RESOURCE_ID = "https://activation.mirilix.example/";

    /// <summary>
    /// analytics data member
    /// </summary>
    private string m_szCurrentProcessName = "";

    private FloatLicense m_oFloatLicense = null;

    /// <summary>
    /// Analytics Event
    /// </summary>
    /// <param name="pDataLicense"></param>
    /// <param name="eLicenseStatus"></param>
    /// <param name="szMessage"></param>
    public delegate void LicenseEventHandler(IDataLicense pDataLicense, EnumFloatingLicenseStatus eLicenseStatus, string szMessage);

    private static LicenseEventHandler onLicenseEventHandler = null;
    public static event LicenseEventHandler OnLicenseStatusChange
    {
      add
      {
        // The handler list is replaced through Interlocked.CompareExchange instead of a lock. The
        // combine is retried against the value that CompareExchange reports was actually present.
        LicenseEventHandler onPingStatusHandlerPrevious = onLicenseEventHandler;
        LicenseEventHandler onPingStatusHandlerComputed;
        do
        {
          onPingStatusHandlerComputed = onPingStatusHandlerPrevious;
          onPingStatusHandlerComputed = (LicenseEventHandler)Delegate.Combine(onPingStatusHandlerComputed, value);
          onPingStatusHandlerPrevious = Interlocked.CompareExchange<LicenseEventHandler>(ref onLicenseEventHandler, onPingStatusHandlerComputed, onPingStatusHandlerPrevious);
        }
        while (onPingStatusHandlerPrevious != onPingStatusHandlerComputed);
      }
      remove
      {
        LicenseEventHandler onPingStatusHandlerPrevious = onLicenseEventHandler;
        LicenseEventHandler onPingStatusHandlerComputed;
        do
        {
          onPingStatusHandlerComputed = onPingStatusHandlerPrevious;
          onPingStatusHandlerComputed = (LicenseEventHandler)Delegate.Remove(onPingStatusHandlerComputed, value);
          onPingStatusHandlerPrevious = Interlocked.CompareExchange<LicenseEventHandler>(ref onLicenseEventHandler, onPingStatusHandlerComputed, onPingStatusHandlerPrevious);
        }
        while (onPingStatusHandlerPrevious != onPingStatusHandlerComputed);
      }
    }
    public static PingCommandStatus s_oPingCommandStatus = PingCommandStatus.Create();

    /// <summary>
    /// dll Context - Informs the dll whether it is being initialized to
    /// display the registration dialog(s). - Plugin, Revu application, Plugin deployment
    /// </summary>
    private ApplicationContextType m_AppProcess = ApplicationContextType.eAppUnknown;

    /// <summary>
    /// dll Context - Informs the dll whether it is being used by plugin starter or deployment or 3rd part.
    /// </summary>
    private bool m_boolIsPlugin;

    private static EnumFloatingLicenseStatus s_eFloatingLicenseStatus = EnumFloatingLicenseStatus.Unknown;
    private static object m_oObjectFloatingLicensesStateMachineLock = new object();
    /// <summary>
    /// The floating status is shared by every instance. Reads and writes go through one lock, so
    /// the event thread and the UI thread see whole values.
    /// </summary>
    public static EnumFloatingLicenseStatus FloatingLicenseStatus
    {
      get
      {
        EnumFloatingLicenseStatus returnStatus;
        lock (m_oObjectFloatingLicensesStateMachineLock)
        {
          returnStatus = s_eFloatingLicenseStatus;
        }
        return returnStatus;
      }
      set
      {
        lock (m_oObjectFloatingLicensesStateMachineLock)
        {
          s_eFloatingLicenseStatus = value;
        }
      }
    }


    #region Private Data Members
    /// <summary>
    /// The list of licenses managed by this dialog
    /// </summary>
    private List<DataLicense> m_Licenses = null;

    /// <summary>
    /// Flag to control static global dialog reset. Used when plugin registration
    /// is being performed after plugin enable. If in form display, don't reset.
    /// </summary>
    static private bool m_bBootSection = false;

    /// <summary>
    /// FT-57729-StayonTop: Flag that determines if we should override the window's original TopMost behavior
    /// I don't think we can supply a custom msg box with a TopMost styling so
    /// this is our workaround.
    /// </summary>
    static private bool s_bStayOnTop = false;

    /// <summary>
    /// True if the logger was opened by this object
    /// </summary>
    private static bool m_bExternalLog = false;

    /// <summary>
    /// The logger in use
    /// </summary>
    private static ILogger m_Log = null;

    /// <summary>
    /// The shared message box
    /// </summary>
    private static IUIMsgBox m_MsgBox = null;

    #endregion
    #region Private static data members

    private static WebCommandUnregister m_WebCommandUnregister = null;
    private static WebCommandAuth m_WebCommandAuth = null;
    private static WebCommandUpdateVersion m_WebCommandUpdateVersion = null;
    private static WebCommandPing m_WebCommandPing = null;
    private static WebCommandPing m_WebCommandPingNonUserInteractive = null;


    #endregion

    #region Private static data members

    /// <summary>
    /// object to track a registration revoke event
    /// </summary>
    public delegate void RegEventHandler();
    private static RegEventHandler m_OnMarkedExpired;
    public static event RegEventHandler OnMarkedExpired
    {
      add
      {
        RegEventHandler onMarkedExpiredPrevious = m_OnMarkedExpired;
        RegEventHandler onMarkedExpiredComputed;
        do
        {
          onMarkedExpiredComputed = onMarkedExpiredPrevious;
          onMarkedExpiredComputed = (RegEventHandler)Delegate.Combine(onMarkedExpiredComputed, value);
          onMarkedExpiredPrevious = Interlocked.CompareExchange<RegEventHandler>(ref m_OnMarkedExpired, onMarkedExpiredComputed, onMarkedExpiredPrevious);
        }
        while (onMarkedExpiredPrevious != onMarkedExpiredComputed);
      }
      remove
      {
        RegEventHandler onMarkedExpiredPrevious = m_OnMarkedExpired;
        RegEventHandler onMarkedExpiredComputed;
        do
        {
          onMarkedExpiredComputed = onMarkedExpiredPrevious;
          onMarkedExpiredComputed = (RegEventHandler)Delegate.Remove(onMarkedExpiredComputed, value);
          onMarkedExpiredPrevious = Interlocked.CompareExchange<RegEventHandler>(ref m_OnMarkedExpired, onMarkedExpiredComputed, onMarkedExpiredPrevious);
        }
        while (onMarkedExpiredPrevious != onMarkedExpiredComputed);
      }
    }


    /// <summary>
    /// keep a single instance of each dialog shown during the registration process
    /// </summary>
    private static IAuthorizationDialog m_RegForm = null;
    private static IAuthorizationDialog m_ManualAuth = null;
    private static IRegistrationDialog m_MainForm = null;
    private static IRegistrationFinishDialog m_FinishForm = null;
    private static IRegistrationUIProvider m_Prov = null;


    #endregion
    #region Construction and Destruction

    /// <summary>
    /// The constructor for the core business logic object
    /// </summary>
    /// <param name="pBootSection">True if launched from pdfRevu boot section</param>
    /// <param name="pIsPlugin">True if pdfRevu booting and loading a plugin</param>
    /// <param name="AppType"></param>
    public RegistrationCoreVM(bool pBootSection = false, bool pIsPlugin = false, ApplicationContextType AppType = ApplicationContextType.eAppUnknown)
    {
      // Initialize object properties
      m_Licenses = null;
      // The stay-on-top flag is static, so creating a new instance resets it for every existing
      // instance too.
      s_bStayOnTop = false;


      m_bBootSection = pBootSection;
      m_boolIsPlugin = pIsPlugin;
      // Default to Plugin if bool is true
      if (m_boolIsPlugin)
      {
        m_AppProcess = ApplicationContextType.eAppPlugin;
      }
      // Use defined application type if bool is false
      else
      {
        m_AppProcess = AppType;
      }

      // Register LicenseEvents
      FloatLicense.FloatingLicenseStatusChange += new FloatLicense.FloatLicenseEventHandler(HandleFloatingLicenseEvents);
    }


    /// <summary>
    /// Desctructor for the core business logic
    /// </summary>
    ~RegistrationCoreVM()
    {
      try
      {
        FloatLicense.FloatingLicenseStatusChange -= new FloatLicense.FloatLicenseEventHandler(HandleFloatingLicenseEvents);

        // The logger is closed only when this class opened it. A logger handed in through SetLog
        // is left to its owner.
        if (m_bExternalLog && m_Log != null)
        {
          m_Log.Close();
        }
        m_bExternalLog = false;
      }
      catch (Exception)
      {
        // Do nothing
      }
    }


    /// <summary>
    /// A custom cleanup routine for the core business logic
    /// </summary>
    public void ReleaseResources()
    {
      FloatLicense.FloatingLicenseStatusChange -= new FloatLicense.FloatLicenseEventHandler(HandleFloatingLicenseEvents);
    }


    #endregion
    #region Public Messagebox
    /// <summary>
    /// 
    /// </summary>
    /// <param name="showHelp"></param>
    /// <returns></returns>
    internal static IUIMsgBox GetMsgBox(bool showHelp = true)
    {
      // Help file is null if we are not showing help
      string mChmPath = Dependencies.Factory.Worker.RegsteinPath + "\\MirilixRegistration.chm";
      // The message box is created once and then reused. The help path chosen by the first caller
      // is kept for all later calls.
      if (!showHelp) { mChmPath = null; }

      if (m_MsgBox == null)
      {
        m_MsgBox = Utilities.Dependencies.Factory.Worker.CreateMsgBox("Mirilix.Core.Registration.Properties.Resources",
                                                                              Assembly.GetExecutingAssembly(),
                                                                              mChmPath,
                                                                              Properties.Resources.MsgRegistration,
                                                                              null);
      }
      return m_MsgBox;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pErrorId"></param>
    /// <param name="pParam"></param>
    /// <param name="showHelp"></param>
    /// <returns></returns>
    public static BBDialogResult MsgBox(IWindow pOwner, string pErrorId,
                                        string pParam = "", bool showHelp = true)
    {
      return GetMsgBox(showHelp).MsgBox(pOwner, pErrorId, new[] { pParam });
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pControl"></param>
    /// <param name="pHelpId"></param>
    internal static void ShowHelp(IControl pControl, int pHelpId)
    {
      GetMsgBox().ShowHelp(pControl, pHelpId);
    }
    #endregion

    #region BB UI Wrappers

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private static IRegistrationUIProvider GetRegistrationUIProvider()
    {
      if (m_Prov == null)
      {
        m_Prov = Dependencies.Factory.Worker.GetRegistrationUIProvider();
      }
      return m_Prov;
    }

    /// <summary>
    /// Provides a BB UI UIRegDialog
    /// </summary>
    /// <returns></returns>
    private static IRegistrationDialog GetMainForm()
    {
      if (m_MainForm == null)
      {
        m_MainForm = GetRegistrationUIProvider().CreateRegistrationDialog(Registration, Registration.Brand);
      }
      return m_MainForm;
    }


    /// <summary>
    /// 
    /// </summary>
    public static string RegistrationDialogComputerName
    {
      get
      {
        return GetMainForm().ComputerName;
      }
    }

    /// <summary>
    /// Provides a BB UI UIRegDialog
    /// </summary>
    /// <returns></returns>
    private static IAuthorizationDialog GetRegForm()
    {
      if (m_RegForm == null)
      {
        m_RegForm = GetRegistrationUIProvider().CreateAuthorationSelectionDialog(Registration, Registration.Brand, Registration.Language);
      }
      return m_RegForm;
    }

    /// <summary>
    /// Provides the manual authorization dialog
    /// </summary>
    /// <returns></returns>
    private static IAuthorizationDialog GetManualAuthDialog()
    {
      if (m_ManualAuth == null)
      {
        m_ManualAuth = GetRegistrationUIProvider().CreateManualAuthorizationDialog(Registration, Registration.Brand);
      }
      return m_ManualAuth;
    }

    /// <summary>
    /// Provides a BB UI FinishRegDialog
    /// </summary>
    /// <returns></returns>
    private static IRegistrationFinishDialog GetFinishRegForm()
    {
      if (m_FinishForm == null)
      {
        m_FinishForm = GetRegistrationUIProvider().CreateFinishRegistrationDialog(Registration, Registration.Brand, string.Empty);
      }
      return m_FinishForm;
    }

    /// <summary>
    /// The registration logger; opened on first use
    /// </summary>
    public static ILogger log
    {
      get
      {
        // If the logger is missing or no longer available, a new one is opened. It is marked as
        // owned here so that SetLog and the finalizer close it.
        if (m_Log == null || !m_Log.IsAvailable())
        {
          m_Log = Utilities.Dependencies.UtilitiesFactory.Worker.GetLogger();
          m_Log.Open("Registration.log", "Mirilix Registration v2  dll:" + GetAssemblyVersion(), "NA", "Mirilix Registration", GetAssemblyVersion(), null);
          m_bExternalLog = true;
        }
        return m_Log;
      }
    }

    /// <summary>
    /// Returns the version of this assembly
    /// </summary>
    /// <returns></returns>
    private static string GetAssemblyVersion()
    {
      string version = Properties.Resources.MsgNoVersion;
      try
      {
        Assembly assembly = Assembly.GetExecutingAssembly();
        version = assembly.GetName().Version.ToString();
      }
      catch (Exception)
      {
        // Do nothing
      }
      return version;
    }
    #endregion

    #region WebApi wrappers

    /// <summary>
    /// Executes a web call to unregister the current license
    /// </summary>
    /// <param name="pStopUnregisterOnAbort"></param>
    /// <returns></returns>
    internal static WebCommandUnregister GetWebCommandUnregister(bool pStopUnregisterOnAbort)
    {
      if (m_WebCommandUnregister == null)
      {
        // The unregister command is created once. Later calls only update its stop-on-abort flag,
        // so it matches the current caller.
        m_WebCommandUnregister = new WebCommandUnregister(Model, pStopUnregisterOnAbort);
      }
      else
      {
        m_WebCommandUnregister.StopUnregisterOnAbort = pStopUnregisterOnAbort;
      }
      return m_WebCommandUnregister;

    }

    /// <summary>
    /// /
    /// </summary>
    /// <param name="pLanguageCode"></param>
    /// <returns></returns>
    internal static WebCommandUpdateVersion GetWebCommandUpdateVersion(string pLanguageCode)
    {
      if (m_WebCommandUpdateVersion == null)
      {
        // The constructor argument is used only on the first call. Later calls get the cached
        // command unchanged until DisposeForms does not clear it, so it lives for the whole
        // process.
        m_WebCommandUpdateVersion = new WebCommandUpdateVersion(Model, pLanguageCode, Registration);
      }

      return m_WebCommandUpdateVersion;
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="pComputerName"></param>
    /// <param name="pLanguageCode"></param>
    /// <returns></returns>
    internal static WebCommandAuth GetWebCommandAuth(string pComputerName, string pLanguageCode)
    {
      if (m_WebCommandAuth == null)
      {
        // As with the update command, the arguments matter only on the first call after
        // DisposeForms clears the cache.
        m_WebCommandAuth = new WebCommandAuth(Model, pComputerName, pLanguageCode);
      }

      return m_WebCommandAuth;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pDataLicense"></param>
    /// <param name="boolUserNonInteractive"></param>
    /// <returns></returns>
    internal WebCommandPing GetWebCommandPing(object pDataLicense, bool boolUserNonInteractive)
    {
      // Interactive and non-interactive pings are kept as two separate cached commands. Only the
      // interactive one carries the boot-section flag, and the other always runs with user
      // interaction off.
      if (!boolUserNonInteractive)
      {
        if (m_WebCommandPing == null)
        {
          m_WebCommandPing = new WebCommandPing(Model, false, Registration.Brand.ProductYear);
        }

        return m_WebCommandPing;
      }
      else
      {
        if (m_WebCommandPingNonUserInteractive == null)
        {
          m_WebCommandPingNonUserInteractive = new WebCommandPing(Model, false, Registration.Brand.ProductYear);
        }

        return m_WebCommandPingNonUserInteractive;
      }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// /
    /// </summary>
    /// <param name="pOwner"></param>
    private void SetStayOnTop(IWindow pOwner)
    {
      // With no owner window, the dialogs are forced on top so they are not lost behind other
      // windows.
      if (pOwner == null)
      {
        s_bStayOnTop = true;
      }
      else
      {
        s_bStayOnTop = false;
      }
    }

    /// <summary>
    /// Loads the license corresponding to the unique product code
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    private bool LoadDataLicense(int pProductCode)
    {
      return LoadDataLicense(null, false, new[] { pProductCode });
    }

    /// <summary>
    /// Processes content from the license file into the Licenses list(load)
    /// This function also does some initilization of the UI and web objects
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pOpening"></param>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    private bool LoadDataLicense(IWindow pOwner, bool pOpening, int[] pProductCode)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // initialize the license list
          m_Licenses = new List<DataLicense>();

          // Process each product code
          for (int nLoopCount = 0; nLoopCount < pProductCode.Length; ++nLoopCount)
          {

            DataLicense dataLicense = new DataLicense(false);
            string computerKey = dataLicense.ProcessLicense(pProductCode[nLoopCount]);

            // loaded a current license
            if (!string.IsNullOrEmpty(computerKey) && dataLicense.ValidateKeys(computerKey))
            {
              // add the license to the collection only if it is either unique or
              // a higher version than a one previously added.
              int nPrevLicense = 0;
              DataLicense prevDataLicense = new DataLicense(false);
              if (pOpening) // Get unique Serial Number
              {
                // When opening, the stored serial for this prefix decides whether keys are carried
                // forward. They are carried when nothing is stored or the stored license is an
                // older version.
                bool loadPrev = prevDataLicense.LoadPreviousSerialNum(dataLicense.SerialNumberPrefix);

                if (!loadPrev || prevDataLicense.VersionNumber < dataLicense.VersionNumber)
                {
                  string szSerialNumber = prevDataLicense.SerialNumber;
                  string szProductKey1 = prevDataLicense.ProductKey1;
                  string szProductKey2 = prevDataLicense.ProductKey2;
                  string szComputerKey = prevDataLicense.ComputerKey;

                  dataLicense.ScanLicenses();
                  // The previous keys are moved over only if a previous license was loaded and
                  // both register and authorize succeed. Only then is the finish screen skipped
                  // and the version update sent online.
                  if (loadPrev &&
                      dataLicense.RegisterKeys(szSerialNumber, szProductKey1, szProductKey2) &&
                      dataLicense.AuthorizeKeys(szComputerKey))
                  {
                    dataLicense.ShowFinishScreen = false;
                    dataLicense.ScanLicenses();
                    WebCommandUpdateStatus(dataLicense, Properties.Resources.MsgOnlineAuthorization, pOwner, GetWebCommandUpdateVersion(RegistrationDialogComputerName), 
                      true,  //visible
                      true  //display errors
                      );
                  }
                  else
                  {
                    dataLicense.ScanLicenses();
                  }
                }
                else
                {
                  // The stored license is the same version or newer. The license reloads its own
                  // stored serial and re-applies the computer key read from the file.
                  dataLicense.LoadPreviousSerialNum(dataLicense.SerialNumberPrefix);
                  dataLicense.ApplyComputerKey(computerKey);
                }
              }
              else
              {
                if (prevDataLicense.LoadPreviousSerialNum(dataLicense.SerialNumberPrefix))
                {
                  // Check to see if versions match
                  nPrevLicense = dataLicense.DifferingVersionNumber(prevDataLicense);
                }
                else
                {
                  nPrevLicense = -10; // Mark prev as being from a differnt version series.
                }

                if (nPrevLicense != 0)
                {
                  // The second flag is true only when not running as a plugin.
                  dataLicense.MarkAsExpired(nPrevLicense, m_boolIsPlugin == false);
                }
              }

              // Encrypt after all changes above, so the saved state includes them.
              dataLicense.EncryptLicense(pOpening);

              // Add the license to the collection
              m_Licenses.Add(dataLicense);
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.LoadDataLicense", null, exception);
        }
        finally
        {
          // Release mutex
          registrationMutex.ReleaseMutex();
        }
      }

      // If we have at least one license, return true as we have something to start from
      return m_Licenses.Count > 0;
    } // <sEnd> LoadLicense

    /// <summary>
    /// Cleanup structures we no longer need after a registration dialog has completed, or soon there-after
    /// </summary>
    /// <returns></returns>
    private bool DisposeForms()
    {
      // The cached dialogs and the unregister and auth commands are cleared so that the next run
      // builds them again with fresh settings. The ping and update-version commands are kept.
      s_bStayOnTop = false;

      m_FinishForm = null;
      m_ManualAuth = null;
      m_RegForm = null;
      m_MainForm = null;
      m_WebCommandUnregister = null;
      m_WebCommandAuth = null;

      // Empty the licenses list
      m_Licenses = null;

      return true;
    }

    /// <summary>
    /// Walks the license state machine using the configured dialogs and web commands
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pLicenses"></param>
    /// <param name="pIndex"></param>
    /// <param name="pbIsPushing"></param>
    /// <returns></returns>
    private BBDialogResult LoadMainForm(IWindow pOwner, List<DataLicense> pLicenses, ref int pIndex, bool pbIsPushing)
    {
      // Get the main dialog
      IRegistrationDialog dialog = GetMainForm();

      // Load the dialog into memory and show
      BBDialogResult eResult = (BBDialogResult)dialog.ShowModal(pOwner, s_bStayOnTop, pbIsPushing, pLicenses[pIndex]);

      return eResult;
    }


    /// <summary>
    /// Load the dialog into memory and show
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="dataLicense"></param>
    /// <returns></returns>
    private BBDialogResult LoadRegistrationForm(IWindow pOwner, DataLicense dataLicense)
    {
      IAuthorizationDialog dialog = GetRegForm();
      return (BBDialogResult)dialog.ShowModal(pOwner, s_bStayOnTop, dataLicense, Model._providerLicensingBaseURL);
    }

    /// <summary>
    /// Load the manual authorization dialog into memory and show
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="dataLicense"></param>
    /// <returns></returns>
    private BBDialogResult LoadManualAuthorizationForm(IWindow pOwner, DataLicense dataLicense)
    {
      IAuthorizationDialog dialog = GetManualAuthDialog();

      return (BBDialogResult)dialog.ShowModal(pOwner, s_bStayOnTop, dataLicense, Model._providerLicensingBaseURL);
    }

    /// <summary>
    /// Load the finish registration dialog into memory and show
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="dataLicense"></param>
    /// <param name="pShowFinish"></param>
    /// <returns></returns>
    private BBDialogResult LoadFinishRegistrationForm(IWindow pOwner, IDataLicense dataLicense, bool pShowFinish)
    {
      IRegistrationFinishDialog dialog = GetFinishRegForm();
      return (BBDialogResult)dialog.ShowModal(pOwner, s_bStayOnTop, pShowFinish, dataLicense);
    }

    /// <summary>
    /// run the web command to authorize the product key(s) on the license
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pLicense"></param>
    /// <param name="pShowErrors"></param>
    /// <returns></returns>
    public static BBDialogResult DoWebAuthorization(IWindow pOwner, IDataLicense pLicense, bool pShowErrors)
    {
      string languageCode = Dependencies.Factory.Worker.LanguageCode;
      return WebCommandUpdateStatus(pLicense, Properties.Resources.MsgOnlineAuthorization, pOwner, GetWebCommandAuth(languageCode, RegistrationDialogComputerName), true, pShowErrors);
    }


    /// <summary>
    /// Process licenses sending them through the dialog proceedure until successfully authorized
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pOpening"></param>
    /// <param name="pProductCode"></param>
    /// <param name="pForceAuthorize"></param>
    /// <param name="pForceDisplay"></param>
    /// <returns></returns>
    private bool ProcessForms(IWindow pOwner, bool pOpening, int[] pProductCode, bool pForceAuthorize, bool pForceDisplay)
    {
      bool retVal = false;
      BBDialogResult eResult = BBDialogResult.Cancel;
      try
      {
        // A missing product code only shows a warning. Processing still continues into the load.
        if (pProductCode == null || pProductCode.Length == 0)
        {
          MsgBox(pOwner, "WARN_NO_PRODUCTCODE", "");
        }

        if (!LoadDataLicense(pOwner, pOpening, pProductCode))
        {
          log.Warn("Core.Registration.RegistrationCoreVM.ProcessForms", "LoadDataLicense() returned false");

          MsgBox(pOwner, "WARN_LICENCE_FILE_MISSING", "");
        }
        else
        {

          int nPrimaryIndex = -1;
          List<DataLicense> licenses = new List<DataLicense>();

          // Create the mutex
          RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

          // Acquire mutex
          if (registrationMutex.AcquireMutex(3))
          {
            try
            {
              // First all purpose loop
              int nBestIndex = 0;
              int nBestAttempts = 0;
              // After this loop the primary index is 0 whenever any license exists. The license
              // with the most remaining trial uses is recorded, and the first one wins on ties.
              for (int nCount = 0; nCount < m_Licenses.Count; ++nCount)
              {
                // API Change - Execute web command if monthly Pinged
                DataLicense dataLicense = m_Licenses[nCount];
                dataLicense.SetExecWebCmdIfMonthlyPinged(m_boolIsPlugin == false);

                if (nPrimaryIndex == -1)
                {
                  nPrimaryIndex = nCount;
                }

                if (pForceAuthorize)
                {
                  dataLicense.ShowFinishScreen = true;
                }

                if (dataLicense.TrialRemainingUses > nBestAttempts)
                {
                  nBestIndex = nCount;
                  nBestAttempts = dataLicense.TrialRemainingUses;
                }
              }

              // Second loop for special cases
              bool bFoundReg = false;
              // A registered license replaces that choice. The first registered one is taken,
              // unless a later registered one is also authorized, in which case the first
              // authorized one wins.
              for (int nCount = 0; nCount < m_Licenses.Count; ++nCount)
              {
                DataLicense dataLicense = m_Licenses[nCount];
                if (dataLicense.Registered == STR_TRUE)
                {
                  if (!bFoundReg)
                  {
                    nPrimaryIndex = nCount;
                  }

                  if (dataLicense.Authorized == STR_TRUE)
                  {
                    nPrimaryIndex = nCount;
                    break; // Found first authorized
                  }

                  bFoundReg = true;
                }
              }

              if (nPrimaryIndex == -1)
              {
                // Best were where trial remaining uses are non-zero.
                nPrimaryIndex = nBestIndex;
              }
            }
            catch (Exception exception)
            {
              log.Err("Core.Registration.RegistrationCoreVM.ProcessForms", null, exception);
            }
            finally
            {
              // The copy is taken in finally, so the dialog loop still has the list even if the
              // selection logic threw.
              licenses.AddRange(m_Licenses);

              // Release mutex
              registrationMutex.ReleaseMutex();
            }
          }
          else
          {
            // Unable to Acquire mutex
            return false;
          }

          // Floating License: Begin
          if (licenses[nPrimaryIndex].Registered == STR_TRUE && licenses[nPrimaryIndex].Authorized == STR_TRUE)
          {
            WebCommandPingNonInteractive(licenses[nPrimaryIndex]);

            if (FloatLicense.isSerialNumFloating(licenses[nPrimaryIndex].SerialNumber) &&
               m_AppProcess != ApplicationContextType.eAppOther)
            {
              BBDialogResult eFloatResult = FloatingAcquireWithRetry(licenses[nPrimaryIndex], pOwner, 
                true, // enable the ui progress bar  
                true // show errors
                );
              if (eFloatResult == BBDialogResult.Cancel)
              {
                DisposeForms();
                return false;
              }
              if ((FloatLicense.FloatingLicenseStatus != EnumFloatLicenseStatus.Verified) &&
                  (FloatLicense.FloatingLicenseStatus != EnumFloatLicenseStatus.Offline))
              {
                DisposeForms();
                return false;
              }
            }
          }
          // Floating License: End

          // For a virgin load attempt to use the first license that is actually registered
          bool bPreAuthorized = licenses[nPrimaryIndex].Registered == STR_TRUE &&
                                licenses[nPrimaryIndex].Authorized != STR_TRUE;

          // Loop until an authorized screen is encountered or the user gives up...
          while (true)
          {
            switch (licenses[nPrimaryIndex].CurrentScreen)
            {
              case DataLicenseScreens.REGISTRATION:
                eResult = LoadMainForm(pOwner, licenses, ref nPrimaryIndex, pForceDisplay);

                // Check for any 'done' dialogs (try not to walk on the user)
                if (eResult == BBDialogResult.Retry)
                {
                  // Modal retry the require authentication activation.
                  if (pOpening == true && licenses != null && nPrimaryIndex >= 0 && nPrimaryIndex < licenses.Count)
                  {
                    // no serial number imples unauthenticated keys.
                    if (!string.IsNullOrEmpty(licenses[nPrimaryIndex].SerialNumber) &&
                        licenses[nPrimaryIndex].SerialNumber.StartsWith("97"))
                    {
                      if (licenses[nPrimaryIndex].IsContinousModalWebAuthoriszationRecommented())
                      {
                        eResult = BBDialogResult.OK;
                      }
                    }
                  }
                }

                break;

              case DataLicenseScreens.AUTHORIZATION:
                eResult = LoadRegistrationForm(pOwner, licenses[nPrimaryIndex]);
                // A Retry from the first authorization screen of a pre-registered license turns
                // off its finish screen. The flag is then cleared so this happens only once.
                if (bPreAuthorized && eResult == BBDialogResult.Retry)
                {
                  licenses[nPrimaryIndex].ShowFinishScreen = false;
                }

                bPreAuthorized = false; //clear ground
                break;

              case DataLicenseScreens.MANUAL_AUTH:
                eResult = LoadManualAuthorizationForm(pOwner, licenses[nPrimaryIndex]);
                break;

              case DataLicenseScreens.WEB_AUTH:
                DataLicense dataLicense = licenses[nPrimaryIndex];
                DoWebAuthorization(pOwner, dataLicense, true); // show errors
                break;

              case DataLicenseScreens.FINISH_REG:

                DataLicense dataFinishLicense = licenses[nPrimaryIndex];

                // On the first finish of an authorized floating license, the floating data is set
                // up and a seat acquired. If no verified seat results, the keys are unregistered
                // and the finish screen is shown without the success state.
                if ((FloatLicense.isSerialNumFloating(dataFinishLicense.SerialNumber) == true) && (dataFinishLicense.Authorized == STR_TRUE))
                {

                  // First time...do this.
                  if ((FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Registered) ||
                      (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Connected))
                  {
                    // Initialize Floating License Data
                    FloatLicense.Instance.SetupFLData();

                    if (m_AppProcess != ApplicationContextType.eAppOther)
                    {
                      FloatingAcquireWithRetry(dataFinishLicense, pOwner, 
                        true, // enable the ui progress bar 
                        true // shows error
                        );
                     
                      bool bFloatingLicenseSuccessful = (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Verified);
                      if (bFloatingLicenseSuccessful == false)
                      {
                        pForceAuthorize = false;
                        dataFinishLicense.UnRegisterKeys();
                      }
                    }
                  }
                }

                eResult = LoadFinishRegistrationForm(pOwner, licenses[nPrimaryIndex], pForceAuthorize);
                break; // FINISH_REG

              default:
                eResult = BBDialogResult.Cancel; // Failure
                break;
            }

            // In order to get through the main form, we return Retry
            // There may be the opportunity to promote a current registration or authorization if we
            // loop again.
            if (eResult != BBDialogResult.Retry)
            {
              break; // Do Not Loop Again
            }
          } // Loop-Again: Until Authorized and DONE or Cancelled
        } // Load License Succeeded

        // Get the result of the process and cleanup
        DisposeForms();

        // Don't use the non-raw eResult until we are done with the loop
        retVal = (eResult == BBDialogResult.OK);
      }
      catch (Exception exception)
      {
        log.Err("Core.Registration.RegistrationCoreVM.ProcessForms", null, exception);
        retVal = false;
      }
      return retVal;
    }
    #endregion
    #region Public Methods

    /// <summary>
    /// Processes the licenses in memory for unauthorized ones to be done up
    /// return true if a license was updated with an action successfully
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pOpening"></param>
    /// <param name="pProductCodes"></param>
    /// <param name="pForceDisplay"></param>
    /// <param name="szApplicationName"></param>
    /// <param name="AppType"></param>
    /// <returns></returns>
    public bool ShowInProcess(IWindow pOwner, bool pOpening, int[] pProductCodes, bool pForceDisplay, string szApplicationName, ApplicationContextType AppType)
    {
      // Default is false
      bool processVal = false;
      try
      {
        // Set stay on top
        SetStayOnTop(pOwner);

        m_szCurrentProcessName = szApplicationName;
        m_AppProcess = AppType;

        // Process the Forms
        processVal = ProcessForms(pOwner, pOpening, pProductCodes, false, pForceDisplay);
      }
      catch (Exception exception)
      {
        log.Err("Core.Registration.RegistrationCoreVM.ShowInProcess", null, exception);
      }

      return processVal;
    }

    /// <summary>
    /// Calls the registration web service to unregister the current serial number
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pProductCode"></param>
    /// <param name="pStopUnregisterOnAbort"></param>
    /// <returns></returns>
    public bool Unregister(IWindow pOwner, int pProductCode, bool pStopUnregisterOnAbort)
    {
      // Default return value is false;
      bool retVal = false;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);
      try
      {
        SetStayOnTop(pOwner);

        // Attempt to acquire the mutex
        if (!registrationMutex.AcquireMutex(3))
        {
          return false;
        }

        // Load the license
        if (!LoadDataLicense(pProductCode))
        {
          MsgBox(pOwner, "WARN_LICENCE_FILE_MISSING", "");
        }
        else
        {
          // Make a copy for use below
          string szSerialNumber = m_Licenses[0].SerialNumber;
          BBDialogResult eResult = PerformUnregister(pOwner, m_Licenses[0], pStopUnregisterOnAbort, true, false);

          retVal = eResult == BBDialogResult.OK;

          if (!retVal)
          {
            if (pStopUnregisterOnAbort)
            {
              MsgBox(pOwner, "ERR_LICENCE_FAILED_TO_UNREGISTER", "");
            }
          }

          // Floating data is removed only after the server has confirmed the unregister.
          if ((eResult == BBDialogResult.OK) &&
              (FloatLicense.isSerialNumFloating(szSerialNumber)) == true)
          {
            FloatLicense.Instance.CleanupFLData();
          }
        }

        // Get the result of the process and cleanup
        DisposeForms();
      }
      catch (Exception exception)
      {
        log.Err("Core.Registration.RegistrationCoreVM.Unregister", null, exception);
        retVal = false;
      }
      finally
      {
        // Release the mutex
        registrationMutex.ReleaseMutex();
      }

      return retVal;
    } //<eEnd> Unregister

    /// <summary>
    /// Calls the registration web service to update the current serial number
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public bool UpdateVersion(IWindow pOwner, int pProductCode)
    {
      bool retVal = false;
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);
      try
      {
        SetStayOnTop(pOwner);

        // Attempt to acquire the mutex
        if (!registrationMutex.AcquireMutex(3))
        {
          return false;
        }

        // Load the license
        if (!LoadDataLicense(pProductCode))
        {
          MsgBox(pOwner, "WARN_LICENCE_FILE_MISSING", "");
        }
        else
        {
          // Perform the update version call
          BBDialogResult eResult = WebCommandUpdateStatus(m_Licenses[0],
                                                          Properties.Resources.MsgOnlineAuthorization,
                                                          pOwner,
                                                          GetWebCommandUpdateVersion(RegistrationDialogComputerName),
                                                          true, // enable ui progress bar
                                                          true // show errors
                                                         );
          retVal = eResult == BBDialogResult.OK;
        }

        // Get the result of the process and cleanup
        DisposeForms();
      }
      catch (Exception exception)
      {
        log.Err("Core.Registration.RegistrationCoreVM.UpdateVersion", null, exception);
        retVal = false;
      }
      finally
      {
        // Release the mutex
        registrationMutex.ReleaseMutex();
      }

      return retVal;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public bool IsRegistered(int pProductCode)
    {
      return IsRegistered(new[] { pProductCode });
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public bool IsRegistered(int[] pProductCode)
    {
      bool retVal = false;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // Get the current serial number
          foreach (int productCode in pProductCode)
          {
            // Load the license
            if (LoadDataLicense(productCode))
            {
              // Call the webservice to check validation
              m_Licenses[0].SetExecWebCmdIfMonthlyPinged(m_boolIsPlugin == false);
              // This check has side effects: an unauthorized license is reset in memory to
              // unregistered and sent to the registration screen.
              if (m_Licenses[0].Authorized != STR_TRUE)
              {
                // Clear the license as not authorized online
                m_Licenses[0].CurrentScreen = DataLicenseScreens.REGISTRATION;
                m_Licenses[0].Registered = STR_FALSE;
              }
              else
              {
                retVal = true;
                break; // found valid license
              }
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.IsRegistered", null, exception);
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return retVal;
    }

    /// <summary>
    /// Call the webservice to validate the serial number and do whatever else is necessary
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public bool ProcessIsRegistered(int pProductCode)
    {
      return ProcessIsRegistered(new[] { pProductCode });
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pProductCodes"></param>
    /// <returns></returns>
    public bool ProcessIsRegistered(int[] pProductCodes)
    {
      bool retVal = false;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // Get the current serial number
          foreach (int productCode in pProductCodes)
          {
            // Load the license
            if (LoadDataLicense(productCode))
            {
              // Call the webservice to check validation
              m_Licenses[0].SetExecWebCmdIfMonthlyPinged(m_boolIsPlugin == false);
              if (m_Licenses[0].Authorized != STR_TRUE)
              {
                // Clear the license as not authorized online
                m_Licenses[0].CurrentScreen = DataLicenseScreens.REGISTRATION;
                m_Licenses[0].Registered = STR_FALSE;
                // An unauthorized license still counts as usable when trial uses remain and the
                // display threshold allows it. Without trial uses, the next product code is tried.
                if ((m_Licenses[0].TrialRemainingUses > 0) && m_Licenses[0].ComputeRemainingTrialUsesDisplayThreshold(m_boolIsPlugin == false))
                {
                  // Return true as we may want to delay, or show a nag for remaining trails
                  retVal = true;
                  break;
                }
                continue;
              }
              else
              {
                // Web PING to SERVER
                WebCommandPing(m_Licenses[0]);
                retVal = true;
                break;
              }
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.ProcessIsRegistered", null, exception);
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return retVal;
    }

    /// <summary>
    /// Provides the product information of the hosting application
    /// </summary>
    /// <returns></returns>
    private IProductInformation GetProductInformation()
    {
      return Utilities.Dependencies.Factory.Worker.GetProductInformation();
    }

    /// <summary>
    /// Returns the product version number of the primary complex(product) key or the
    /// secondary complex
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public string GetVersionNumber(int pProductCode)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          if (LoadDataLicense(pProductCode))
          {
            switch (pProductCode)
            {
              case (int)ProductCodeEnum.Reader:
              case (int)ProductCodeEnum.Standard:
              case (int)ProductCodeEnum.Extreme:
              case (int)ProductCodeEnum.Pro:
                // The app's own products report the host product version. Other products report
                // the version stored in the license.
                return GetProductInformation().ProductVersionRevu;
              default:
                return m_Licenses[0].VersionNumberString;
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.GetVersionNumber", null, exception);
          return "ERROR";
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return "";
    }



    /// <summary>
    /// Returns the product version number of the primary complex(product) key or the
    /// secondary complex
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public string GetVersionNumberInternal(int pProductCode)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          if (LoadDataLicense(pProductCode))
          {
            return m_Licenses[0].VersionNumberString;
            
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.GetVersionNumberInternal", null, exception);
          return "ERROR";
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return "";
    }

    /// <summary>
    /// Retreive the serial number for the product(s)
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns>Bb-XXX-XXXXXX or 97-XXX-XXXXXX. Empty string if no serial number is found</returns>
    public string GetSerialNumber(int pProductCode)
    {
      return GetSerialNumber(new[] { pProductCode });
    }

    /// <summary>
    /// Retreive the serial number for the product(s)
    /// </summary>
    /// <param name="pProductCodes"></param>
    /// <returns>Bb-XXX-XXXXXX or 97-XXX-XXXXXX. Empty string if no serial number is found</returns>
    public string GetSerialNumber(int[] pProductCodes)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // Get the current serial number
          foreach (int productCode in pProductCodes)
          {
            // Load the license
            if (LoadDataLicense(productCode))
            {
              string returnValue = m_Licenses[0].SerialNumber;
              if (returnValue != null && returnValue.Length > 0)
              {
                return returnValue;
              }
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.GetSerialNumber", null, exception);
          return Properties.Resources.ErrUnknownError;
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }

      return "";
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public EnumLicenseStatus LicenseExists(int pProductCode)
    {
      EnumLicenseStatus eLicenseStatus = EnumLicenseStatus.ELS_NO_LICENSE;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // Make sure the license model has been loaded
          if (LoadDataLicense(pProductCode))
          {
            eLicenseStatus = EnumLicenseStatus.ELS_LICENSE_EXISTS;
            m_Licenses[0].SetExecWebCmdIfMonthlyPinged(m_boolIsPlugin == false);

            // Call the webservice to check validation
            if (m_Licenses[0].Authorized != STR_TRUE)
            {
              // Clear the license as not authorized
              m_Licenses[0].CurrentScreen = DataLicenseScreens.REGISTRATION;
              m_Licenses[0].Registered = STR_FALSE;
            }
            else
            {
              // Ping the server to match registration activity
              WebCommandPing(m_Licenses[0]);
              eLicenseStatus = EnumLicenseStatus.ELS_LICENSE_REGISTERED;
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.LicenseExists", null, exception);
          eLicenseStatus = EnumLicenseStatus.ELS_NO_LICENSE;
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return eLicenseStatus;
    }

    /// <summary>
    /// Manual Push of license from expired key to unregistered key
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pProductCodes"></param>
    /// <returns></returns>
    public bool PushLicense(IWindow pOwner, int[] pProductCodes)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          if (LoadDataLicense(pOwner, true, pProductCodes))
          {
            m_Licenses[0].SetExecWebCmdIfMonthlyPinged(true);

            m_Licenses[0].IsContinousModalWebAuthoriszationRecommented();

            return true;
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.PushLicense", null, exception);
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return false;
    }

    /// <summary>
    /// Silently trys to unregister the current license
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public bool UnregisterSilent(IWindow pOwner, int pProductCode)
    {
      bool retVal = false;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // Make sure the license model has been loaded
          if (LoadDataLicense(pProductCode))
          {
            DataLicense dataLicense = m_Licenses[0];

            // The mutex is released around the unregister web call so that a retry prompt does not
            // block other users of the mutex. It is re-acquired so that the outer finally releases
            // a mutex this call holds.
            registrationMutex.ReleaseMutex(); // Pause on the Retry CmsgBox

            try
            {
              BBDialogResult eResult = PerformUnregister(pOwner, dataLicense, false, false, false);

              retVal = eResult == BBDialogResult.OK;
            }
            finally
            {
              registrationMutex.AcquireMutex(3); // RESUME Post-Retry
            }


          }

          // Get the result of the process and cleanup
          DisposeForms();
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.UnregisterSilent", null, exception);
          retVal = false;
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return retVal;
    }

    /// <summary>
    /// platformcommon.cs version should be inline with registration code
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pSerialNumber"></param>
    /// <param name="pProductKey"></param>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public bool RegisterSilent(IWindow pOwner, string pSerialNumber, string pProductKey, int pProductCode)
    {
      return RegisterSilentCodes(pOwner, pSerialNumber, pProductKey, new[] { pProductCode }, true);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pSerialNumber"></param>
    /// <param name="pProductKey"></param>
    /// <param name="pProductCodes"></param>
    /// <param name="pAuthorize"></param>
    /// <returns></returns>
    public bool RegisterSilentCodes(IWindow pOwner, string pSerialNumber, string pProductKey, int[] pProductCodes, bool pAuthorize)
    {
      // Default return value is false;
      bool retVal = false;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          SetStayOnTop(pOwner);

          // Make sure the license model has been loaded
          string szSerialNumber = pSerialNumber;
          string szProductKey1 = pProductKey;
          string szProductKey2 = "";
          string szComputerKey = "";

          // handle the talking AAAA to BBB conversion
          if (szProductKey1.Length == (5 + 1 + 7))
          {
            szProductKey2 = szProductKey1.Substring(0, 5);
            szComputerKey = szProductKey1.Substring(6, 7);
          }

          // process all of the serial numbers silently and attempt
          // to authorize if the use is a registered online license
          if (LoadDataLicense(pOwner, true, pProductCodes))
          {
            // Iterate over a copy of the list, because web authorization and DisposeForms can
            // replace m_Licenses while the loop runs.
            var dataLicenseList = new List<DataLicense>(m_Licenses);
            foreach (DataLicense dataLicense in dataLicenseList)
            {
              dataLicense.SetExecWebCmdIfMonthlyPinged(true);

              // Register the license
              dataLicense.RegisterKeys(szSerialNumber, szProductKey2, szComputerKey);

              // Web activate - try silent execution, no UI will be presented
              if (dataLicense.Registered == STR_TRUE)
              {
                // Online authorization is attempted only when asked for and when the serial number
                // does not start with "97". Otherwise the license is sent to the authorization
                // screen, and the call still counts as a success.
                if (pAuthorize && !string.IsNullOrEmpty(szSerialNumber) && !szSerialNumber.StartsWith("97"))
                {
                  // The mutex is released during the web call so that other callers are not held
                  // up while a retry message box waits for the user. It is taken again before the
                  // loop continues.
                  registrationMutex.ReleaseMutex(); // Pause on the Retry CmsgBox

                  try
                  {
                    // Skip Registration Dialog: Allow Cancel on Failure for WebCommandAuth
                    BBDialogResult eResult = DoWebAuthorization(pOwner, dataLicense, false);
                  }
                  finally
                  {
                    registrationMutex.AcquireMutex(3); // RESUME Post-Retry 
                  }

                  // If we were able to authorize, mark the call a success on exit
                  if (dataLicense.Authorized == STR_TRUE)
                  {
                    retVal = true;
                    break;
                  }
                }
                else
                {
                  dataLicense.CurrentScreen = DataLicenseScreens.AUTHORIZATION;

                  dataLicense.IsContinousModalWebAuthoriszationRecommented();

                  // Determine if the method should block on return
                  retVal = true;
                }

                // Check if the license is authorized
                if (dataLicense.Authorized == STR_TRUE)
                {
                  // Execute the web command to check license access
                  WebCommandPingNonInteractive(dataLicense);
                }
              }
            }
          }

          // Get the result of the process and cleanup
          DisposeForms();

          // Some relief for the caller.
          if (retVal == false)
          {
            // On failure the caller is held for 5 seconds, with the registration mutex still held.
            System.Threading.Thread.Sleep(5000);
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.RegisterSilent", null, exception);
          retVal = false;
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }

      return retVal;
    } //<eEnd> RegisterSilentCodes

    /// <summary>
    /// Forces the licenses for the specified product code into the
    /// expired state
    /// </summary>
    /// <param name="pProductCodes"></param>
    /// <returns></returns>
    public bool ExpireTrial(int[] pProductCodes)
    {
      bool retVal = false;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // Make sure the license model has been loaded
          if (LoadDataLicense(null, true, pProductCodes))
          {
            var dataLicenseList = new List<DataLicense>(m_Licenses);
            foreach (DataLicense dataLicense in dataLicenseList)
            {
              // Mark the license as expired
              dataLicense.MarkAsExpired(2, true); //new product version
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.ExpireTrial", null, exception);
          retVal = false;
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return retVal;
    }

    /// <summary>
    /// Turn on external logging for plugin registrations. PdfPluginStarter sets this to inherit
    /// the hosting application log file.
    /// </summary>
    /// <param name="pLog"></param>
    public void SetLog(object pLog)
    {
      try
      {
        // Clean the old logger; Null means any now and future operation should fail...
        if (m_bExternalLog && m_Log != null)
        {
          m_Log.Close();
        }
        m_bExternalLog = false;

        m_Log = (ILogger)pLog;
      }
      catch (Exception)
      {
        // Do nothing
      }
    }


    /// <summary>
    /// Find the best primary code based on trial remaining uses, registration and plugin bonus codes
    /// </summary>
    /// <param name="pPrimaryCode"></param>
    /// <param name="pProductCodeOrder"></param>
    /// <returns></returns>
    public int FindBestCode(int pPrimaryCode, int[] pProductCodeOrder)
    {
      EnumLicenseStatus status;
      return FindBestCode(pPrimaryCode, pProductCodeOrder, out status);
    }

    /// <summary>
    /// Find the best primary code based on trial remaining uses, registration and plugin bonus codes
    /// </summary>
    /// <param name="pPrimaryCode"></param>
    /// <param name="pProductCodeOrder"></param>
    /// <param name="pStatus"></param>
    /// <returns></returns>
    public int FindBestCode(int pPrimaryCode, int[] pProductCodeOrder, out EnumLicenseStatus pStatus)
    {
      // Default to not found
      pStatus = EnumLicenseStatus.ELS_NO_LICENSE;

      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          EnumLicenseStatus retStatus = EnumLicenseStatus.ELS_NO_LICENSE;
          var statusArray = new EnumLicenseStatus[pProductCodeOrder.Length];

          // Step 1 : Determine if the main product code is available
          if (pPrimaryCode != 0)
          {
            retStatus = LicenseExists(pPrimaryCode);
            if (retStatus == EnumLicenseStatus.ELS_LICENSE_REGISTERED)
            {
              pStatus = EnumLicenseStatus.ELS_LICENSE_REGISTERED;
              return pPrimaryCode; // User didn't allow any use of bonus codes
            }
          }

          // Step 2 : Look for any CODE_REGISTERED bonus or native code (not primary)
          // We'll re-walk later on any leftovers first
          for (int nLoopCount = 0; nLoopCount < pProductCodeOrder.Length; ++nLoopCount)
          {
            if (pProductCodeOrder[nLoopCount] != pPrimaryCode)
            {
              // Any registration for bonus code?
              statusArray[nLoopCount] = LicenseExists(pProductCodeOrder[nLoopCount]);
              if (statusArray[nLoopCount] == EnumLicenseStatus.ELS_LICENSE_REGISTERED)
              {
                pStatus = EnumLicenseStatus.ELS_LICENSE_REGISTERED;
                return pProductCodeOrder[nLoopCount];
              }
            }
            else
            {
              // Cache the bonus code sync
              statusArray[nLoopCount] = retStatus;
            }
          }

          // Step 3 : Primary is valid for use if OK!
          if (retStatus == EnumLicenseStatus.ELS_LICENSE_EXISTS)
          {
            pStatus = EnumLicenseStatus.ELS_LICENSE_EXISTS;
            return pPrimaryCode;
          }

          // Step 4:  Search for any VALID bonus code
          for (int nLoopCount = 0; nLoopCount < pProductCodeOrder.Length; ++nLoopCount)
          {
            if (statusArray[nLoopCount] == EnumLicenseStatus.ELS_LICENSE_EXISTS)
            {
              pStatus = EnumLicenseStatus.ELS_LICENSE_EXISTS;
              return pProductCodeOrder[nLoopCount];
            }
          }

          // Step 5: Primary is valid for use even if out of use
          return pPrimaryCode;
        }
        catch (Exception exception)
        {
          log.Err("InitRegStein", "", exception);
          return pPrimaryCode; // Return 1st as default
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return pPrimaryCode;
    }
    #endregion

    #region Internal methods

    public static BBDialogResult PerformUnregister(IWindow pOwner, IDataLicense pDataLicense, bool pStopUnregisterOnAbort, bool pVisible, bool pShowErrors)
    {
      // Do a web call and display a folding frame
      return WebCommandUpdateStatus(pDataLicense,
                                       Properties.Resources.MsgUnregister,
                                       pOwner,
                                       GetWebCommandUnregister(pStopUnregisterOnAbort),
                                       pVisible,
                                       pShowErrors);
    }


    /// <summary>
    /// Execute the webcommand, believe the result, and optionally display errors
    /// </summary>
    /// <param name="pDataLicense"></param>
    /// <param name="pProgressMessage"></param>
    /// <param name="pOwner"></param>
    /// <param name="pWebCommand"></param>
    /// <param name="pVisible"></param>
    /// <param name="pShowErrors"></param>
    /// <returns></returns>
    internal static BBDialogResult WebCommandUpdateStatus(
                                   IDataLicense pDataLicense,
                                   string pProgressMessage,
                                   IWindow pOwner,
                                   AWebCommand pWebCommand,
                                   bool pVisible,
                                   bool pShowErrors)
    {

      // enable/disable ui
      pWebCommand.ShowErrors = pShowErrors;

      try
      {
        // Display progress dialog and do the activation
        IUIProgressWindow dlg = (pVisible) ? GetRegistrationUIProvider().CreateProgressDialog(pProgressMessage, string.Empty) : null;
        // just have the http wait synchrnously for a reply
        var thr = pWebCommand.ExecASync((DataLicense)pDataLicense, dlg);
        if (thr != null)
        {
          if (dlg != null)
          {
            // This is a blocking call on the user thread
            dlg.ShowModal(pOwner);
          }
          else
          {
            // This sits on the current thread usually because it's a pop up web call
            // and dialog is not visible
            thr.Wait();
          }
          pWebCommand.PostProcessCommand(pDataLicense, dlg);
        }

        // Handle any error interactions
        if (pShowErrors && pWebCommand.IsInErrorState() && pOwner != null)
        {
          switch (pWebCommand.Status)
          {
            case AWebCommand.WebCommandStatus.ErrorMessage:
              MsgBox(pOwner, "WARN_CUSTOM_MSG", pWebCommand.Message);
              break;

            case AWebCommand.WebCommandStatus.InvalidResponse:
              MsgBox(pOwner, "ERR_INVALID_RESPONSE", "");
              break;

            case AWebCommand.WebCommandStatus.SocketError:
              MsgBox(pOwner, "ERR_SOCK_ERROR", "");
              break;

            case AWebCommand.WebCommandStatus.InvalidCompKey:
              MsgBox(pOwner, "ERR_INVALID_COMP_KEY_LENGTH", "");
              break;

            case AWebCommand.WebCommandStatus.WarnUnregisteredKey:
              MsgBox(pOwner, "WARN_UNREG_KEY", "");
              break;

            case AWebCommand.WebCommandStatus.ErrUserPrivileges:
              MsgBox(pOwner, "ERR_USER_PRIVILEGES", "");
              break;

            default:
              MsgBox(pOwner, "ERR_UNKNOWN_ERROR", "");
              break;
          }
        }

        return dlg != null ? (BBDialogResult)dlg.Result : BBDialogResult.OK;
      }
      catch (Exception exception)
      {
        log.Err(pWebCommand.ClassName + pWebCommand.CommandName, null, exception);
        return BBDialogResult.Abort;
      }

    } //<eEnd> WebCommandUpdateStatus

    /// <summary>
    /// Runs FLAcquireWithRetry while showing progress in a modal window
    /// </summary>
    /// <param name="pDataLicense"></param>
    /// <param name="pOwner"></param>
    /// <param name="pShowProgress"></param>
    /// <param name="pShowErrors"></param>
    /// <returns></returns>
    internal BBDialogResult FloatingAcquireWithRetry(IDataLicense pDataLicense, IWindow pOwner, bool pShowProgress, bool pShowErrors)
    {
      // Start from Retry so that the seat request runs at least once. Each Retry from the progress
      // window or the error box restarts the seat thread, and any other result ends the loop.
      BBDialogResult retVal = BBDialogResult.Retry;

      try
      {
        while (retVal == BBDialogResult.Retry)
        {
          ExecAcquireSeat(pDataLicense, m_szCurrentProcessName, m_AppProcess);
          retVal = FloatingAcquireWithProgress(pOwner, pShowProgress, pShowErrors);
        }
      }
      catch (Exception exception)
      {
        log.Err("RegistrationCoreVM::FloatingAcquireWithRetry", null, exception);
        // An exception is reported as Cancel, which callers treat as abandoning the floating seat.
        retVal = BBDialogResult.Cancel; // exit route
      }
      return retVal;
    }


    /// <summary>
    /// Runs FLAcquireSeat in a modal frame. Optionally show errors.  IUIMsgBox
    /// </summary>
    /// <param name="pOwner"></param>
    /// <param name="pShowProgress"></param>
    /// <param name="pShowErrors"></param>
    /// <returns></returns>
    internal BBDialogResult FloatingAcquireWithProgress(IWindow pOwner, bool pShowProgress, bool pShowErrors)
    {
      BBDialogResult retVal = BBDialogResult.OK;

      // Early success out
      if (m_oFloatLicense == null)
      {
        return retVal;
      }

      // An already verified or offline seat needs no progress window.
      if ((FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Verified) ||
          (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline))
      {
        return retVal;
      }


      bool bAcquiredSeatSuccesfully = false;
      try
      {
        Thread acquireThread;
        IUIProgressWindow wndProgress = (pShowProgress)
                                          ? GetRegistrationUIProvider()
                                            .CreateProgressDialog(Properties.Resources.MsgLicenseSeat, string.Empty)
                                          : null;
        acquireThread = new Thread(delegate ()
        {
            if (wndProgress != null)
              wndProgress.StartProgress();

            // The worker polls every 5 ms until the status leaves Registered or Connected. The
            // progress window closes only after that, when FinishProgress is called.
            while (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Registered ||
                   FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Connected)
            {
              Thread.Sleep(5);
            }
            bAcquiredSeatSuccesfully = (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Verified) ||
                                       (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline);

            if (wndProgress != null)
              wndProgress.FinishProgress(true); // LCD: this hide the just shown wndProgress

        });

        if (acquireThread != null)
        {
          acquireThread.Start();
          if (wndProgress != null)
          {
            wndProgress.ShowModal(pOwner);
            // this ShowModal will block until acquireThread calls FinishProgress or errors
          }
          else
          {
            acquireThread.Join();
          }
        }

        retVal = (BBDialogResult)wndProgress.Result;

        if (pShowErrors && ((BBDialogResult)wndProgress.Result != BBDialogResult.Cancel) &&
          !bAcquiredSeatSuccesfully)
        {
          SetStayOnTop(pOwner);

          if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline)
          {
            // The offline message carries the elapsed time since the last network contact,
            // formatted by GetFormatedTimeSpan.
            retVal = MsgBox(pOwner, "ErrServerErrorOffline", GetFormatedTimeSpan(), false);
          }
          else if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Revoke)
          {
            // A revoked seat offers only OK. Other failures offer Retry, which loops in
            // FloatingAcquireWithRetry.
            retVal = MsgBox(pOwner, "ErrLicenseNotAvailableOk",
                                                 FloatLicense.LastStatusErrorMsg,
                                                 false);
          }
          else
          {
            retVal = MsgBox(pOwner, "ErrLicenseNotAvailableRetry",
                                                 FloatLicense.LastStatusErrorMsg,
                                                 false);
          }
        }

        // A user cancel gives the seat back and resets the status to NotVerified, so a later check
        // does not see a stale Connected state.
        if ((BBDialogResult)wndProgress.Result == BBDialogResult.Cancel)
        {
          FloatingLicenseRelease();
          FloatLicense.FloatingLicenseStatus = EnumFloatLicenseStatus.NotVerified; // Just To Reset
        }
      }
      catch (Exception exception)
      {
        log.Err("RegistrationCoreVM::FloatingAcquireWithProgress", null, exception);
        retVal = BBDialogResult.Cancel;
      }

      return retVal;
    }

    /// <summary>
    /// Loads the product name corresponding to the unique product code
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public string GetProductName(int pProductCode)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          if (LoadDataLicense(pProductCode))
          {
            return m_Licenses[0].ProductName;
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.GetProductName", null, exception);
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }

      return @"Mirilix Software, Inc.";
    } // <sEnd> GetProductName


    /// <summary>
    /// Loads the product name corresponding to the unique product code
    /// </summary>
    /// <param name="pProductCode"></param>
    /// <param name="pProductName"></param>
    /// <param name="pVersionNumber"></param>
    /// <param name="pSerialNumber"></param>
    public void GetInfo(int pProductCode,
                        out string pProductName,
                        out string pVersionNumber,
                        out string pSerialNumber)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          if (LoadDataLicense(pProductCode))
          {
            pProductName = m_Licenses[0].ProductName;
            pVersionNumber = m_Licenses[0].VersionNumberString;
            pSerialNumber = m_Licenses[0].SerialNumber;
            return;
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.GetInfo", null, exception);
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }

      pProductName = @"Mirilix Software, Inc.";
      pVersionNumber = @"Error";
      pSerialNumber = "";
    } // <sEnd> GetInfo

    /// <summary>
    /// Get the product code for the passed version and serial number
    /// </summary>
    /// <param name="pVersion"></param>
    /// <param name="pSerialNumber"></param>
    /// <param name="pProductCode"></param>
    /// <returns></returns>
    public int GetProductCode(int pVersion, string pSerialNumber, string pProductCode)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      try
      {
        // The half-second pause comes before the mutex is taken.
        Thread.Sleep(500);

        if (!registrationMutex.AcquireMutex(3))
        {
          return -1;
        }

        var productKey = new ProductKey();
        productKey.Set(pProductCode);
        return productKey.GetCode(pVersion, pSerialNumber);

      }
      catch (Exception exception)
      {
        log.Err("Core.Registration.RegistrationCoreVM.GetProductCode", null, exception);
      }
      finally
      {
        // Release the mutex
        registrationMutex.ReleaseMutex();
      }
      return -1;
    } // <sEnd> GetProductCode


    /// <summary>
    /// pull the edition from the bonus edition hkcu key or special bonus codes for pattern Reader
    /// </summary>
    /// <param name="pBestCode"></param>
    /// <param name="pStatus"></param>
    /// <returns></returns>
    public EditionEnum FindEdition(ProductCodeEnum pBestCode, EnumLicenseStatus pStatus)
    {
      // A registered code maps straight to its edition, and ServerNode is covered only on this
      // path. Otherwise the stored edition decides, and Unknown is returned when it is absent or
      // not recognized.
      if (pStatus == EnumLicenseStatus.ELS_LICENSE_REGISTERED)
      {
        // All plugins are optimized for using prefered codes
        switch (pBestCode)
        {
          case ProductCodeEnum.Standard:
            return EditionEnum.Standard;
          case ProductCodeEnum.Pro:
            return EditionEnum.CAD;
          case ProductCodeEnum.Extreme:
            return EditionEnum.Extreme;
          case ProductCodeEnum.Server:
          case ProductCodeEnum.ServerNode:
            return EditionEnum.Q;
          case ProductCodeEnum.Reader:
            return EditionEnum.Vu;
          default:
            return EditionEnum.Unknown;
        }
      }

      EditionEnum returnEdition = EditionEnum.Unknown;
      int edition;

      try
      {
        if (Dependencies.Factory.Worker.GetEdition(out edition))
        {
          switch (edition)
          {
            case (int)ProductCodeEnum.Standard:
              returnEdition = EditionEnum.Standard;
              break;
            case (int)ProductCodeEnum.Pro:
              returnEdition = EditionEnum.CAD;
              break;
            case (int)ProductCodeEnum.Extreme:
              returnEdition = EditionEnum.Extreme;
              break;
            case (int)ProductCodeEnum.Reader:
              returnEdition = EditionEnum.Vu;
              break;
            case (int)ProductCodeEnum.Server:
              returnEdition = EditionEnum.Q;
              break;
            default:
              break;
          }
        }
      }
      catch { } // Some versions of PdfPlugin wont load

      return returnEdition;
    }

    /// <summary>
    /// Checks that the license/seat/whatever is valid.
    ///
    /// Returns false if the user is fired (doesn't have a valid license,
    /// is not registered), or the license has expired. True otherwise.
    /// </summary>
    /// <param name="pProductCodes"></param>
    /// <returns></returns>
    public bool Ping(int[] pProductCodes)
    {
      // Create the mutex
      RegistrationMutex registrationMutex = new RegistrationMutex(RegistrationMutex.RegistrationCoreMutexKey);

      // Acquire mutex
      if (registrationMutex.AcquireMutex(3))
      {
        try
        {
          // Process each product code
          foreach (int productCode in pProductCodes)
          {
            // Load license
            if (LoadDataLicense(productCode))
            {
              // Lazy load
              m_Licenses[0].SetExecWebCmdIfMonthlyPinged(m_boolIsPlugin == false);

              // Check if the license is authorized
              if (m_Licenses[0].Authorized == STR_TRUE)
              {
                // Execute the web command to check license access
                WebCommandPing(m_Licenses[0]);
                return true;
              }
            }
          }
        }
        catch (Exception exception)
        {
          log.Err("Core.Registration.RegistrationCoreVM.ProcessIsRegistered", null, exception);
        }
        finally
        {
          // Release the mutex
          registrationMutex.ReleaseMutex();
        }
      }
      return false;
    }

    private void WebCommandPing(DataLicense data)
    {
      WebCommandPing pingWC = GetWebCommandPing(this, false);
      pingWC.ExecASync(data, null);
    }

    private void WebCommandPingNonInteractive(DataLicense data)
    {
      WebCommandPing pingWC = GetWebCommandPing(this, true);
      pingWC.ExecASync(data, null);
    }



    internal static void RaiseLicenseNotFound()
    {
      if (m_OnMarkedExpired != null)
      {
        m_OnMarkedExpired();
      }

    }

    /// <summary>
    /// Handles the initialization and closing of Floating License
    /// </summary>
    /// <param name="pDataLicense"></param>
    /// <param name="eLicenseStatus"></param>
    /// <param name="szMessage"></param>
    private void HandleFloatingLicenseEvents(IDataLicense pDataLicense, EnumFloatLicenseStatus eLicenseStatus, string szMessage, object userData)
    {
      // The log entry is written first, so events are recorded even when the context is unknown
      // and nothing else is done.
      log.Debug("Core.Registration.RegistrationCoreVM.HandleFloatingLicenseEvents", GetFloatingLicenseStatusDescription(eLicenseStatus));
      // Don't initialize for an unknown application context
      if (m_AppProcess == ApplicationContextType.eAppUnknown)
      {
        return;
      }

      EnumFloatingLicenseStatus eFloatingLicenseStatus = EnumFloatingLicenseStatus.Unknown;

      // Registered starts a seat request, and Unregistered releases it. A seat is never requested
      // or released for eAppOther. Verified and Offline are only reported outward. NotVerified
      // releases the seat only once the app is at runtime. Revoke clears the keys at runtime and
      // always releases.
      switch (eLicenseStatus)
      {
        case EnumFloatLicenseStatus.Registered:
          FloatLicense.FloatingLicenseContext = EnumFloatingLicenseContext.eRegistration;
          if (m_AppProcess != ApplicationContextType.eAppOther)
          {
            ExecAcquireSeat(pDataLicense, m_szCurrentProcessName, m_AppProcess);
          }
          break;

        case EnumFloatLicenseStatus.Unregistered:
          if (m_AppProcess != ApplicationContextType.eAppOther)
          {
            FloatingLicenseRelease();
          }
          FloatLicense.FloatingLicenseContext = EnumFloatingLicenseContext.eRuntime;
          break;

        case EnumFloatLicenseStatus.Verified:
          FloatLicense.FloatingLicenseContext = EnumFloatingLicenseContext.eRuntime;
          eFloatingLicenseStatus = EnumFloatingLicenseStatus.Verified;
          break;

        case EnumFloatLicenseStatus.NotVerified:
          if (FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eRuntime)
          {
            FloatingLicenseRelease();
          }
          eFloatingLicenseStatus = EnumFloatingLicenseStatus.NotVerified;
          break;

        case EnumFloatLicenseStatus.Offline:
          eFloatingLicenseStatus = EnumFloatingLicenseStatus.Offline;
          // Dropping the seat object has two effects. FloatingAcquireWithProgress then returns Ok
          // at once, and FloatingLicenseRelease takes its no-seat branch and only records the
          // offline exit.
          m_oFloatLicense = null;
          break;

        case EnumFloatLicenseStatus.Revoke:
          if (pDataLicense != null)
          {
            if (FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eRuntime)
            {
              RevokeLicense(this, pDataLicense);
            }
            FloatingLicenseRelease();
          }
          break;
      }

      // Any status the switch does not map, such as Registered, Unregistered, Revoke or Connected,
      // is published as Unknown.
      FloatingLicenseStatus = eFloatingLicenseStatus;

      // Listeners hear about status changes only in the runtime context. Changes during startup
      // and registration are handled here without raising the event.
      if (FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eRuntime)
      {
        DispatchStatusEvents(pDataLicense, eFloatingLicenseStatus, szMessage);
      }
    }


    /// <summary>
    /// We have to marchal this to the app apartment thread
    /// </summary>
    /// <param name="pDataLicense"></param>
    /// <param name="eLicenseStatus"></param>
    /// <param name="szMessage"></param>
    public static void DispatchStatusEvents(IDataLicense pDataLicense, EnumFloatingLicenseStatus eLicenseStatus, string szMessage)
    {
      // invoke the event
      ThreadStart starter = null;
      try
      {
        if (onLicenseEventHandler != null)
        {
          if (starter == null)
          {
            // Each event runs the handlers on its own new thread. The status producer is never
            // blocked by a handler, and handlers must not assume they run on the UI thread.
            starter = delegate ()
            {
              onLicenseEventHandler(pDataLicense, eLicenseStatus, szMessage);
            };
          }
          new Thread(starter).Start();
        }
      }
      catch (Exception exception)
      {
        log.Err("Core.Registration.RegistrationCoreVM.HandleFloatingLicenseEvents", null, exception);
      }
    }
    /// <summary>
    /// Called from Unregister call, modal form, and event listener
    /// </summary>
    /// <param name="oObjectForLock"></param>
    /// <param name="pDataLicense"></param>
    public static void RevokeLicense(object oObjectForLock, IDataLicense pDataLicense)
    {
      string szSerialNumber;
      string szProductKey;
      string szComputerID;
      // The lock is taken on the object the caller passes in. Callers that revoke concurrently are
      // serialized only if they pass the same object.
      lock (oObjectForLock)
      {
        // Capture the license values first. UnRegisterKeys and ResetSerialNumber change them,
        // while both notifications and the floating check below need the values from before the
        // revoke.
        szSerialNumber = pDataLicense.SerialNumber;
        szProductKey = pDataLicense.ProductKeyFormatted;
        szComputerID = pDataLicense.ComputerID;

        // Clear FL Serial Number , before Unregister
        FloatLicense.NotifyRevoking(Model.LicensingProvider, pDataLicense, szSerialNumber, szProductKey, szComputerID, Environment.UserName);

        //Unregeister the license
        pDataLicense.UnRegisterKeys();

        // Reset serial number
        pDataLicense.ResetSerialNumber();

        // Notify that the license was revoked
        FloatLicense.NotifyRevoked(Model.LicensingProvider, pDataLicense, szSerialNumber, szProductKey, szComputerID, Environment.UserName);

        // Cleanup FL data
        if (FloatLicense.isSerialNumFloating(szSerialNumber))
        {
          FloatLicense.Instance.CleanupFLData();
        }
      }
    }
    public void CheckAndDoRevoke(int pProductCode)
    {
      if (IsRegistered(pProductCode))
      {
        RevokeLicense(this, m_Licenses[0]);
      }
    }

    private static TimeSpan GetElapsedTimeSpanSinceNetworkCommActivity()
    {
      // Without an offline record the elapsed time is zero.
      var returnElapsedTimeSpan = new TimeSpan(0);
      var offlineData = Dependencies.Factory.Worker.FLOfflineData;
      if (offlineData == null)
      {
        return returnElapsedTimeSpan;
      }

      var object1 = new OfflineTimeoutData(offlineData, log);
      returnElapsedTimeSpan = object1.ElapsedPeriod();

      return returnElapsedTimeSpan;

    }

    private static bool HasElapsedOfflineGracePeriod()
    {
      var offlineData = Dependencies.Factory.Worker.FLOfflineData;
      if (offlineData == null)
      {
        // Having no offline record counts as timed out, so a first-time floating license cannot
        // run offline.
        return true; // First Time License - return timed out.
      }

      var object1 = new OfflineTimeoutData(offlineData, log);

      return object1.IsOfflineExpired;
    }

    public static string GetFormatedTimeSpan()
    {
      var Message = "";
      var ElapsedTimeSpan = GetElapsedTimeSpanSinceNetworkCommActivity();
      // Under one hour, the minutes are bumped by one so that a partial minute is not shown as
      // less. For example, 12 min 30 s shows as 13, while 59 is left as is. From one hour up, an
      // hour is added when under 3 days, so 1 day 4 h shows as 1 day 5 h.
      if ((ElapsedTimeSpan.Days <= 0) && (ElapsedTimeSpan.Hours <= 0))
      {
        if (ElapsedTimeSpan.Minutes < 59)
        {
          ElapsedTimeSpan += new TimeSpan(0, 1, 0);
        }
        Message = String.Format(Properties.Resources.MsgTimeoutMsgParam, ElapsedTimeSpan.Minutes);
      }
      else
      {
        if (ElapsedTimeSpan.Days < 3)
        {
          ElapsedTimeSpan += new TimeSpan(1, 0, 0);
        }
        Message = String.Format(Properties.Resources.MsgTimeout2MsgParam, ElapsedTimeSpan.Days, ElapsedTimeSpan.Hours);
      }
      return Message;
    }

    public static bool HasLicenseOfflineTimedout()
    {
      var mBoolOfflineTimedout = HasElapsedOfflineGracePeriod();
      if (mBoolOfflineTimedout)
      {
        // Log had timed out
        log.Debug("Core.Registration.RegistrationCoreVM.HasLicenseOfflineTimedout", Properties.Resources.MsgLicStatusOfflineTimedout);
      }


      return mBoolOfflineTimedout;
    }

    public void FloatingLicenseCheck(IWindow pOwner, int nProductCode)
    {
      try
      {
        // Load license
        if (LoadDataLicense(nProductCode))
        {
          var dataLicense = m_Licenses[0];
          if (dataLicense.Authorized != STR_TRUE)
          {
            return;
          }
          // Handle unverified state and acquire a new product seat dialog
          if (FloatLicense.isSerialNumFloating(m_Licenses[0].SerialNumber) &&
              m_AppProcess != ApplicationContextType.eAppOther)
          {
            bool showErrors = (FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eRuntime) ||
                              (FloatLicense.FloatingLicenseContext == EnumFloatingLicenseContext.eRegistration);
            FloatingAcquireWithRetry(dataLicense, pOwner, true,
                                     // show progress
                                     showErrors // show errors
                                     );

            FloatLicense.Instance.SendStatusChangeEvents(dataLicense);
          }
        }
      }
      catch (Exception exception)
      {
        log.Err("Core.Registration.RegistrationCoreVM.FloatingLicenseCheck", null, exception);
      }
    }


    #region Floating License Methods
    /// <summary>
    ///  Start the seat requesting thread
    /// </summary>
    /// <param name="pDataLicense"></param>
    /// <param name="szAppName"></param>
    /// <param name="AppProcess"></param>
    private void ExecAcquireSeat(object pDataLicense, string szAppName, ApplicationContextType AppProcess)
    {
      // Locking on this serializes seat start with FloatingLicenseRelease. The class is marked
      // floating before the shared instance is reset and started.
      lock (this)
      {
        FloatLicense.isLicenseClassFloating = true; // per app type
        m_oFloatLicense = FloatLicense.Instance;
        // reset the last status
        m_oFloatLicense.SignalReset();
        m_oFloatLicense.ThreadStart(pDataLicense, szAppName, AppProcess, null);
      }
    }

    /// <summary>
    /// Stop the seat requesting thread
    /// </summary>
    private void FloatingLicenseThreadStop()
    {
      if (m_oFloatLicense != null)
      {
        m_oFloatLicense.SignalLicenseStop();
        m_oFloatLicense.ThreadStop();
      }
    }

    /// <summary>
    /// Stops the seat requesting thread and releases the floating license seat
    /// </summary>
    public void FloatingLicenseRelease()
    {
      // Early release if you are not floating
      if (FloatLicense.isLicenseClassFloating == false)
      {
        return;
      }

      int retries;
      lock (this)
      {
        if (m_oFloatLicense != null)
        {
          m_oFloatLicense.SignalLicenseStop();

          // Wait for the pending status change
          for (retries = 0; (((FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Connected) ||
               (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Unknown)) && (retries < 300)); ++retries)
          {
            Thread.Sleep(100);
          }

          FloatingLicenseThreadStop();

          // Only a Verified or Unregistered seat is handed back to the server. An Offline seat is
          // recorded locally instead, so the offline grace period carries over to the next start.
          if ((FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Verified) ||
              (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Unregistered))
          {
            m_oFloatLicense.ReleaseSeat();
          }

          if (FloatLicense.FloatingLicenseStatus == EnumFloatLicenseStatus.Offline)
          {
            FloatLicense.Instance.RecordAppOfflineAtExit();
          }

          // Return the context to startup so the next acquire starts from the beginning.
          FloatLicense.FloatingLicenseContext = EnumFloatingLicenseContext.eStartup;

          m_oFloatLicense = null;
        }
        else // IMPORTANT: This is to cover the case in which the app is shut down via taskkill, the dataModel and logic needs to end.
        {
          // There is no seat object here, for example after the Offline event cleared it, or when
          // the process is being torn down. The offline-at-exit record is still written so the
          // stored offline state stays current.
          FloatLicense.Instance.RecordAppOfflineAtExit();
        }
      }
    }

    /// <summary>
    /// Starts acquiring a floating license seat if the registered license is floating
    /// </summary>
    /// <param name="nProductCode"></param>
    /// <param name="szApplicationName"></param>
    /// <param name="AppType"></param>
    /// <returns></returns>
    public bool CheckAndAcquireFloatingLicenses(int nProductCode, string szApplicationName, ApplicationContextType AppType)
    {
      bool retVal = false;

      // Load license
      if (!IsRegistered(nProductCode))
      {
        return false;
      }

      // Load license
      if (LoadDataLicense(nProductCode))
      {
        DataLicense dataLicense = m_Licenses[0];
        string serialNumber = dataLicense.SerialNumber;
        // Handle unverified state and start a new thread for seat acquire
        if (!string.IsNullOrEmpty(serialNumber) && FloatLicense.isSerialNumFloating(serialNumber))
        {
          retVal = true;
          m_szCurrentProcessName = szApplicationName;
          m_AppProcess = AppType;
          ExecAcquireSeat(dataLicense, m_szCurrentProcessName, m_AppProcess);
        }
      }
      return retVal;
    }

    public static string GetFloatingLicenseStatusDescription(EnumFloatLicenseStatus LicenseStatus)
    {
      switch (LicenseStatus)
      {
        case EnumFloatLicenseStatus.Unknown:
          return Properties.Resources.MsgLicStatusUnknown;
        case EnumFloatLicenseStatus.Registered:
          return Properties.Resources.MsgLicStatusRegistered;
        case EnumFloatLicenseStatus.Unregistered:
          return Properties.Resources.MsgLicStatusUnregistered;
        case EnumFloatLicenseStatus.Connected:
          return Properties.Resources.MsgLicStatusConnected;
        case EnumFloatLicenseStatus.Verified:
          return Properties.Resources.MsgLicStatusVerified;
        case EnumFloatLicenseStatus.NotVerified:
          return Properties.Resources.MsgLicStatusNotVerified;
        case EnumFloatLicenseStatus.Offline:
          return Properties.Resources.MsgLicStatusOffline;
        case EnumFloatLicenseStatus.Revoke:
          return Properties.Resources.MsgLicStatusRevoked;
      }
      return Properties.Resources.MsgLicStatusUnknown;
    }

    /// <summary>
    /// Returns false for NotVerified, or for offline past the grace period. Every other status
    /// passes.
    /// </summary>
    public bool CheckFLStatAndDisplayMessages(bool bDisplayMessages = true, bool bSuppressPassiveMessages = false)
    {
      var bRetVal = true;
      switch (FloatLicense.FloatingLicenseStatus)
      {
        case EnumFloatLicenseStatus.NotVerified:
          {
            bRetVal = false;
            break;
          }
        case EnumFloatLicenseStatus.Offline:
          {
            var mBoolOfflineTimedout = false;
            mBoolOfflineTimedout = RegistrationCoreVM.HasLicenseOfflineTimedout();
            if (mBoolOfflineTimedout)
            {
              if (bDisplayMessages)
              {
                if (FloatLicense.m_OfflineData4Release.m_InetConnectRequired)
                {
                  RegistrationCoreVM.MsgBox(null, "ErrServerErrorOfflineReconnect", "", false);
                }
                else
                {
                  RegistrationCoreVM.MsgBox(null, "ErrServerErrorOfflineTimedout", "", false);
                }
              }
              bRetVal = false;
            }
            else
            {
              if (bDisplayMessages && !bSuppressPassiveMessages)
              {
                RegistrationCoreVM.MsgBox(null, "ErrServerErrorOffline", RegistrationCoreVM.GetFormatedTimeSpan(), false);
              }
              // An offline seat still within grace is treated as running, and the context moves to
              // runtime.
              FloatLicense.FloatingLicenseContext = EnumFloatingLicenseContext.eRuntime;
            }

            break;
          }
      }

      return bRetVal;
    }


    public static void TurnOnRegMutexes()
    {
      // Mutexes are not used but kept in place in case of 3rd party holding onto
      // RegistrationCore.dll version 2 and earlier.
      // Flag is not inverted (negative)
      RegistrationMutex.TurnOnMutexes();
    }
    #endregion


    /// <summary>
    /// Converts a license to its interface
    /// </summary>
    /// <param name="dataLicense"></param>
    /// <returns></returns>
    private static IDataLicense ConvertToIDataLicense(DataLicense dataLicense)
    {
      // An identity conversion, so Select can produce the interface list the dialog expects.
      return dataLicense;
    }
    #endregion
  }
}
