using System;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Core.Registration;
using System.IO;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.User;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Features;
using System.Collections.Generic;
using Mirilix.Framework.JavaScript;
using DradeZa.Dependencies;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.AutoComplete;
using Mirilix.Framework.Support.Security;
using Mirilix.Core.NORTEVEX;
using Mirilix.Framework.Support.PageMan;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Framework.Dock;
using System.Threading;
using Mirilix.Utilities.GUI.Support;
using System.Drawing;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Core.Utilities.MediaFoundation;
using Mirilix.Utilities.Admin;
using Mirilix.Framework.DMS;
using Mirilix.Utilities.Brand;
using Mirilix.Framework.Dialogs;
using HighResResourceManager = Mirilix.Core.Utilities.HighResResourceManager;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;

namespace Mirilix.Framework
{
    /// <summary>
    /// Represents a completed, usable application.
    /// </summary>
    /// <remarks>We use this to provide a common ground for all apps, to inform features and tools
    /// what their capabilities are. </remarks>
    public partial class Redline
    {
        public event HandlerDocument OnPDFARefresh;

        /// <summary>
        /// Static reference to the application. Singleton to enforce only one instance. 
        /// </summary>
        public static Redline Core {
            get {
                return _core;
            }
        } private static Redline _core;

        /// <summary>
        /// Setting that determines whether we use the resolution setting from preferences or use the system default.
        /// </summary>
        /// <remarks><para>Setting it to False will force the system default UNLESS: 1) The preference resolution setting has been changed, 
        /// flipping this back to true, or 2) The application has just loaded, making the default preference setting of Base Resolution valid.</para>
        /// <para>When set to True, BaseScale will be preference-driven.</para>
        /// <para>When set to False, BaseScale will be system-resolution-driven. </para></remarks>
        private static bool _bIsPreferenceBasedBaseResolution = false;

        /// <summary>
        /// The scale to apply to various objects in the application.
        /// </summary>
        /// <remarks>When primitive objects interact with this scale, they MUST update their own values based on it.</remarks>
        public static float BaseScaleX = 1;

        /// <summary>
        /// The scale to apply to various objects in the application.
        /// </summary>
        /// <remarks>When primitive objects interact with this scale, they MUST update their own values based on it.</remarks>
        public static float BaseScaleY = 1;

        public static float SystemBaseScaleX = 1;

        public static float SystemBaseScaleY = 1;

        public static bool IS_CES_BUILD = false;

        /// <summary>
        /// Setting that represents whether Redline should be in full screen mode or not.
        /// </summary>
        public static bool FullScreen = false;

        /// <summary>
        /// Number that determines how often the office apps should delay responding
        /// to office messages.
        /// </summary>
        public static int MessageResponseDelay = 3;

        /// <summary>
        /// Reference encapsulating the shared reg stuff between C# and ZP.
        /// </summary>
        readonly static RegistrationCoreVM Reg = new RegistrationCoreVM(false, false, ApplicationContextType.eAppOther);

        /// <summary>
        /// Flag to prevent us from loading reg data more than once
        /// </summary>
        private static bool _bRegLoaded = false;

        private static string _sCoreSerialNumber;

        private static string _sVersionNumberRedline;

        private static string _sVersionNumberRedlineInternal;

        private static int _nBestCode;

        private IRedlineContainer _container;

        private DradeZa.Documents _documents;

        private SaveFileDialog _dlgSave;

        private OpenFileDialog _dlgOpen;

        private bool _bClosing;

        private bool _bLoading;

        private int _nSingleClickLock;

        private System.Windows.Forms.Timer m_timerCommandsLock;

        private bool m_bCommandsLocked;

        private bool? m_oIsRegistered;

        /// <summary>
        /// Gets the cloud address given by the host of the signed-in user; null while no user is
        /// signed in.
        /// </summary>
        public string MirilixCloudUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the serial number of the application.
        /// </summary>
        /// <returns>The string form of the application's serial number.</returns>
        public string GetSerialNumber()
        {
            EnumLicenseStatus enuLicStatus;
            int nRedlineCode;
            int[] anProductCodes;
            string sSerialNumber;

            lock (Reg)
            {
                anProductCodes = this._container.ProductCodes;
                // The first product code is the preferred candidate. The container must supply at
                // least one code, or the indexer throws.
                nRedlineCode = Reg.FindBestCode(anProductCodes[0], anProductCodes, out enuLicStatus);
                // A serial number is returned only when the license status is good and the code is
                // registered. Otherwise the result is null.
                if (enuLicStatus == EnumLicenseStatus.ELS_LICENSE_REGISTERED && Reg.IsRegistered(nRedlineCode))
                {
                    sSerialNumber = Reg.GetSerialNumber(nRedlineCode);
                }
                else
                {
                    sSerialNumber = null;
                }
            }

            return sSerialNumber;
        }

        /// <summary>
        /// Event that gets raised when we leave our floating license server project.
        /// </summary>
        /// <remarks>This is used by the spawned process to know that our setting has changed,
        /// so that the floating license will not be released (we are no longer in a project).</remarks>
        public event EventHandler<EventArgs> OnLeftProject;

        public event HandlerCSIDfloat OnAnnotation3DUpdateCrossSectionValues;

        /// <summary>
        /// Event that gets raised when we change something that requires us to reset the Pen plugins
        /// This is raised when we toggle our setting to enable the scripting feature
        /// This is raised when the user changes their preference and an update is seen
        /// </summary>
        public event Handler OnResetPenPlugins;

        public void RaiseOnLeftProject()
        {
            // Checked for null because raising an event with no subscribers would throw.
            if (OnLeftProject != null)
            {
                OnLeftProject(this, EventArgs.Empty);
            }
        }

        public void RaiseResetPenPlugins()
        {
            // Same null check; with no plugin listeners, nothing happens.
            if (OnResetPenPlugins != null)
            {
                OnResetPenPlugins();
            }
        }

        /// <summary>
        /// Stores the Edition for the app
        /// </summary>
        public static EditionEnum Edition {
            get { return _enuEdition; }
        }

        private static EditionEnum _enuEdition = EditionEnum.Extreme;

        /// <summary> 
        /// This method creates our one and only redline reference, and decorates it with all
        /// misc. needed pieces OUTSIDE of the redline object.
        /// </summary>
        static public void Initialize(IRedlineContainer pContainer)
        {
            // Singleton rule: a second call throws rather than replacing Core, which other code
            // reaches through the static property.
            if (_core != null) {
                throw new Exception("Initialize may only be called once");
            }

            // The constructor runs before LoadRegistrationData below. Unless registration data was
            // loaded earlier, the version and serial passed to the log are still null, and the
            // edition used for the open filter is still the default Extreme.
            _core = new Redline(pContainer);

            // Registration must be loaded before CreateManagers, because managers and container
            // features may depend on the edition and best code.
            LoadRegistrationData(pContainer.ProductCodes);

            _core.CreateManagers();
        }

        static Redline()
        {
            FeatureSafe = FeatureSafe.Open("FEATURE_SAFE_KEY_PLACEHOLDER");
            Logging.OnDoMessageDebug += DoMessageDebug;
        }

        public static void LoadRegistrationData(int[] pProductCodes)
        {
            // Loads only once per process. Later calls with different product codes are ignored.
            if (_bRegLoaded)
            {
                return;
            }
            _sCoreSerialNumber = Reg.GetSerialNumber(pProductCodes);
            EnumLicenseStatus enuLicStatus;
            // The first product code is the preferred candidate. An empty array throws
            // IndexOutOfRangeException.
            _nBestCode = Reg.FindBestCode(pProductCodes[0], pProductCodes, out enuLicStatus);
            _sVersionNumberRedline = Reg.GetVersionNumber(_nBestCode);
            _sVersionNumberRedlineInternal = Reg.GetVersionNumberInternal(_nBestCode);
            // The best code is narrowed to 16 bits before the cast to the product enum, so any
            // high bits are dropped.
            _enuEdition = Reg.FindEdition((ProductCodeEnum)(ushort)_nBestCode, enuLicStatus);

            _bRegLoaded = true;
        }

        /// <summary>
        /// Creates the one and only redline for a derived class that is its own container. The
        /// derived class then runs OnInitialize and OnInitialize_part2.
        /// </summary>
        protected Redline() : this(null)
        {
            LoadRegistrationData(_container.ProductCodes);
        }

        /// <remarks>This is private, so we do not accidentally expose the reference to the
        /// container, which is a winform.</remarks>
        private Redline(IRedlineContainer pContainer) {
            if (pContainer == null) {
                _core = this;
                pContainer = (IRedlineContainer)this;
            }
            //doing this early so we can use resources in constructors for Resources names

            this.InitializeFactory(pContainer);

            // Resources must be registered before any manager or dialog reads a resource string.
            HighResResourceManager.Initialize(typeof(Mirilix.Properties.Resources), "Mirilix.Properties.Resources");

            this._container = pContainer;

            //////////////////////////////////////////////////////////////////
            // Create our managers
            //////////////////////////////////////////////////////////////////

            mMessageDelayItems = new List<MessageDelayItem>();

            // Try to start the log, so that when we create the other managers, they can
            // send log messages without throwing a null pointer exception. 
            PDFUtil.Report.StartLog(_container.LogFileName, _container.Title + " " + _sVersionNumberRedline, true);

            // Static event, so one subscription per process; Initialize guarantees only one
            // instance subscribes.
            RegistrationCoreVM.OnLicenseStatusChange += OnLicenseStatusChanged;

            MFCamera.LogMessage += MFCamera_LogMessage;

            //we move this here so that we have access to the registration or Resources, which are expensive to init
            _documents = new DradeZa.Documents();
            Mirilix.Core.Application.Rendering.BB3D.GlobalSceneContextFactory.Documents = _documents;
            _documents.OnShowRegistration += new HandlerRetBool(ShowRegistration);
            _documents.OnPromptPassword += new HandlerDocumentPassword(this.DocumentsOnPromptPassword);
            // wire up our helpers to the document
            _documents.OnDestination += redlineCore_OnExecuteDestinationEvent;
            _documents.OnAction += redlineCore_OnExecuteActionEvent;
            _documents.OnAnnotationDeactivate += redlineCore_OnAnnotRemoved;

            //////////////////////////////////////////////////////////////////
            // Set up fields for saving/loading documents.
            //////////////////////////////////////////////////////////////////
            _dlgSave = new SaveFileDialog();
            _dlgSave.Title = Mirilix.Properties.Resources.StrSaveAs;
            _dlgSave.DefaultExt = "pdf";
            _dlgSave.Filter = Mirilix.Properties.Resources.StrFilterPDFAllFiles;//format for Save As command
            _dlgOpen = new OpenFileDialog();
            // Each edition gets its own open filter; editions not listed use the full filter.
            switch (_enuEdition) {
                case EditionEnum.Reader:
                    _dlgOpen.Filter = Mirilix.Properties.Resources.StrFilterOpenFilesReader;
                    break;
                case EditionEnum.Editor:
                case EditionEnum.CapForm:
                case EditionEnum.ProForm:
                    _dlgOpen.Filter = Mirilix.Properties.Resources.StrFilterOpenFilesCAD;
                    break;
                default:
                    _dlgOpen.Filter = Mirilix.Properties.Resources.StrFilterOpenFiles;
                    break;
            }

            _dlgOpen.Multiselect = true;

            //////////////////////////////////////////////////////////////////
            // Setup timer fields.
            //////////////////////////////////////////////////////////////////
            _bClosing = false;
            _bLoading = false;
            _nSingleClickLock = 0;
            m_timerCommandsLock = new System.Windows.Forms.Timer();
            //not enabled until we need it
            m_timerCommandsLock.Enabled = false;
            // Commands stay locked for 250 ms after the timer is restarted.
            m_timerCommandsLock.Interval = 250;
            m_timerCommandsLock.Tick += OnCommandsLockTimerTick;
            m_bCommandsLocked = false;
            // The draw-idle timer: one tick 250 ms after it is started raises OnDrawIdleStart.
            mTimer = new System.Windows.Forms.Timer();
            mTimer.Enabled = false;
            mTimer.Interval = 250;
            mTimer.Tick += RefreshTimer_Tick;
            _dms = DMSManager.Get();
            APreferences.Keg.OnPreferencesUpdated += HandlePreferencesUpdated;
        }

        /// <summary>
        /// This is the first step in initializing the app. Prior to this, the app basically has
        /// nothing available in terms of managers, variables, etc.
        /// </summary>
        private void InitializeFactory(IRedlineContainer pContainer)
        {
            // Set up our dependency loader.
            if (Factory.Worker == null) {
                // The factory is created only if none exists yet, so an already-installed worker
                // is kept.
                Factory.Create(pContainer.CreateFactory());
            }
        }

        /// <summary>
        /// Instantiate our managers
        /// </summary>
        private void CreateManagers()
        {
            OnInitialize();

            // The container is initialized only after features and dock tabs are registered, so it
            // can use them.
            _container.OnInitialize();

            OnInitialize_part2();
        }

        /// <summary>
        /// Creates the first managers and registers the interactions, features and dock tabs.
        /// </summary>
        protected virtual void OnInitialize()
        {
            // always create this temp document here for any situation that may need it
            _tmpDoc       = Documents.CreateTempDocument("Filename.pdf");
            // The temp document and annotation list are created first, because the TempPage and
            // TempAnnotation accessors depend on them.
            _tmpAnnots    = new List<Annotation>();

            this._preferenceManager      = new PreferenceManager();
            this._registeredFeatures     = new FeatureManager();
            this._inputManager           = new InputManager();
            PDFDocumentsCollection documentsCollection = new PDFDocumentsCollection(_documents);
            documentsCollection.BuildTempDocumentModel(_tmpDoc);
            this._batchAnnotationManager = new BatchAnnotationManager(_documents, documentsCollection);
            this.CreateRevuContextModel(documentsCollection);
            this._autoCompleteManager    = new AutoCompleteManager(true);
            this._editTextManager        = new EditTextManager();
            //THE FOLLOWING NEED RESOURCES, WHICH ARE NOT AVAILABLE INSIDE A CONSTRUCTOR!
            this.RegisterInteractions();
            mFeatures = _container.RegisterFeatures();
            _dockTabs    = _container.RegisterDockTabs();
        }

        /// <summary>
        /// Builds the application context of the document models over pDocumentsCollection: the
        /// batch manager batches the models' changes, the refresh dispatcher redraws the views of a
        /// model's document, and the measurement creation choices are saved with the preferences.
        /// </summary>
        private void CreateRevuContextModel(PDFDocumentsCollection pDocumentsCollection)
        {
            RefreshViewDispatcher refreshViewDispatcher = new RefreshViewDispatcher(this._batchAnnotationManager);
            refreshViewDispatcher.RefreshRequired += this.RefreshDispatcherOnRefreshRequired;
            pDocumentsCollection.InitializeServices(this._batchAnnotationManager, refreshViewDispatcher);
            MeasurementCreationContextModel measurementCreationContextModel = new MeasurementCreationContextModel(APreferences.Keg, "Measure.Length");
            this._revuContextModel = new RevuContextModel(this._batchAnnotationManager, pDocumentsCollection, measurementCreationContextModel);
            measurementCreationContextModel.RevuContextModel = this._revuContextModel;
            measurementCreationContextModel.RegisterPreferences(this._preferenceManager);
        }

        private void RefreshDispatcherOnRefreshRequired(object sender, RefreshRequiredEventArgs pArgs)
        {
            this.DoViewRefresh((pArgs.Document as PDFDocumentModel)?.GetInternalDocument());
        }

        /// <summary>
        /// The application context of the document models: the active document and presentation,
        /// the text style, scale and measurement models and the temporary markups.
        /// </summary>
        public RevuContextModel RevuContextModel
        {
            get { return _revuContextModel; }
        } private RevuContextModel _revuContextModel;

        /// <summary>
        /// Creates the remaining managers and loads the preferences.
        /// </summary>
        protected virtual void OnInitialize_part2()
        {
            // Dock tabs get their post-load step only after the container has finished
            // initializing.
            _dockTabs.ProcessPostContainerLoaded();

            //////////////////////////////////////////////////////////////////
            // More Managers
            //////////////////////////////////////////////////////////////////
            _digitalIDManager = new DigitalIDManager();
            _pageManager      = new PageManager();
            _textManager      = new TextManager();
            _javaManager      = new JavaScriptManager();


            _preferenceKegManager = new PreferenceKegManager();
            _annotationManager    = new AnnotationManager();
            _spellManager         = new SpellManager();
            _undoManager          = new UndoManager();
            _unitsManager         = new UnitsManager();
            _dialogShowAgainManager = new DialogShowAgainManager();
            this.FeatureManager.LoadKeyboardShortCuts();

            //////////////////////////////////////////////////////////////////
            // Load preferences after we've created all our managers.
            //////////////////////////////////////////////////////////////////
            _preferenceManager.Load();
        }

        private void RegisterInteractions()
        {
            // Add the interaction factory function of each tool that uses an interaction
            this._inputManager.RegisterInteraction("ZoomRectangle",        pKey => new Mirilix.Framework.View.Input.ZoomRectangle(pKey));
            this._inputManager.RegisterInteraction("EditTextFieldContent", pKey => new Mirilix.Framework.View.Input.Edit.EditFormTextFieldRichTextContent(pKey));
            this._inputManager.RegisterInteraction("EditComboBoxContent",  pKey => new Mirilix.Framework.View.Input.Edit.EditFormComboBoxFieldContent(pKey));
            this._inputManager.RegisterInteraction("EditListBoxContent",   pKey => new Mirilix.Framework.View.Input.Edit.EditFormListBoxFieldContent(pKey));
            this._inputManager.RegisterInteraction("GetColor",             pKey => new Mirilix.Framework.View.Input.Get.GetPDFColor(pKey));
            this._inputManager.RegisterInteraction("GetPoints",            pKey => new Mirilix.Framework.View.Input.Get.GetPDFPoints(pKey));
            this._inputManager.RegisterInteraction("GetRectangle",         pKey => new Mirilix.Framework.View.Input.Get.GetPDFRectangle(pKey));
            this._inputManager.RegisterInteraction("MultiSelect",          pKey => new Mirilix.Framework.View.Input.Select.SelectMulti(pKey, false));
            this._inputManager.RegisterInteraction("Select",               pKey => new Mirilix.Framework.View.Input.Select.SelectMulti(pKey, true));
            this._inputManager.RegisterInteraction("SelectRectangle",      pKey => new Mirilix.Framework.View.Input.Select.SelectRectangle(pKey));
            this._inputManager.RegisterInteraction("SelectRegion",         pKey => new Mirilix.Framework.View.Input.Select.SelectRegion(pKey));
            this._inputManager.RegisterInteraction("SelectSnapshot",       pKey => new Mirilix.Framework.View.Input.Select.SelectSnapshot(pKey));
            this._inputManager.RegisterInteraction("SelectText",           pKey => new Mirilix.Framework.View.Input.Select.SelectText(pKey));
            this._inputManager.RegisterInteraction("SelectView3DControl",  pKey => new Mirilix.Framework.View.Input.Select.SelectView3DControl(pKey));
            this._inputManager.RegisterInteraction("ZoomTablet",           pKey => new Mirilix.Framework.View.Input.Tablet.ZoomTablet(pKey));
        }

        public bool IsRedlineLoadComplete {
            get { return mInitialized; }
        }

        public bool Closing {
            get { return _bClosing; }
        }

        #region General Utilities

        #region Version/Serial Stuff

        /// <summary>
        /// Updates the base scale from the resolution of the parent window.
        /// </summary>
        private void UpdateBaseScale()
        {
            try
            {
                // Get the dpi from the parent window!!
                Control c = Control.FromHandle(_container.ParentWindow.Handle);
                if (c != null)
                {
                    Graphics g = c.CreateGraphics();
                    // Converts DPI to points at 72 per inch; for example, 96 DPI gives a scale of
                    // about 1.333 and 144 DPI gives 2.0.
                    Redline.SystemBaseScaleX = g.DpiX / 72.0f;
                    Redline.SystemBaseScaleY = g.DpiY / 72.0f;
                    // Once the user has chosen a resolution preference, the system DPI is still
                    // recorded but no longer overrides BaseScale.
                    if (!_bIsPreferenceBasedBaseResolution)
                    {
                        Redline.BaseScaleX = Redline.SystemBaseScaleX;
                        Redline.BaseScaleY = Redline.SystemBaseScaleY;
                    }
                    g.Dispose();
                }
                else
                {
                    // No managed control wraps the parent handle, so there is no DPI to read and
                    // the scale falls back to 1.
                    Redline.BaseScaleX = 1.0f;
                    Redline.BaseScaleY = 1.0f;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                // Any failure reading the DPI is logged and leaves a neutral scale of 1 rather
                // than propagating.
                Redline.BaseScaleX = 1.0f;
                Redline.BaseScaleY = 1.0f;
            }
        }

        private void HandlePreferencesUpdated()
        {
            // If the user sets resolution preference to System's default,
            //  sets these values back to system's default values
            float fDocResolution = APreferences.Keg.Resolution;
            // Values below 50 mean use the system default, so the scale returns to the last
            // measured system DPI.
            if (fDocResolution < 50.0f)
            {
                Redline.BaseScaleX = Redline.SystemBaseScaleX;
                Redline.BaseScaleY = Redline.SystemBaseScaleY;
                return;
            }

            // Both axes get the same preference scale; for example, a resolution of 108 gives 1.5.
            Redline.BaseScaleY = Redline.BaseScaleX = fDocResolution / 72.0f;
            _bIsPreferenceBasedBaseResolution = true;
        }

        internal int[] ProductCodes
        {
            get { return _container.ProductCodes; }
        }

        public string GetVersionNumberFormatted()
        {
            return _sVersionNumberRedline;
        }

        public string GetVersionNumberInternal()
        {
            return _sVersionNumberRedlineInternal;
        }


        #region Reg Wrappers
        //These are here so that we can override them where appropriate in the office

        /// <summary>
        /// Displays the registration data.
        /// </summary>
        public bool ShowRegistration()
        {
            return ShowRegistration(false);
        }

        /// <summary>
        /// Displays the registration data.
        /// </summary>
        /// <param name="pForceDisplay">Tells the system whether or not to always show the registration dialog box.</param>
        public bool ShowRegistration(bool pForceDisplay)
        {
            int[] productCodes;
            bool bRetVal;

            lock (Reg) //to ensure the the code length isnt changed by another object half way through the method
            {
                productCodes = _container.ProductCodes;
                bRetVal = Reg.ShowInProcess(new Mirilix.Core.Utilities.WinWrapper(_container.ParentWindow.Handle), false, productCodes, pForceDisplay, Mirilix.Utilities.Brand.BrandManager.ProductNameShort, ApplicationContextType.eAppOther);
                // Updates the cache after the dialog, because the user may have registered or
                // changed codes in it.
                m_oIsRegistered = Reg.IsRegistered(productCodes);
            }
            return bRetVal;
        }

        /// <summary>
        /// Shows the registration dialog box for a singular product type
        /// </summary>
        /// <param name="pForceDisplay">Forces the dialog to be displayed.</param>
        /// <param name="pProductCode">Specifies the product code that is being viewed or registered.</param>
        public bool ShowRegistration(bool pForceDisplay, int pProductCode)
        {
            int[] productCodes;
            bool bRetVal;

            lock (Reg) //to ensure the the code length isnt changed by another object half way through the method
            {
                // Limits the dialog and the cached registered flag to this one code, so
                // IsRegistered now reflects only this product until refreshed.
                productCodes = new int[] { pProductCode };
                bRetVal = Reg.ShowInProcess(new Mirilix.Core.Utilities.WinWrapper(_container.ParentWindow.Handle), false, productCodes, pForceDisplay, Mirilix.Utilities.Brand.BrandManager.ProductNameShort, ApplicationContextType.eAppOther);
                m_oIsRegistered = Reg.IsRegistered(productCodes);
            }
            return bRetVal;
        }

        /// <summary>
        /// Clears the user code and ques for a new one
        /// </summary>
        public bool Unregister()
        {
            int[] anProductCodes;
            EnumLicenseStatus oLicenseStatus;
            bool bSuccessfullUnReg;
            int nBestCode;

            lock (Reg) //to ensure the the code length isnt changed by another object half way through the method
            {
                anProductCodes = _container.ProductCodes;

                bSuccessfullUnReg = true;
                nBestCode = Reg.FindBestCode(anProductCodes[0], anProductCodes, out oLicenseStatus);
                // Only a good license is unregistered. For any other status nothing is removed and
                // true is still returned.
                if (oLicenseStatus == EnumLicenseStatus.ELS_LICENSE_REGISTERED)
                {
                    bSuccessfullUnReg = Reg.Unregister(new Mirilix.Core.Utilities.WinWrapper(_container.ParentWindow.Handle), nBestCode, true);
                    //Errors are shown in reg
                }

                // Refreshes the cached flag read by IsRegistered, so the next call does not report
                // the pre-unregister state.
                m_oIsRegistered = Reg.IsRegistered(anProductCodes);
            }
            return bSuccessfullUnReg;
        }

        public bool ProcessIsRegistered()
        {
            lock (Reg) 
            {                             
                return Reg.ProcessIsRegistered(_container.ProductCodes);
            }
        }

        public bool ProcessIsRegistered(int pProductCode)
        {
            lock (Reg)
            {
                return Reg.ProcessIsRegistered(pProductCode);
            }
        }

        public static bool LicenseExists(int pProductCode)
        {
            lock (Reg)
            {
                // Any status other than None, expired or revoked included, counts as an existing
                // license.
                return Reg.LicenseExists(pProductCode) != EnumLicenseStatus.ELS_NO_LICENSE;
            }
        }

        /// <summary>
        /// Returns whether or not the user is registered
        /// </summary>
        public bool IsRegistered() {
            // Lazily cached. Only ShowRegistration and Unregister refresh it afterward, so outside
            // changes are not seen.
            if (m_oIsRegistered == null) {
                lock (Reg) {
                    m_oIsRegistered = Reg.IsRegistered(_container.ProductCodes);
                }
            }
            return (bool)m_oIsRegistered;
        }

        public static int BestCode
        {
            get { return _nBestCode; }
        }




        #region Floating Licenses

        void OnLicenseStatusChanged(IDataLicense poLicense, EnumFloatingLicenseStatus penuFLStatus, string psMessage)
        {
            lock (Reg)
            {
                // License status changes can be reported off the UI thread. BeginInvoke queues the
                // check on the UI thread and returns at once, so the check itself runs later,
                // outside this lock.
                GetInvoker().BeginInvoke(new RegistrationCoreVM.LicenseEventHandler(Core.CheckFloatingLicenseStatus), poLicense, penuFLStatus, psMessage);
            }
        }

        void CheckFloatingLicenseStatus(IDataLicense poLicense, EnumFloatingLicenseStatus penuFLStatus, string psMessage)
        {
            // If the floating license status is not good, the whole application exits. Any status
            // change that reports failure ends the session.
            bool bIsGood = Reg.CheckFLStatAndDisplayMessages(false, false);
            if (!bIsGood)
            {
                Core.Exit();
            }
        }

        public void FloatingLicenseRelease()
        {
            lock (Reg)
            {
                Reg.FloatingLicenseRelease();
            }
        }


        // acquires floating license if there is one to acquire
        public bool CheckAndAcquireFloatingLicenses()
        {
            bool bGood = true;            
            lock (Reg) //to ensure the the code length isnt changed by another object half way through the method
            {
                // Order matters: acquire first, then check the acquired license, and only then
                // read the resulting status to show messages.
                Reg.CheckAndAcquireFloatingLicenses(_nBestCode, Mirilix.Utilities.Brand.BrandManager.ProductNameShort, ApplicationContextType.eAppOther);
                
                Reg.FloatingLicenseCheck(null, _nBestCode);

                // The first argument is true here and false in CheckFloatingLicenseStatus; this is
                // the only place that passes true.
                bGood = Reg.CheckFLStatAndDisplayMessages(true, false);
            }

            return bGood;
        }

        /// <summary>
        /// Checks registration to see if an expiration warning or revoke warning
        /// needs to be displayed. Does not self-terminate.
        /// </summary>
        public void DisplayRegistrationWarnings()
        {
            // Warnings run on a separate thread because the revoke check can sleep for up to 30
            // seconds.
            Thread oThread = new Thread(RunRegistrationWarnings);
            // A foreground thread keeps the process alive until the warnings finish, even if the
            // main window has already closed.
            oThread.IsBackground = false;
            oThread.Name = "Registration Warning Thread";
            oThread.Start();
        }

        void RunRegistrationWarnings()
        {
            int[] productCodes = this.ProductCodes;
            lock (Reg)
            {
                CheckLicenseRevoked(_nBestCode);

                // A missing serial alone is not enough to warn; the best code must also not be
                // process-registered. Otherwise the registration is pinged instead.
                if (string.IsNullOrEmpty(Reg.GetSerialNumber(productCodes)) && !Reg.ProcessIsRegistered(_nBestCode))
                {
                    // Invoke is synchronous: this worker thread waits, still holding the Reg lock,
                    // until the UI thread has shown and closed the warning.
                    Core.GetInvoker().Invoke(new HandlerInt(ShowTrialExpiredWarning), _nBestCode);
                }
                else
                {
                    Reg.Ping(productCodes);
                }

                // Warns only when the best code is something other than 370 and a license for 370
                // exists but has expired.
                if (_nBestCode != 370 && Reg.LicenseExists(370) == EnumLicenseStatus.ELS_LICENSE_EXISTS)
                {
                    Core.GetInvoker().Invoke(new HandlerInt(ShowExtremeFeaturesMissingWarning), _nBestCode);
                }
            }
        }

        /// <summary>
        /// Waits for the license check to finish and tells the user when the license has been revoked.
        /// </summary>
        /// <param name="pnID">The edition ID of the license that is being checked</param>
        void CheckLicenseRevoked(int pnID)
        {
            int nIndex = 0;

            if (!RegistrationCoreVM.s_oPingCommandStatus.IsOK)
            {
                // Polls once a second for up to 30 tries, so this can block for about 30 seconds.
                // Reg stays locked the whole time, so every other method that locks Reg waits too.
                // That is why this runs on its own thread rather than the UI thread.
                for (; RegistrationCoreVM.s_oPingCommandStatus.IsPending && nIndex < 30; nIndex++)
                {
                    Thread.Sleep(1000);
                }

                // Checked even when the wait ran out while still pending. A ping that is still
                // pending after the wait does nothing here.
                if (RegistrationCoreVM.s_oPingCommandStatus.IsRevoked)
                {
                    Reg.CheckAndDoRevoke(pnID);

                    Core.GetInvoker().Invoke(new HandlerInt(ShowLicenseRevokedMessage), pnID);

                    // Reset only after the message has been shown, because the message text is
                    // read from the same status object.
                    RegistrationCoreVM.s_oPingCommandStatus.Reset();
                }
            }
        }

        void ShowLicenseRevokedMessage(int pnID)
        {
            // The reader container never shows registration messages.
            if (Container.Reader)
            {
                return;
            }
            // always display this message
            string sMessage = string.Format(Resources.ErrLicenseRevoked, RegistrationCoreVM.s_oPingCommandStatus.Message);
            // The don't-show-again key is built from the version number, so each version gets its
            // own suppression entry.
            string sDontShowAgainKey = Reg.GetVersionNumber(pnID);
            DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Err, null, Core.Container.Title, sMessage, "Reg" + sDontShowAgainKey, false);
        }

        void ShowTrialExpiredWarning(int pnID)
        {
            if (Container.Reader)
            {
                return;
            }
            string sDontShowAgainKey = Reg.GetVersionNumber(pnID);
            DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, null, Core.Container.Title, Resources.WarnStrTrialHasExpired, "Reg" + sDontShowAgainKey, true);
        }

        void ShowExtremeFeaturesMissingWarning(int pnID)
        {
            if (Container.Reader)
            {
                return;
            }
            string sDontShowAgainKey = Reg.GetVersionNumber(pnID);
            // A different key prefix keeps this suppression separate from the trial and revoke
            // messages.
            DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, null, Core.Container.Title, Resources.WarnStrExtremeFeaturesMissing, "RegEXtreme" + sDontShowAgainKey, true);
        }
        #endregion
        #endregion
        #endregion

        #endregion

        #region Managers

        public ADockTabs DockTabs {
            get { return _dockTabs; }
        } private ADockTabs _dockTabs;

        /// <summary>
        /// A class that control which input tool is being used
        /// </summary>
        public InputManager InputManager
        {
            get { return this._inputManager; }
        }
        private InputManager _inputManager;

        public FeatureManager FeatureManager
        {
            get { return this._registeredFeatures; }
        }
        private FeatureManager _registeredFeatures;




        public AutoCompleteManager AutoCompleteManager
        {
            get { return _autoCompleteManager; }
        }
        private AutoCompleteManager _autoCompleteManager;


        /// <summary>
        /// Manager responsible for managing the complex management of signing and sealing docs.
        /// </summary>
        public DigitalIDManager DigitalIDManager
        {
            get { return _digitalIDManager;}
        }
        private DigitalIDManager _digitalIDManager;

        public DMSManager DMSManager {
            get { return _dms; }
        } private DMSManager _dms;

        public PageManager PageManager
        {
            get { return _pageManager; }
        } private PageManager _pageManager;

        /// <summary>
        /// Responsible for handling all the text of a page. 
        /// </summary>
        public TextManager TextManager
        {
            get { return this._textManager; }
        } private TextManager _textManager;

        /// <summary>
        /// Hooks up all the JavaScript functions that are needed for the app
        /// </summary>
        internal JavaScriptManager JavaScriptManager {
            get { return _javaManager; }
        } private JavaScriptManager _javaManager;

        public PreferenceManager PreferenceManager
        {
            get { return _preferenceManager; }
        }
        private PreferenceManager _preferenceManager;

        public PreferenceKegManager PreferenceKegManager
        {
            get { return _preferenceKegManager; }
        } private PreferenceKegManager _preferenceKegManager;

        /// <summary>
        /// Manages the editing of the text surrounding the pdf
        /// </summary>
        public EditTextManager EditTextManager
        {
            get { return this._editTextManager; }
        }
        private EditTextManager _editTextManager;

        /// <summary>
        /// Manager that makes sure any changes we make to the pdf specifically are controlled, and encapsulated in what the user would
        /// recognize as a unit.
        /// </summary>
        public UndoManager UndoManager {
            get { return this._undoManager; }
        } private UndoManager _undoManager;

        /// <summary>
        /// Manager responsible for handling specific operations and events for each annotation (or collection of annotations) in the document.
        /// </summary>
        public AnnotationManager AnnotationManager
        {
            get { return _annotationManager; }
        } private AnnotationManager _annotationManager;


        /// <summary>
        /// Class for spell checking redline data
        /// </summary>
        public SpellManager SpellManager {
            get { return _spellManager; }
        } private SpellManager _spellManager;

        /// <summary>
        /// Manager responsible for batching annotations communication (to avoid delay from frequent communication).
        /// </summary>
        public BatchAnnotationManager BatchAnnotationManager
        {
            get { return _batchAnnotationManager; }
        } private BatchAnnotationManager _batchAnnotationManager;

        /// <summary>
        /// Class responsible for handling the management of units between the ui and the backend. 
        /// </summary>
        public UnitsManager UnitsManager {
            get { return _unitsManager; }
        } private UnitsManager _unitsManager;

        /// <summary>
        /// Manager that handles the Questions that have a "don't show again" to a user. 
        /// </summary>
        public DialogShowAgainManager DialogShowAgainManager
        {
            get { return _dialogShowAgainManager; }
        } private DialogShowAgainManager _dialogShowAgainManager;

        /// <summary>
        /// Documents, along with the most important ones out of documents, temp doc and temp
        /// annot, are all managers essentially. They're not separated out into their own managers
        /// separate from redline as it is, but perhaps that would be nice at some point.
        /// </summary>
        public Document TempDocument
        {
            get { return _tmpDoc; }
        } private Document _tmpDoc;

        /// <summary>
        /// A page created alongside temp doc so that a tool can place annotations onto a page that they
        /// will then be able to access and use at a later point. 
        /// </summary>
        public Page TempPage
        {
            // Assumes the temp document has at least one page; the getter throws if it has none.
            get { return _tmpDoc.DocCatalog.Pages[0]; }
        }

        /// <summary>
        /// Used for passing a temporary annotation around to the necessary tool.
        /// </summary>
        public Annotation TempAnnotation
        {
            // Returns the first entry only, or null when the list is empty.
            get { return _tmpAnnots.Count > 0 ? _tmpAnnots[0] : null; }
            set { 
                // The setter always clears first, so the list holds at most one entry and setting
                // null leaves it empty.
                _tmpAnnots.Clear();
                if (value != null)
                {
                    _tmpAnnots.Add(value);
                }
                OnTempAnnotationSwitch?.Invoke();
            }
        }
        /// <summary>
        /// Used for passing a temporary annotations around to the necessary tool.
        /// </summary>
        public List<Annotation> TempAnnotations
        {
            get { return _tmpAnnots;}
            set { _tmpAnnots = value; OnTempAnnotationSwitch?.Invoke(); }
        } private List<Annotation> _tmpAnnots;

        /// <summary>
        /// Raised when the temporary annotation(s) passed around to the tools are replaced.
        /// </summary>
        public event Handler OnTempAnnotationSwitch;


        #endregion

        #region MenuBar Methods

        /// <summary>
        /// Contact technical support for the office app.
        /// </summary>
        public void ContactTechnicalSupport()
        {
            try
            {
                int[] productCodes = this.ProductCodes;

                bool bAttachLogs = false;

                DialogQuestion dlgQuestion =
                    new DialogQuestion();
                string sTitle =
                   Mirilix.Properties.Resources.StrTitleAskAttachLogsSupport;
                string sMessage =
                    Mirilix.Properties.Resources.StrAskAttachLogsSupport;
                dlgQuestion.SetupQuestion(sTitle, sMessage, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                DialogResult dlgResult = dlgQuestion.ShowDialog();
                // No continues without logs; only Cancel aborts.
                if (dlgResult == DialogResult.Yes)
                {
                    bAttachLogs = true;
                }
                else if (dlgResult == DialogResult.Cancel)
                {
                    // user has chosen to cancel
                    return;
                }

                string zipFile;
                lock (Reg) //to ensure the the code length isnt changed by another object half way through the method
                {
                    // This overload does not report license status, so the serial is fetched even
                    // when the license is not good.
                    int nRedlineCode = Reg.FindBestCode(productCodes[0], productCodes);
                    string sRedlineProductName = Reg.GetProductName(nRedlineCode);
                    string sVersionNumber = Reg.GetVersionNumber(nRedlineCode);
                    string sSerialNumber = Reg.GetSerialNumber(nRedlineCode);

                    AdminSubManager adminSubManager = new AdminSubManager(null);

                    if (bAttachLogs)
                    {
                        // The zip step receives a flag that is true only in the CapForm edition.
                        zipFile = adminSubManager.ZipLogFiles(Edition == EditionEnum.CapForm);

                        adminSubManager.PopulateAndSendSupportEmail(Redline.Core.ParentWindow.Handle, zipFile, sRedlineProductName, sVersionNumber, sSerialNumber, true);
                    }
                    else
                    {
                        adminSubManager.PopulateAndSendSupportEmail(Redline.Core.ParentWindow.Handle, null, sRedlineProductName, sVersionNumber, sSerialNumber, false);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Loads the about dialog
        /// </summary>
        public void About()
        {

            // If the current interaction cannot be reset to the default, the About dialog is not
            // shown.
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {                                
                return;
            }

            DialogAbout xDialog;
            lock (Reg)
            {
                // The dialog is modal and shown inside the lock, so Reg stays locked until the
                // user closes it.
                xDialog = new DialogAbout(Reg, _container.ProductCodes, true);
                xDialog.ShowDialog(_container.ParentWindow);
            }
            
            
        }

        #endregion

        #region singleclickstuff

        /// <summary>
        /// Ends the 250 ms command lock: the timer is a one-shot that ResetCommandsLock restarts.
        /// </summary>
        private void OnCommandsLockTimerTick(object sender, EventArgs e)
        {
            this.m_timerCommandsLock.Stop();
        }

        internal void ResetCommandsLock(bool pForce)
        {
            try
            {
                // Force clears the lock flag so the timer restarts even while commands are locked.
                if (pForce)
                {
                    this.m_bCommandsLocked = false;
                }

                // If it is prevented we don't try to do anything and let it ride.
                if (this.m_bCommandsLocked)
                {
                    return;
                }
                // Stop then Start restarts the full 250 ms interval instead of continuing the old
                // one.
                this.m_timerCommandsLock.Stop();
                this.m_timerCommandsLock.Start();
            }
            catch (Exception err)
            {
                PDFUtil.Report.Err(err);
            }
        }
        #endregion
    }
}
