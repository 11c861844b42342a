/*
 * Backs the file-manager preferences panel, which covers recent-file options, the DMS connection
 * list and SharePoint defaults. At construction, LoadSettings copies stored values from
 * APreferences.Keg and WinPreferences.Keg into properties and private _temp fields. The panel
 * edits only those copies, and UpdateSettings writes them back. Adding, deleting, logging in or
 * out of a DMS connection and clearing recent history act at once and do not wait for
 * UpdateSettings. Changing SelectedDMS, or a state update from the DMS manager, runs
 * SelectedDMSChanged, which recomputes four enabled flags whose setters refresh the matching
 * commands' can-execute state.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using Mirilix.Revu;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static DradeZa.APreferences;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
  using Redline = Mirilix.Framework.Redline;

  public class PreferencePanelFileManagerViewModel : WindowViewModel
  {
    /// <summary>
    /// Shared by every instance. LoadSettings and UpdateSettings map between the stored
    /// RecentFileMaxDays value and these entries, so each value the preference can hold must appear
    /// exactly once here, or the Single lookup in LoadSettings throws.
    /// </summary>
    private static readonly IEnumerable<DropDownItem<RecentFileMaxDaysEnum>> _recentMaxDays = (IEnumerable<DropDownItem<RecentFileMaxDaysEnum>>) new List<DropDownItem<RecentFileMaxDaysEnum>>()
    {
      new DropDownItem<RecentFileMaxDaysEnum>(RecentFileMaxDaysEnum._30Days, CoreLoc.Translated.Str30Days),
      new DropDownItem<RecentFileMaxDaysEnum>(RecentFileMaxDaysEnum._60Days, CoreLoc.Translated.Str60Days),
      new DropDownItem<RecentFileMaxDaysEnum>(RecentFileMaxDaysEnum._90Days, CoreLoc.Translated.Str90Days),
      new DropDownItem<RecentFileMaxDaysEnum>(RecentFileMaxDaysEnum._120Days, CoreLoc.Translated.Str120Days),
      new DropDownItem<RecentFileMaxDaysEnum>(RecentFileMaxDaysEnum._365Days, CoreLoc.Translated.Str1Year),
      new DropDownItem<RecentFileMaxDaysEnum>(RecentFileMaxDaysEnum.Forever, CoreLoc.Translated.StrForever)
    };
    /// <summary>
    /// Working copies of the SharePoint preferences. OpenSharePointOptions reads and replaces them,
    /// and only UpdateSettings writes them to APreferences.Keg.
    /// </summary>
    private bool _tempSharePointPromptForCheckin;
    private bool _tempSharePointUseDefaultCredentials;
    private bool _tempSharePointPromptForCheckoutFromIE;
    private bool _tempSharePointStoreLastAccessedFolder;
    private bool _tempSharePointTestIfSharePoint;
    private bool _tempSharePointAdvancedTestIfSharePoint;
    private bool _tempSharePointCacheFilesLocally;
    private bool _tempSharePointUseExistingCookies;
    private DMSSharePointConfig.SharePointAuthMode _tempSharePointDefaultAuthMode;
    private bool _showPreviewEnabled;
    private bool _recentMaxCountEnabled;
    private bool _recentMaxDaysEnabled;
    private bool _clearRecentEnabled;
    /// <summary>
    /// Backing fields for the DMS command flags. They are changed only through the private
    /// properties below, so every change reaches the command's CanExecuteChanged.
    /// </summary>
    private bool _dMSEditEnabled;
    private bool _dMSDeleteEnabled;
    private bool _dMSLoginEnabled;
    private bool _dDMSLogoutEnabled;
    private bool _enableRecents;
    protected readonly Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics;
    private readonly IWinDMSManager _dmsManager;
    private ADMSConfig _selectedDMS;

    /// <summary>
    /// The commands must exist before any DMS flag setter runs, because those setters call
    /// RaiseCanExecuteChanged on them. The state-update handler is attached last, after
    /// LoadSettings has filled DMSConfigs.
    /// </summary>
    public PreferencePanelFileManagerViewModel(IWinDMSManager dmsManager)
    {
      this._dmsManager = dmsManager;
      this.OpenSharePointOptionsCommand = new Mirilix.Core.Utilities.Eventing.RelayCommand<object>((Action<object>) (a => this.OpenSharePointOptions()), (Predicate<object>) null);
      this.ClearRecentCommand = new Mirilix.Core.Utilities.Eventing.RelayCommand<object>((Action<object>) (a => this.ClearRecent()), (Predicate<object>) null);
      this.DMSAddCommand = new Mirilix.Core.Utilities.Eventing.RelayCommand<object>((Action<object>) (a => this.AddDMS()), (Predicate<object>) null);
      // Edit, delete, login and logout each combine a selection check with a flag kept by
      // SelectedDMSChanged. Delete and logout use the async command type.
      this.DMSEditCommand = new Mirilix.Core.Utilities.Eventing.RelayCommand<object>((Action<object>) (a => this.EditDMS()), (Predicate<object>) (s => this.CanEditDMS()));
      this.DMSDeleteCommand = new Mirilix.Core.Utilities.Eventing.RelayCommandAsync<object>(async a => await this.DeleteDMS(), s => this.CanDeleteDMS());
      this.DMSLoginCommand = new Mirilix.Core.Utilities.Eventing.RelayCommand<object>((Action<object>) (a => this.LoginDMS()), (Predicate<object>) (s => this.CanLoginDMS()));
      this.DMSLogoutCommand = new Mirilix.Core.Utilities.Eventing.RelayCommandAsync<object>(async a => await this.LogoutDMS(), s => this.CanLogoutDMS());
      // _analytics may be null when no utilities worker is registered; the EventTrack calls below
      // are skipped in that case.
      this._analytics = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetAnalytics();
      this.LoadSettings();
      this._dmsManager.OnDMSStateUpdate += new HandlerADMS(this.ADMS_OnADMSStateUpdate);
    }

    /// <summary>
    /// Raises CanExecuteChanged only on a real change, so the bound control requeries CanEditDMS.
    /// The other three flag properties follow the same pattern for their own commands.
    /// </summary>
    private bool DMSEditEnabled
    {
      get => this._dMSEditEnabled;
      set
      {
        if (this._dMSEditEnabled == value)
          return;
        this._dMSEditEnabled = value;
        this.DMSEditCommand.RaiseCanExecuteChanged();
      }
    }

    private bool DMSDeleteEnabled
    {
      get => this._dMSDeleteEnabled;
      set
      {
        if (this._dMSDeleteEnabled == value)
          return;
        this._dMSDeleteEnabled = value;
        this.DMSDeleteCommand.RaiseCanExecuteChanged();
      }
    }

    private bool DMSLoginEnabled
    {
      get => this._dMSLoginEnabled;
      set
      {
        if (this._dMSLoginEnabled == value)
          return;
        this._dMSLoginEnabled = value;
        this.DMSLoginCommand.RaiseCanExecuteChanged();
      }
    }

    private bool DMSLogoutEnabled
    {
      get => this._dDMSLogoutEnabled;
      set
      {
        if (this._dDMSLogoutEnabled == value)
          return;
        this._dDMSLogoutEnabled = value;
        this.DMSLogoutCommand.RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    /// Runs once, from the constructor, so DMSConfigs is empty when AddRange fills it.
    /// </summary>
    private void LoadSettings()
    {
      // Set first because its setter drives the four recent-file enabled flags. For example, a
      // stored false leaves _enableRecents unchanged at false, the setter returns early, and the
      // flags keep their default false.
      this.EnableRecents = APreferences.Keg.RecentFileEnable;
      this.ShowPreview = APreferences.Keg.RecentFileShowPreview;
      this.RecentMaxCount = APreferences.Keg.RecentFileMaxCount;
      // Single needs exactly one entry in _recentMaxDays whose Value equals the stored setting.
      this.SelectedRecentMaxDays = this.RecentMaxDays.Single<DropDownItem<RecentFileMaxDaysEnum>>((Func<DropDownItem<RecentFileMaxDaysEnum>, bool>) (rmd => rmd.Value == APreferences.Keg.RecentFileMaxDays));
      this.DMSToolbarIntegrationOnly = APreferences.Keg.DMSToolbarIntegrationOnly;
      this.DMSShowSelectionDialog = APreferences.Keg.DMSShowSelectionDialog;
      this.SetsBatchCheckin = WinPreferences.Keg.PageSetEnableBatchCheckin;
      this._tempSharePointPromptForCheckin = APreferences.Keg.DMSPromptForCheckinComments;
      this._tempSharePointUseDefaultCredentials = APreferences.Keg.DMSUseDefaultCredentials;
      this._tempSharePointPromptForCheckoutFromIE = APreferences.Keg.DMSPromptForCheckoutFromIE;
      this._tempSharePointStoreLastAccessedFolder = APreferences.Keg.DMSStoreLastAccessedFolder;
      this._tempSharePointTestIfSharePoint = APreferences.Keg.DMSTestIfSharePointPath;
      this._tempSharePointAdvancedTestIfSharePoint = APreferences.Keg.DMSAdvancedTestIfSharePointPath;
      this._tempSharePointCacheFilesLocally = APreferences.Keg.DMSCacheSharePointFiles;
      this._tempSharePointUseExistingCookies = APreferences.Keg.DMSSharePointUseExistingCookies;
      // Converts between two different enum types by underlying value. UpdateSettings applies the
      // reverse cast, so the two enums must keep matching values.
      this._tempSharePointDefaultAuthMode = (DMSSharePointConfig.SharePointAuthMode)APreferences.Keg.DMSSharePointNewConnectionAuthMode;
      // The manager's items are reset before its configs are copied.
      this._dmsManager.ResetADMSItems();
      // The list is copied so that RemoveAll filters only the copy, not the manager's ADMSConfigs.
      // Studio project configs are left out of the panel list.
      List<ADMSConfig> admsConfigList = new List<ADMSConfig>((IEnumerable<ADMSConfig>) this._dmsManager.ADMSConfigs);
      admsConfigList.RemoveAll((Predicate<ADMSConfig>) (p => p is DMSStudioProjectConfig));
      this.DMSConfigs.AddRange((IEnumerable<ADMSConfig>) admsConfigList.ToArray());
    }

    /// <summary>
    /// Called only from UpdateSettings, and only when the toolbar-integration value differs from
    /// the stored one. It records the new state.
    /// </summary>
    private void TrackAnalyticsEventToolbarIntegration()
    {
      if (this.DMSToolbarIntegrationOnly)
        this._analytics?.EventTrack((Enum) AnalyticsCategory.Workflow, "ToolbarIntegrationOnlyChecked");
      else
        this._analytics?.EventTrack((Enum) AnalyticsCategory.Workflow, "ToolbarIntegrationOnlyUnchecked");
    }

    /// <summary>
    /// The dialog is seeded from the _temp fields. Only an OK result copies its values back, and
    /// any other result leaves the working copies as they were. Nothing is written to preferences
    /// here.
    /// </summary>
    private void OpenSharePointOptions()
    {
      DialogSharePointPreferencesViewModel sharePointPreferences = new DialogSharePointPreferencesViewModel();
      sharePointPreferences.PromptCheckinComments = this._tempSharePointPromptForCheckin;
      sharePointPreferences.UseDefaultCredentials = this._tempSharePointUseDefaultCredentials;
      sharePointPreferences.PromptCheckoutIE = this._tempSharePointPromptForCheckoutFromIE;
      sharePointPreferences.StoreLastAccessedFolder = this._tempSharePointStoreLastAccessedFolder;
      sharePointPreferences.TestIfSharePoint = this._tempSharePointTestIfSharePoint;
      sharePointPreferences.AdvancedTestIfSharePoint = this._tempSharePointAdvancedTestIfSharePoint;
      sharePointPreferences.CacheSharePointFiles = this._tempSharePointCacheFilesLocally;
      sharePointPreferences.UseExistingCookies = this._tempSharePointUseExistingCookies;
      sharePointPreferences.DefaultAuthMode = this._tempSharePointDefaultAuthMode;
      if (sharePointPreferences.DialogService.ShowModal((IViewModel) sharePointPreferences, (object) null) != Mirilix.Core.Utilities.GUI.BBDialogResult.OK)
        return;
      this._tempSharePointPromptForCheckin = sharePointPreferences.PromptCheckinComments;
      this._tempSharePointUseDefaultCredentials = sharePointPreferences.UseDefaultCredentials;
      this._tempSharePointPromptForCheckoutFromIE = sharePointPreferences.PromptCheckoutIE;
      this._tempSharePointStoreLastAccessedFolder = sharePointPreferences.StoreLastAccessedFolder;
      this._tempSharePointTestIfSharePoint = sharePointPreferences.TestIfSharePoint;
      this._tempSharePointAdvancedTestIfSharePoint = sharePointPreferences.AdvancedTestIfSharePoint;
      this._tempSharePointCacheFilesLocally = sharePointPreferences.CacheSharePointFiles;
      this._tempSharePointUseExistingCookies = sharePointPreferences.UseExistingCookies;
      this._tempSharePointDefaultAuthMode = sharePointPreferences.DefaultAuthMode;
    }

    /// <summary>
    /// History is cleared immediately after a Yes answer rather than at UpdateSettings. Any other
    /// answer does nothing.
    /// </summary>
    private void ClearRecent()
    {
      DialogQuestion dialogQuestion = new DialogQuestion();
      dialogQuestion.SetupQuestion(CoreLoc.Translated.StrClearRecentHistory, CoreLoc.Translated.StrAreYouSureClearRecentHistory, DialogQuestion.DialogQuestionEnum.Yes_No);
      if (dialogQuestion.ShowDialog() != DialogResult.Yes)
        return;
      Revu.Application.RecentFileManager.ClearHistory();
    }

    /// <summary>
    /// The dialog is given the current entry count of DMSConfigs. On OK the new item is added to
    /// both the manager and the panel list, keeping the two in step. The analytics events are sent
    /// only for SharePoint configs.
    /// </summary>
    private void AddDMS()
    {
      DialogEditDMSViewModel editDmsViewModel = new DialogEditDMSViewModel(this._dmsManager.MessageManager, this._dmsManager, false);
      editDmsViewModel.Add(this.DMSConfigs.Count, null, null);
      if (editDmsViewModel.DialogService.ShowModal((IViewModel) editDmsViewModel, (object) null) != Mirilix.Core.Utilities.GUI.BBDialogResult.OK)
        return;
      this._dmsManager.Add(editDmsViewModel.DMSItem);
      this.DMSConfigs.Add(editDmsViewModel.DMSItem);
      if (!(editDmsViewModel.DMSItem is DMSSharePointConfig))
        return;
      this._analytics?.EventTrack((Enum) AnalyticsCategory.Workflow, "AddSharePointSite");
      this._analytics?.EventTrack<string>((Enum) AnalyticsCategory.MyProjects, "CreateConnection", "Preferences");
    }

    /// <summary>
    /// Returns silently when nothing is selected or the connection is logged in, the same condition
    /// that clears DMSEditEnabled. The dialog result is not read, and the panel list is not changed
    /// here.
    /// </summary>
    private void EditDMS()
    {
      ADMSConfig selectedDms = this.SelectedDMS;
      if (selectedDms == null || selectedDms.DMSState == DMSState.loggedIn)
        return;
      DialogEditDMSViewModel editDmsViewModel = new DialogEditDMSViewModel(this._dmsManager.MessageManager, this._dmsManager, true);
      editDmsViewModel.Edit(selectedDms);
      editDmsViewModel.DialogService.ShowModal((IViewModel) editDmsViewModel, (object) null);
    }

    /// <summary>
    /// The prompt shows the selected item's Text and the Text of its second sub-item, and the
    /// dialog is parented to Redline.Core.ParentWindow.
    /// </summary>
    private async System.Threading.Tasks.Task DeleteDMS()
    {
      DialogQuestion dialogQuestion = new DialogQuestion();
      string message = string.Format(CoreLoc.Translated.StrAreYouSureDeleteDMS, (object) this.SelectedDMS.Text, (object) this.SelectedDMS.SubItems[1].Text);
      dialogQuestion.SetupQuestion(CoreLoc.Translated.StrDeleteDMS, message, DialogQuestion.DialogQuestionEnum.Yes_No);
      if (dialogQuestion.ShowDialog(Redline.Core.ParentWindow) != DialogResult.Yes)
        return;
      // The manager deletes first and the list entry is removed afterward; the selection is
      // captured before the await, so a later change of selection does not affect the removal.
      ADMSConfig dmsItem = this.SelectedDMS;
      await this._dmsManager.Delete(dmsItem);
      this.DMSConfigs.Remove(dmsItem);
    }

    /// <summary>
    /// Login is tried only from ready, loggedOut or error, the same states for which
    /// SelectedDMSChanged enables login. If Login() returns false, the flags stay as they were. On
    /// success the flags flip, and a SharePoint config raises its state-changed notification.
    /// </summary>
    private void LoginDMS()
    {
      ADMSConfig selectedDms = this.SelectedDMS;
      if (selectedDms == null || selectedDms.DMSState != DMSState.ready && selectedDms.DMSState != DMSState.loggedOut && selectedDms.DMSState != DMSState.error || !selectedDms.DMS.Login())
        return;
      this.DMSLoginEnabled = false;
      this.DMSLogoutEnabled = true;
      (selectedDms as DMSSharePointConfig)?.InvokeDMSStateChanged();
    }

    /// <summary>
    /// The flags are set to their logged-out values right after Logout() is called, without reading
    /// any result from it. SharePoint configs then raise their state-changed notification.
    /// </summary>
    private async System.Threading.Tasks.Task LogoutDMS()
    {
      ADMSConfig dmsItem = this.SelectedDMS;
      dmsItem.DMS.Logout();
      this.DMSLoginEnabled = true;
      this.DMSLogoutEnabled = false;
      (dmsItem as DMSSharePointConfig)?.InvokeDMSStateChanged();
    }

    /// <summary>
    /// Can-execute predicates for the four DMS commands. Each predicate requires a selection as
    /// well as its flag.
    /// </summary>
    private bool CanEditDMS() => this.SelectedDMS != null && this.DMSEditEnabled;

    private bool CanDeleteDMS() => this.SelectedDMS != null && this.DMSDeleteEnabled;

    private bool CanLoginDMS() => this.SelectedDMS != null && this.DMSLoginEnabled;

    private bool CanLogoutDMS() => this.SelectedDMS != null && this.DMSLogoutEnabled;

    /// <summary>
    /// Recomputes the four DMS flags from the selected connection's state, calling Refresh before
    /// reading the state. For example, loggedIn gives logout only, and initializing gives nothing.
    /// Error, ready or loggedOut give edit, login and delete. Start gives edit and delete without
    /// login or logout. With no selection, every flag is false.
    /// </summary>
    private void SelectedDMSChanged()
    {
      if (this.SelectedDMS != null)
      {
        ADMSConfig selectedDms1 = this.SelectedDMS;
        if (selectedDms1 != null)
        {
          selectedDms1.Refresh();
          this.DMSEditEnabled = selectedDms1.DMSState != DMSState.loggedIn && selectedDms1.DMSState != DMSState.initializing;
          switch (selectedDms1.DMSState)
          {
            case DMSState.error:
            case DMSState.ready:
            case DMSState.loggedOut:
              this.DMSLoginEnabled = true;
              this.DMSLogoutEnabled = false;
              break;
            case DMSState.start:
            case DMSState.initializing:
              this.DMSLogoutEnabled = false;
              this.DMSLoginEnabled = false;
              break;
            case DMSState.loggedIn:
              this.DMSLogoutEnabled = true;
              this.DMSLoginEnabled = false;
              break;
          }
        }
      }
      else
      {
        this.DMSEditEnabled = false;
        this.DMSLoginEnabled = false;
        this.DMSLogoutEnabled = false;
      }
      // Delete is cleared first, so it stays false when there is no selection or when the
      // refreshed state is loggedIn or initializing.
      this.DMSDeleteEnabled = false;
      if (this.SelectedDMS == null)
        return;
      ADMSConfig selectedDms2 = this.SelectedDMS;
      selectedDms2.Refresh();
      if (selectedDms2.DMSState == DMSState.loggedIn || selectedDms2.DMSState == DMSState.initializing)
        return;
      this.DMSDeleteEnabled = true;
    }

    /// <summary>
    /// Mirrors EnableRecents onto the four recent-file enabled flags. Each of those setters raises
    /// PropertyChanged only when its value actually changes.
    /// </summary>
    private void EnableRecentsChanged()
    {
      bool enableRecents = this.EnableRecents;
      this.ShowPreviewEnabled = enableRecents;
      this.RecentMaxCountEnabled = enableRecents;
      this.RecentMaxDaysEnabled = enableRecents;
      this.ClearRecentEnabled = enableRecents;
    }

    /// <summary>
    /// The list bound by the panel. AddDMS and DeleteDMS update it alongside the manager.
    /// </summary>
    public RangeObservableCollection<ADMSConfig> DMSConfigs { get; } = new RangeObservableCollection<ADMSConfig>();

    /// <summary>
    /// Writes every working value back to the preference stores, including the SharePoint _temp
    /// fields, whether or not their dialog was opened.
    /// </summary>
    public void UpdateSettings()
    {
      APreferences.Keg.RecentFileEnable = this.EnableRecents;
      APreferences.Keg.RecentFileShowPreview = this.ShowPreview;
      APreferences.Keg.RecentFileMaxCount = this.RecentMaxCount;
      // SelectedRecentMaxDays must be non-null here. LoadSettings sets it, but the public setter
      // can replace it.
      APreferences.Keg.RecentFileMaxDays = this.SelectedRecentMaxDays.Value;
      // The comparison must read the stored value before the next line overwrites it. Otherwise
      // the values would always match and the event would never be sent.
      if (APreferences.Keg.DMSToolbarIntegrationOnly != this.DMSToolbarIntegrationOnly)
        this.TrackAnalyticsEventToolbarIntegration();
      APreferences.Keg.DMSToolbarIntegrationOnly = this.DMSToolbarIntegrationOnly;
      APreferences.Keg.DMSShowSelectionDialog = this.DMSShowSelectionDialog;
      WinPreferences.Keg.PageSetEnableBatchCheckin = this.SetsBatchCheckin;
      APreferences.Keg.DMSPromptForCheckinComments = this._tempSharePointPromptForCheckin;
      APreferences.Keg.DMSUseDefaultCredentials = this._tempSharePointUseDefaultCredentials;
      APreferences.Keg.DMSPromptForCheckoutFromIE = this._tempSharePointPromptForCheckoutFromIE;
      APreferences.Keg.DMSStoreLastAccessedFolder = this._tempSharePointStoreLastAccessedFolder;
      APreferences.Keg.DMSTestIfSharePointPath = this._tempSharePointTestIfSharePoint;
      APreferences.Keg.DMSAdvancedTestIfSharePointPath = this._tempSharePointAdvancedTestIfSharePoint;
      APreferences.Keg.DMSCacheSharePointFiles = this._tempSharePointCacheFilesLocally;
      APreferences.Keg.DMSSharePointUseExistingCookies = this._tempSharePointUseExistingCookies;
      // Reverse of the cast in LoadSettings.
      APreferences.Keg.DMSSharePointNewConnectionAuthMode = (APreferences.PreferenceSharePointAuthMode)this._tempSharePointDefaultAuthMode;
    }

    /// <summary>
    /// EnableRecentsChanged runs only when the value actually changes.
    /// </summary>
    public bool EnableRecents
    {
      get => this._enableRecents;
      set
      {
        if (this._enableRecents == value)
          return;
        this._enableRecents = value;
        this.EnableRecentsChanged();
      }
    }

    public bool ShowPreview { get; set; }

    public bool DMSToolbarIntegrationOnly { get; set; }

    public bool DMSShowSelectionDialog { get; set; }

    public bool SetsBatchCheckin { get; set; }

    public int RecentMaxCount { get; set; }

    /// <summary>
    /// Read by the view to enable the preview option. It follows EnableRecents and raises
    /// PropertyChanged on change. The next three properties work the same way.
    /// </summary>
    public bool ShowPreviewEnabled
    {
      get => this._showPreviewEnabled;
      set
      {
        if (this._showPreviewEnabled == value)
          return;
        this._showPreviewEnabled = value;
        this.RaisePropertyChanged(nameof (ShowPreviewEnabled));
      }
    }

    public bool RecentMaxCountEnabled
    {
      get => this._recentMaxCountEnabled;
      set
      {
        if (this._recentMaxCountEnabled == value)
          return;
        this._recentMaxCountEnabled = value;
        this.RaisePropertyChanged(nameof (RecentMaxCountEnabled));
      }
    }

    public bool RecentMaxDaysEnabled
    {
      get => this._recentMaxDaysEnabled;
      set
      {
        if (this._recentMaxDaysEnabled == value)
          return;
        this._recentMaxDaysEnabled = value;
        this.RaisePropertyChanged(nameof (RecentMaxDaysEnabled));
      }
    }

    public bool ClearRecentEnabled
    {
      get => this._clearRecentEnabled;
      set
      {
        if (this._clearRecentEnabled == value)
          return;
        this._clearRecentEnabled = value;
        this.RaisePropertyChanged(nameof (ClearRecentEnabled));
      }
    }

    public Mirilix.Core.Utilities.Eventing.RelayCommand<object> OpenSharePointOptionsCommand { get; }

    public Mirilix.Core.Utilities.Eventing.RelayCommand<object> ClearRecentCommand { get; }

    public Mirilix.Core.Utilities.Eventing.RelayCommand<object> DMSAddCommand { get; }

    public Mirilix.Core.Utilities.Eventing.RelayCommand<object> DMSEditCommand { get; }

    public Mirilix.Core.Utilities.Eventing.RelayCommandAsync<object> DMSDeleteCommand { get; }

    public Mirilix.Core.Utilities.Eventing.RelayCommand<object> DMSLoginCommand { get; }

    public Mirilix.Core.Utilities.Eventing.RelayCommandAsync<object> DMSLogoutCommand { get; }

    /// <summary>
    /// Every instance returns the same static list, so SelectedRecentMaxDays is always one of these
    /// shared entries.
    /// </summary>
    public IEnumerable<DropDownItem<RecentFileMaxDaysEnum>> RecentMaxDays => PreferencePanelFileManagerViewModel._recentMaxDays;

    public DropDownItem<RecentFileMaxDaysEnum> SelectedRecentMaxDays { get; set; }

    /// <summary>
    /// Compares by reference, so reselecting the same config does not recompute the flags.
    /// </summary>
    public ADMSConfig SelectedDMS
    {
      get => this._selectedDMS;
      set
      {
        if (this._selectedDMS == value)
          return;
        this._selectedDMS = value;
        this.SelectedDMSChanged();
      }
    }

    private void ADMS_OnADMSStateUpdate(ADMS pDMS)
    {
      // When called off the UI thread, the handler re-posts itself through the invoker and
      // returns; the re-posted call then finds InvokeRequired false and refreshes the button states.
      if (Revu.Application.GetInvoker().InvokeRequired)
      {
        Revu.Application.GetInvoker().BeginInvoke((Delegate) new HandlerADMS(this.ADMS_OnADMSStateUpdate), (object) pDMS);
        return;
      }
      this.SelectedDMSChanged();
    }
  }
}
