/*
 * Backs the dialog that adds or edits one document management system entry; the caller first calls
 * Add, for a new entry with a slot index, an optional default factory and an optional site, or
 * Edit, for an existing ADMSConfig, and either call fills the type list and seeds the bound
 * properties. Selecting a type runs ChangedDmsType, which switches the site field between a preset
 * list fetched from the factory and a free text box prefilled with the https prefix, and shows the
 * alias and library fields as the factory allows. The enabled states of the login and password
 * fields come from three inputs: the selected factory, the auth mode string for
 * DMSSharePointFactory, and the DMSProjectWise authentication option. Each of these is raised
 * again when any input changes. On OK, BtnOkValidations checks the site, alias and name against
 * the manager, then either creates a config through the manager or updates the edited one, and
 * saves it; DMSItem exposes that config afterwards.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.DMS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.ProjectWise;
using Mirilix.Framework.DMS.SharePoint;
using DMSProjectWise = Mirilix.Framework.DMS.ProjectWise.DMSProjectWise;
using DMSSharePointFactory = Mirilix.Framework.DMS.SharePoint.DMSSharePointFactory;

namespace Mirilix.Windows.Dialogs
{
    public class DialogEditDMSViewModel : WindowViewModel
    {
        private const string SITE_PREFIX = "https://";

        /// <summary>
        /// True only while Edit is seeding the form; during that window ChangedDmsType fetches data
        /// sources itself, since an edited entry is not routed through the Load button first.
        /// </summary>
        private bool _setup;
        /// <summary>
        /// -1 means no slot index was given; Add stores the caller's index, and OK creates a new
        /// config only when this is not -1 and no config is being edited.
        /// </summary>
        private int _nextIndex;
        /// <summary>
        /// Null until Edit supplies an existing config or OK creates one; whether it is null is
        /// what separates the add path from the edit path in BtnOkValidations.
        /// </summary>
        private ADMSConfig _DMSConfig;
        /// <summary>
        /// Data sources last returned by the selected factory; null means nothing has been fetched
        /// yet, and a failed fetch keeps the earlier array.
        /// </summary>
        private string[] _PreferedDMSDataSourcesArray;
        /// <summary>
        /// Site passed to Add; ChangedDmsType preselects the entry of the fetched list that equals
        /// it.
        /// </summary>
        private string _PreferedDMSDataSource;
        private IBBCommand _btnLoad;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;

        /// <summary>
        /// Holds ADMSFactory objects typed as object for binding; SelectedDmsType is always one of
        /// these entries.
        /// </summary>
        private ObservableCollection<object> _dmsTypes;
        /// <summary>
        /// A range collection so a fetched array can be added in one AddRange call.
        /// </summary>
        private RangeObservableCollection<string> _dmsSources;
        private ObservableCollection<object> _sharepointAuthenticationMethods = new ObservableCollection<object>();
        private object _selectedDmsType;
        private object _selectedSharepointAuthMode;
        private string _windowTitle;
        private string _dmsDataSourceLabel;
        private string _siteAddress;
        private string _siteAlias;
        private string _libraryName;
        private string _loginName;
        private string _loginPassword;
        private bool _loadDataVisible;
        private bool _dmsTypesModifiable;
        private bool _siteAddressPresetChoices;
        private bool _siteAliasVisible;
        private bool _libraryNameVisible;
        private bool _checkoutOnOpen;
        private bool _checkoutOnOpenFromHyperlinks;
        private string _authorityHost;
        /// <summary>
        /// Three fixed options built in the constructor; index 0, the undefined mode, is the
        /// default for factories reporting Is2023OrAfter.
        /// </summary>
        private readonly List<DropDownItem<DMSProjectWise.Authentication>> _authenticationOptions;
        private DropDownItem<DMSProjectWise.Authentication> _selectedAuthentication;
        private bool _cacheAzureADLogin;
        private bool _useGraphAPI = false;
        /// <summary>
        /// True selects the REST API path for undo checkout; the config stores the opposite flag,
        /// UseRevertChangesForUndoCheckout.
        /// </summary>
        private bool _useRestAPIUndoCheckout = true;
        private bool _useCustomClientId = false;
        private bool _useCustomTenantId = false;


        /// <summary>
        /// Display strings of the form "key (value)" built once from
        /// DMSSharePointConfig.AzureHosts; AuthorityHost falls back to the first of them.
        /// </summary>
        private ObservableCollection<object> _authorityHosts =
            new ObservableCollection<object>(DMSSharePointConfig.AzureHosts
                .Select(a => $"{a.Key} ({a.Value.ToString()})"));

        public string AzureAuthorityHost;

        /// <summary>
        /// pEditMode only picks the window title; Add or Edit must still be called before use,
        /// because ChangedDmsType and BtnOkValidations cast the selected type to ADMSFactory.
        /// </summary>
        public DialogEditDMSViewModel(IShowMessage messageManager, IWinDMSManager dmsManager, bool pEditMode = false)
            : base()
        {
            _dmsManager = dmsManager;
            _PreferedDMSDataSourcesArray = null;
            _PreferedDMSDataSource = null;
            _nextIndex = -1;
            _DMSConfig = null;
            // The Load button fetches data sources for the current type on demand and has no
            // CanExecute predicate.
            _btnLoad = new RelayCommand<object>(e => LoadDataSourcesCmd(), null);
            DmsDataSourceLabel = CoreLoc.Translated.StrDataSourceColon;
            _dmsTypes = new ObservableCollection<object>();
            _dmsSources = new RangeObservableCollection<string>();
            _windowTitle = pEditMode ? CoreLoc.Translated.StrEditDocumentManagementSystem : CoreLoc.Translated.StrAddDocumentManagementSystem;
            _loadDataVisible = false;
            _messageManager = messageManager;
            _authenticationOptions = new List<DropDownItem<DMSProjectWise.Authentication>>();
            _authenticationOptions.Add(new DropDownItem<DMSProjectWise.Authentication>(DMSProjectWise.Authentication.AALOGIN_AUTH_MODE_UNDEFINED, CoreLoc.Translated.StrUndefined));
            _authenticationOptions.Add(new DropDownItem<DMSProjectWise.Authentication>(DMSProjectWise.Authentication.AALOGIN_AUTH_MODE_STS, CoreLoc.Translated.StrBentleyIMS));
            _authenticationOptions.Add(new DropDownItem<DMSProjectWise.Authentication>(DMSProjectWise.Authentication.AALOGIN_AUTH_MODE_WINDOWS, CoreLoc.Translated.StrWindowsDomain));

            // The auth mode list holds display strings in SupportedAuthModes order; OK turns the
            // chosen string back into the enum by its index in this list, so index 1 becomes the
            // enum value 1.
            foreach (var authMode in DMSSharePointConfig.SupportedAuthModes)
            {
                SharepointAuthenticationMethods.Add(DMSSharePointConfig.AuthModeToString(authMode));
            }
            // The selection is a string, and UseLegacyAuthentication and UseAzureAD compare it
            // against mode strings through ToString.
            _selectedSharepointAuthMode = DMSSharePointConfig.AuthModeToString(DMSSharePointConfig.DefaultAuthMode);
        }

        public IBBCommand ButtonLoadCommand { get { return _btnLoad; } private set { _btnLoad = value; } }
        public ObservableCollection<object> DmsTypes { get { return _dmsTypes; } }
        public RangeObservableCollection<string> DmsSources { get { return _dmsSources; } }
        public object SelectedDmsType
        {
            get { return _selectedDmsType; }
            set
            {
                if (_selectedDmsType != value)
                {
                    _selectedDmsType = value;
                    this.RaisePropertyChanged("SelectedDmsType");
                    // Changing the type resets the authentication option: a DMSProjectWiseFactory
                    // with Is2023OrAfter gets the undefined option, and any other type gets null,
                    // which drops the STS rule from the login field states.
                    DMSProjectWiseFactory factory = value as DMSProjectWiseFactory;
                    if (factory != null && factory.Is2023OrAfter)
                    {
                        SelectedAuthentication = _authenticationOptions[0];
                    }
                    else
                    {
                        SelectedAuthentication = null;
                    }

                    this.RaisePropertyChanged("IsProjectWise2023OrAfter");
                    this.RaisePropertyChanged("SupportsAuthenticationDropDown");
                    this.RaisePropertyChanged("LoginFieldEnabled");
                    this.RaisePropertyChanged("PasswordFieldEnabled");
                    // Notifications for derived flags go out first, then the site area is rebuilt
                    // for the new factory.
                    ChangedDmsType();
                }
            }
        }
        public object SelectedSharepointAuthMode
        {
            get { return _selectedSharepointAuthMode; }
            set
            {
                if (_selectedSharepointAuthMode != value)
                {
                    _selectedSharepointAuthMode = value;
                    this.RaisePropertyChanged("SelectedSharepointAuthMode");
                    // Every property derived from the mode string must be raised again so bound
                    // enables refresh.
                    ChangedSharepointAuthMode();
                }
            }
        }
        public override string Title                { get { return _windowTitle; } }
        public string DmsDataSourceLabel
        {
            get { return _dmsDataSourceLabel; }
            set
            {
                if (_dmsDataSourceLabel != value)
                {
                    _dmsDataSourceLabel = value;
                    this.RaisePropertyChanged("DmsDataSourceLabel");
                }
            }
        }
        public string SiteAddress
        {
            get { return _siteAddress; }
            set
            {
                if (_siteAddress != value)
                {
                    _siteAddress = value;
                    this.RaisePropertyChanged("SiteAddress");
                    // OK is enabled only for a non-blank site, so its CanExecute is queried again
                    // on every change.
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public string SiteAlias
        {
            get { return _siteAlias; }
            set
            {
                if (_siteAlias != value)
                {
                    _siteAlias = value;
                    this.RaisePropertyChanged("SiteAlias");
                }
            }
        }
        public string LibraryName
        {
            get { return _libraryName; }
            set
            {
                if (_libraryName != value)
                {
                    _libraryName = value;
                    this.RaisePropertyChanged("LibraryName");
                }
            }
        }
        public string LoginName
        {
            get { return _loginName; }
            set
            {
                if (_loginName != value)
                {
                    _loginName = value;
                    this.RaisePropertyChanged("LoginName");
                }
            }
        }
        public string LoginPassword
        {
            get { return _loginPassword; }
            set
            {
                if (_loginPassword != value)
                {
                    _loginPassword = value;
                    this.RaisePropertyChanged("LoginPassword");
                }
            }
        }
        public bool LoadDataVisible
        {
            get { return _loadDataVisible; }
            set
            {
                if (_loadDataVisible != value)
                {
                    _loadDataVisible = value;
                    this.RaisePropertyChanged("LoadDataVisible");
                }
            }
        }
        public bool DmsTypesModifiable
        {
            get { return _dmsTypesModifiable; }
            set
            {
                if (_dmsTypesModifiable != value)
                {
                    _dmsTypesModifiable = value;
                    this.RaisePropertyChanged("DmsTypesModifiable");
                }
            }
        }
        public bool SiteAddressPresetChoices
        {
            get { return _siteAddressPresetChoices; }
            set
            {
                if (_siteAddressPresetChoices != value)
                {
                    _siteAddressPresetChoices = value;
                    this.RaisePropertyChanged("SiteAddressPresetChoices");
                }
            }
        }
        public bool SiteAliasVisible
        {
            get { return _siteAliasVisible; }
            set
            {
                if (_siteAliasVisible != value)
                {
                    _siteAliasVisible = value;
                    this.RaisePropertyChanged("SiteAliasVisible");
                }
            }
        }
        public bool LibraryNameVisible
        {
            get { return _libraryNameVisible; }
            set
            {
                if (_libraryNameVisible != value)
                {
                    _libraryNameVisible = value;
                    this.RaisePropertyChanged("LibraryNameVisible");
                }
            }
        }
        public bool CheckoutOnOpen
        {
            get { return _checkoutOnOpen; }
            set
            {
                if (_checkoutOnOpen != value)
                {
                    _checkoutOnOpen = value;
                    this.RaisePropertyChanged("CheckoutOnOpen");
                }
            }
        }
        public bool CheckoutOnOpenFromHyperlinks
        {
            get { return _checkoutOnOpenFromHyperlinks; }
            set
            {
                if (_checkoutOnOpenFromHyperlinks != value)
                {
                    _checkoutOnOpenFromHyperlinks = value;
                    this.RaisePropertyChanged("CheckoutOnOpenFromHyperlinks");
                }
            }
        }

        /// <summary>
        /// The dialog closes through the base OK only when validation and save succeed; otherwise
        /// it stays open with the error already shown.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (BtnOkValidations())
            {
                base.OnOkExecute(arg);
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return !string.IsNullOrWhiteSpace(SiteAddress);
        }

        /// <summary>
        /// After a manual fetch the site area is rebuilt; the Load button hides once a non-empty
        /// list has arrived, and stays for an empty or failed fetch.
        /// </summary>
        private void LoadDataSourcesCmd()
        {
            LoadDataSources();
            ChangedDmsType();
            if (_PreferedDMSDataSourcesArray != null && _PreferedDMSDataSourcesArray.Count() != 0)
            {
                LoadDataVisible = false;
            }
        }

        /// <summary>
        /// Prepares a new entry: only factories that allow more than one config are offered, and
        /// the selection falls back from the given default to the manager's preferred factory to
        /// the first offered one, so the last fallback needs at least one qualifying factory.
        /// </summary>
        public void Add(int pNextIndex, ADMSFactory pDMSFactoryDefault, string pSite = null)
        {
            DmsTypes.Clear();
            foreach (ADMSFactory dmsFactory in _dmsManager.DMSFactories)
            {
                if (dmsFactory.CanCreateMoreThanOne)
                {
                    DmsTypes.Add(dmsFactory);
                }
            }
            if (pDMSFactoryDefault != null)
            {
                SelectedDmsType = pDMSFactoryDefault;
            }
            else
            {
                ADMSFactory preferedFactory = _dmsManager.PreferedDMSFactory;
                if (preferedFactory != null)
                {
                    SelectedDmsType = preferedFactory;
                }
                else
                {
                    SelectedDmsType = DmsTypes[0];
                }
            }
            // The type picker is locked when only one factory qualifies.
            DmsTypesModifiable = DmsTypes.Count > 1;
            // Checkout options for new entries start from the preference defaults.
            CheckoutOnOpen = APreferences.Keg.DMSItemCheckoutOnOpen_Default;
            CheckoutOnOpenFromHyperlinks = APreferences.Keg.DMSItemCheckoutOnOpenFromHyperlinks_Default;
            // This is stored after the type was selected, so the ChangedDmsType run triggered
            // above does not see it; it takes effect on the next rebuild, such as after Load.
            _PreferedDMSDataSource = pSite;
            _setup = false;
            _nextIndex = pNextIndex;
        }


        /// <summary>
        /// Loads an existing config into a locked list holding only its factory. _setup is raised
        /// before selecting so ChangedDmsType fetches data sources at once; that run also clears or
        /// prefixes SiteAddress, which is why the site is assigned afterwards.
        /// </summary>
        public void Edit(ADMSConfig pDMSConfig)
        {
            DmsTypes.Clear();
            DmsTypes.Add(pDMSConfig.DMSFactory);
            _setup = true;
            SelectedDmsType = DmsTypes[0];
            DmsTypesModifiable = false;
            _DMSConfig = pDMSConfig;
            if (_DMSConfig.DMSFactory.UsePosibleDataSources)
            {
                SiteAddress = pDMSConfig.Site;
                SiteAlias = pDMSConfig.SiteAlias;
                SiteAddressPresetChoices = true;
            }
            else
            {
                // A free-text site uses this label instead of the factory SiteLabel that
                // ChangedDmsType set.
                DmsDataSourceLabel = CoreLoc.Translated.StrSite1;
                SiteAlias = pDMSConfig.SiteAlias;
                SiteAddress = pDMSConfig.Site;
                SiteAddressPresetChoices = false;
            }
            // An empty stored library leaves LibraryName untouched.
            if (!string.IsNullOrEmpty(pDMSConfig.DocumentLibrary))
            {
                LibraryName = pDMSConfig.DocumentLibrary;
            }
            LoginName = pDMSConfig.LoginName;
            LoginPassword = pDMSConfig.Password;
            CheckoutOnOpen = pDMSConfig.CheckoutOnOpen;
            CheckoutOnOpenFromHyperlinks = pDMSConfig.CheckoutOnOpenFromHyperlinks;

            // The stored int is matched against the options by enum value; if none match, the
            // selection made by SelectedDmsType stays.
            foreach (DropDownItem<DMSProjectWise.Authentication> authOption in _authenticationOptions)
            {
                if (authOption.Value == (DMSProjectWise.Authentication)pDMSConfig.Authentication)
                {
                    SelectedAuthentication = authOption;
                }
            }

            // These settings go straight to backing fields, so no change notifications are raised
            // for them here apart from the auth mode.
            if (_DMSConfig is DMSSharePointConfig sharePointConfig)
            {
                _authorityHost = sharePointConfig.AuthorityHost;
                _useGraphAPI = sharePointConfig.UseGraphAPI;
                _useRestAPIUndoCheckout= !sharePointConfig.UseRevertChangesForUndoCheckout;
                _useCustomClientId = sharePointConfig.OverrideClientId;
                CustomClientId = sharePointConfig.ClientIdOverride;
                _useCustomTenantId = sharePointConfig.OverrideTenantId;
                CustomTenantId = sharePointConfig.TenantIdOverride;
                _cacheAzureADLogin = sharePointConfig.RememberMe;
                // The mode string is written to the field and raised by hand, bypassing the
                // setter, so ChangedSharepointAuthMode does not run here.
                if (SupportsAuthenticationDropDown)
                {
                    _selectedSharepointAuthMode = DMSSharePointConfig.AuthModeToString(sharePointConfig.AuthMode);
                    this.RaisePropertyChanged("SelectedSharepointAuthMode");
                }
            }

            // Cleared so later type changes no longer fetch automatically.
            _setup = false;
        }

        /// <summary>
        /// Returns true only after the config has been saved; each rejection shows one error
        /// message and returns false without saving, and any exception from the factory, manager or
        /// config calls is shown and also yields false.
        /// </summary>
        public bool BtnOkValidations()
        {
            try
            {
                ADMSFactory dmsFactory = SelectedDmsType as ADMSFactory;

                // A site picked from the preset list only has to be non-empty; a typed site must
                // also be longer than the https prefix.
                if (dmsFactory.UsePosibleDataSources)
                {
                    if (string.IsNullOrEmpty(SiteAddress))
                    {
                        string errorMsg = dmsFactory.GetBlankSiteErrorMessage();
                        _messageManager.DoErrorMessage(errorMsg);
                        return false;
                    }
                }
                else if (string.IsNullOrEmpty(SiteAddress) || SiteAddress.Length <= SITE_PREFIX.Length)
                {
                    string errorMsg = dmsFactory.GetBlankSiteErrorMessage();
                    _messageManager.DoErrorMessage(errorMsg);
                    return false;
                }

                // The alias must not already exist; the edited config is passed along, or null
                // when adding.
                if (!String.IsNullOrEmpty(SiteAlias))
                {
                    //check for existing alias
                    if (_dmsManager.SiteAliasExists(SiteAlias, _DMSConfig))
                    {
                        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrMsgEnterDMSDisplayName);
                        return false;
                    }
                }

                // check that name does not exist already
                if (_dmsManager.SiteNameExits(dmsFactory, SiteAddress, _DMSConfig))
                {
                    if (String.IsNullOrEmpty(SiteAddress))
                    {
                        _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrDMSBlankNameAlreadyExists, dmsFactory.ToString(), dmsFactory.SiteLabel));
                    }
                    else
                    {
                        _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrDMSSiteNameAlreadyExists, SiteAddress));
                    }
                    return false;
                }

                // only add if not editing existing dms
                if (_DMSConfig == null && _nextIndex != -1)
                {
                    // The manager creates the config from the factory RegKey and the slot index,
                    // then every form value is copied onto it before Initialize.
                    _DMSConfig = _dmsManager.CreateNewDMSConfig(dmsFactory.RegKey, _nextIndex);
                    _DMSConfig.LoginName = LoginName;
                    _DMSConfig.Password = LoginPassword;
                    _DMSConfig.Site = SiteAddress;
                    _DMSConfig.SiteAlias = SiteAlias;
                    // A null library is stored as an empty string.
                    _DMSConfig.DocumentLibrary = LibraryName ?? string.Empty;
                    _DMSConfig.CheckoutOnOpen = CheckoutOnOpen;
                    _DMSConfig.CheckoutOnOpenFromHyperlinks = CheckoutOnOpenFromHyperlinks;

                    if (SelectedAuthentication != null)
                    {
                        _DMSConfig.Authentication = (int)SelectedAuthentication.Value;
                    }

                    if (_DMSConfig is DMSSharePointConfig sharePointConfig)
                    {
                        // The mode string's position in SharepointAuthenticationMethods is cast to
                        // the enum; a string missing from the list would give -1.
                        int authModeInt = SharepointAuthenticationMethods.IndexOf(SelectedSharepointAuthMode);
                        sharePointConfig.AuthMode = (DMSSharePointConfig.SharePointAuthMode)authModeInt;
                        sharePointConfig.AuthorityHost = _authorityHost;
                        sharePointConfig.UseGraphAPI = UseGraphAPI;
                        // Stored inverted: the dialog tracks the REST API choice, the config the
                        // revert-changes choice.
                        sharePointConfig.UseRevertChangesForUndoCheckout = !_useRestAPIUndoCheckout;
                        sharePointConfig.OverrideClientId = _useCustomClientId;
                        if (_useCustomClientId)
                        {
                            sharePointConfig.ClientIdOverride = CustomClientId;
                        }
                        sharePointConfig.OverrideTenantId = _useCustomTenantId;
                        // The tenant override text is copied only when the flag is set and the
                        // AzureAD mode is chosen, while OverrideTenantId takes the raw flag.
                        if (UseCustomTenantId)
                        {
                            sharePointConfig.TenantIdOverride = CustomTenantId;
                        }
                        sharePointConfig.RememberMe = _cacheAzureADLogin;
                    }

                    _DMSConfig.Initialize();
                }
                else
                {
                    // Edit path; with no config it is reached only when Add got index -1, and that
                    // case returns false.
                    if (_DMSConfig != null)
                    {
                        // A changed site discards the remembered folder.
                        if (SiteAddress != _DMSConfig.Site)
                        {
                            _DMSConfig.LastAccessedFolder = null;
                        }
                        _DMSConfig.Site = SiteAddress;
                        _DMSConfig.SiteAlias = SiteAlias;
                        _DMSConfig.DocumentLibrary = LibraryName ?? string.Empty;
                        _DMSConfig.LoginName = LoginName;
                        _DMSConfig.Password = LoginPassword;
                        _DMSConfig.CheckoutOnOpen = CheckoutOnOpen;
                        _DMSConfig.CheckoutOnOpenFromHyperlinks = CheckoutOnOpenFromHyperlinks;
                        _DMSConfig.Authentication = (int)SelectedAuthentication.Value;
                        if (_DMSConfig is DMSSharePointConfig sharePointConfig)
                        {
                            int authModeInt = SharepointAuthenticationMethods.IndexOf(SelectedSharepointAuthMode);
                            sharePointConfig.AuthMode = (DMSSharePointConfig.SharePointAuthMode)authModeInt;
                            sharePointConfig.AuthorityHost = _authorityHost;
                            sharePointConfig.UseGraphAPI = UseGraphAPI;
                            sharePointConfig.UseRevertChangesForUndoCheckout = !_useRestAPIUndoCheckout;
                            sharePointConfig.OverrideClientId = _useCustomClientId;
                            if (_useCustomClientId)
                            {
                                sharePointConfig.ClientIdOverride = CustomClientId;
                            }
                            sharePointConfig.OverrideTenantId = _useCustomTenantId;
                            if (UseCustomTenantId)
                            {
                                sharePointConfig.TenantIdOverride = CustomTenantId;
                            }
                            sharePointConfig.RememberMe = _cacheAzureADLogin;
                        }

                        // The DMS object is rebuilt from the updated settings and initialized
                        // again only when its state is loggedIn or loggedOut.
                        _DMSConfig.RebuildDMS();
                        DMSState status = _DMSConfig.DMSState;
                        if (status == DMSState.loggedIn || status == DMSState.loggedOut)
                        {
                            _DMSConfig.Initialize();
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                // Both paths end with one Save of the new or edited config.
                _DMSConfig.Save();
                return true;
            }
            catch (Exception ex)
            {
                _messageManager.DoErrorMessage(ex.Message);
                return false;
            }
        }

        public ADMSConfig DMSItem
        {
            get { return _DMSConfig; }
        }

        /// <summary>
        /// True only for DMSSharePointFactory; it gates the auth mode list and the mode's effect on
        /// the login fields.
        /// </summary>
        public bool SupportsAuthenticationDropDown
        {
            get
            {
                return SelectedDmsType is DMSSharePointFactory;
            }
        }

        public ObservableCollection<object> SharepointAuthenticationMethods
        {
            get { return _sharepointAuthenticationMethods; }
        }

        public ObservableCollection<object> AzureAuthorityHosts
        {
            get { return _authorityHosts; }
        }

        /// <summary>
        /// Returns the stored host or, when blank, the first display string of AzureAuthorityHosts;
        /// the fallback is not written back, so OK stores _authorityHost as it is.
        /// </summary>
        public string AuthorityHost
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_authorityHost))
                {
                    return _authorityHost;
                }
                return AzureAuthorityHosts.FirstOrDefault() as string;
            }
            set
            {
                if (_authorityHost != value)
                {
                    _authorityHost = value;
                    this.RaisePropertyChanged("AuthorityHost");
                }
            }
        }

        /// <summary>
        /// Compares the selected display string with the Legacy mode's string; a null selection
        /// gives false.
        /// </summary>
        public bool UseLegacyAuthentication
        {
            get { return SelectedSharepointAuthMode?.ToString() == DMSSharePointConfig.AuthModeToString(DMSSharePointConfig.SharePointAuthMode.Legacy); }
        }

        public bool UseAzureAD
        {
            get { return SelectedSharepointAuthMode?.ToString() == DMSSharePointConfig.AuthModeToString(DMSSharePointConfig.SharePointAuthMode.AzureAD);  }
        }

        /// <summary>
        /// Login is enabled when the mode rule allows it and STS is not chosen: a
        /// DMSSharePointFactory needs the Legacy or AzureAD mode, other factories skip the mode
        /// rule, and STS disables it for any factory.
        /// </summary>
        public bool LoginFieldEnabled
        {
            get
            {
                return (!SupportsAuthenticationDropDown ||
                        (SupportsAuthenticationDropDown && (UseLegacyAuthentication || UseAzureAD))) &&
                       (SelectedAuthentication == null ||
                       !(SelectedAuthentication.Value == DMSProjectWise.Authentication.AALOGIN_AUTH_MODE_STS));
            }
        }

        /// <summary>
        /// Stricter than login: with DMSSharePointFactory only Legacy enables the password, so
        /// AzureAD allows a login name without a password.
        /// </summary>
        public bool PasswordFieldEnabled
        {
            get
            {
                return
                    (!SupportsAuthenticationDropDown || (SupportsAuthenticationDropDown && UseLegacyAuthentication)) &&
                    (SelectedAuthentication == null ||
                    !(SelectedAuthentication.Value == DMSProjectWise.Authentication.AALOGIN_AUTH_MODE_STS));
            }
        }

        # region Display update methods

        /// <summary>
        /// Rebuilds the site area. In preset mode the list is refilled from the last fetched array,
        /// fetching first while _setup is set, and the site becomes the entry equal to
        /// _PreferedDMSDataSource or else entry 0; with duplicates the last match wins. In text
        /// mode a typed site is kept and an empty one gets the prefix.
        /// </summary>
        private void ChangedDmsType()                               // assumes selected type index > -1. Causes UI refresh
        {
            ADMSFactory dmsFactory = SelectedDmsType as ADMSFactory;

            DmsDataSourceLabel = dmsFactory.SiteLabel + ":";
            if (dmsFactory.UsePosibleDataSources)                   // site address combobox            
            {
                // The Load button shows until a non-empty list has been fetched.
                LoadDataVisible = ((_PreferedDMSDataSourcesArray == null) || (_PreferedDMSDataSourcesArray.Length == 0));
                SiteAddressPresetChoices = true;
                DmsSources.Clear();
                // Cleared first so the site stays empty when no sources are available.
                SiteAddress = string.Empty;
                if (_setup)
                {
                    LoadDataSources();
                }
                if (_PreferedDMSDataSourcesArray != null)
                {
                    int selectedIndex = 0;
                    DmsSources.AddRange(_PreferedDMSDataSourcesArray);
                    if (!string.IsNullOrEmpty(_PreferedDMSDataSource))
                    {
                        for (int i = 0; i < DmsSources.Count; i++)
                        {
                            if (DmsSources[i] == _PreferedDMSDataSource)
                            {
                                selectedIndex = i;
                            }
                        }
                    }
                    if (DmsSources.Count > 0)
                    {
                        SiteAddress = DmsSources[selectedIndex];
                    }
                }
            }
            else                                                    // site address textbox
            {
                LoadDataVisible = false;
                SiteAddressPresetChoices = false;
                if (string.IsNullOrEmpty(SiteAddress))
                {
                    SiteAddress = SITE_PREFIX;
                }
            }
            SiteAliasVisible = dmsFactory.UseAlias;
            LibraryNameVisible = dmsFactory.UseDocLibrary;
        }

        /// <summary>
        /// Raises every property derived from the mode string, including UseGraphAPI and the custom
        /// id flags, whose getters also require AzureAD.
        /// </summary>
        private void ChangedSharepointAuthMode()
        {
            this.RaisePropertyChanged("UseAzureAD");
            this.RaisePropertyChanged("UseGraphAPI");
            this.RaisePropertyChanged("UseLegacyAuthentication");
            this.RaisePropertyChanged("LoginFieldEnabled");
            this.RaisePropertyChanged("PasswordFieldEnabled");
            this.RaisePropertyChanged("UseCustomClientId");
            this.RaisePropertyChanged("UseCustomTenantId");
        }

        private void LoadDataSources()
        {
            ADMSFactory dmsFactory = SelectedDmsType as ADMSFactory;
            // The wait cursor is held only during the fetch, and the previous override is always
            // restored. A fetch failure is reported and the earlier array is kept.
            Cursor currentCursor = Cursors.Arrow;
            // A selection that is not an ADMSFactory fetches nothing and leaves the array
            // unchanged.
            if (dmsFactory != null)
            {
                try
                {
                    currentCursor = Mouse.OverrideCursor;
                    Mouse.OverrideCursor = Cursors.Wait;
                    _PreferedDMSDataSourcesArray = dmsFactory.GetPossibleDataSources();
                }
                catch (Exception ex)
                {
                    _messageManager.DoErrorMessage(ex.Message);
                }
                finally
                {
                    Mouse.OverrideCursor = currentCursor;
                }
            }
        }

        #endregion

        public List<DropDownItem<DMSProjectWise.Authentication>> AuthenticationOptions
        {
            get { return _authenticationOptions; }
        }
        /// <summary>
        /// Choosing STS clears login and password before the notifications go out, since both
        /// fields become disabled for that option.
        /// </summary>
        public DropDownItem<DMSProjectWise.Authentication> SelectedAuthentication
        {
            get { return _selectedAuthentication; }
            set
            {
                if (_selectedAuthentication != value)
                {
                    _selectedAuthentication = value;

                    if (value != null &&
                        value.Value == DMSProjectWise.Authentication.AALOGIN_AUTH_MODE_STS)
                    {
                        LoginName = string.Empty;
                        LoginPassword = string.Empty;
                    }

                    this.RaisePropertyChanged("SelectedAuthentication");
                    this.RaisePropertyChanged("LoginFieldEnabled");
                    this.RaisePropertyChanged("PasswordFieldEnabled");
                }
            }
        }


        /// <summary>
        /// Backs the cached-login option, stored as RememberMe on DMSSharePointConfig entries.
        /// </summary>
        public bool RememberMe
        {
            get { return _cacheAzureADLogin; }
            set
            {
                if (_cacheAzureADLogin != value)
                {
                    _cacheAzureADLogin = value;
                    this.RaisePropertyChanged("RememberMe");
                }
            }
        }

        /// <summary>
        /// False for any type other than a DMSProjectWiseFactory reporting Is2023OrAfter.
        /// </summary>
        public bool IsProjectWise2023OrAfter
        {
            get
            {
                return SelectedDmsType is DMSProjectWiseFactory factory && factory != null && factory.Is2023OrAfter;
            }
        }

        /// <summary>
        /// Reads true only while AzureAD is selected, but the stored choice survives mode changes
        /// and shows again when AzureAD is picked.
        /// </summary>
        public bool UseGraphAPI
        {
            get { return _useGraphAPI && UseAzureAD; }
            set
            {
                if (_useGraphAPI != value)
                {
                    _useGraphAPI = value;
                    this.RaisePropertyChanged("UseGraphAPI");
                }
            }
        }

        public bool UseRestAPIUndoCheckout
        {
            get { return _useRestAPIUndoCheckout; }
            set
            {
                if (_useRestAPIUndoCheckout != value)
                {
                    _useRestAPIUndoCheckout = value;
                    this.RaisePropertyChanged("UseRestAPIUndoCheckout");
                    this.RaisePropertyChanged("UseRevertChangesUndoCheckout");
                }
            }
        }

        /// <summary>
        /// Inverse view of _useRestAPIUndoCheckout; the setter acts only when the new value differs
        /// from the current inverse, and it raises both names.
        /// </summary>
        public bool UseRevertChangesUndoCheckout
        {
            get { return !_useRestAPIUndoCheckout; }
            set
            {
                if (_useRestAPIUndoCheckout == value)
                {
                    _useRestAPIUndoCheckout = !value;
                    this.RaisePropertyChanged("UseRevertChangesUndoCheckout");
                    this.RaisePropertyChanged("UseRestAPIUndoCheckout");
                }
            }
        }

        /// <summary>
        /// Like UseGraphAPI, the stored flag is kept while the getter hides it outside AzureAD.
        /// </summary>
        public bool UseCustomClientId
        {
            get { return _useCustomClientId && UseAzureAD; }
            set
            {
                if (_useCustomClientId != value)
                {
                    _useCustomClientId = value;
                    this.RaisePropertyChanged("UseCustomClientId");
                }
            }
        }
        /// <summary>
        /// Copied to the config only when the stored custom client flag is on; setting it raises no
        /// change notification.
        /// </summary>
        public string CustomClientId { get; set; }

        public bool UseCustomTenantId
        {
            get { return _useCustomTenantId && UseAzureAD; }
            set
            {
                if (_useCustomTenantId != value)
                {
                    _useCustomTenantId = value;
                    this.RaisePropertyChanged("UseCustomTenantId");
                }
            }
        }
        /// <summary>
        /// Copied only when UseCustomTenantId reads true; setting it raises no change notification.
        /// </summary>
        public string CustomTenantId { get; set; }
    }
}
