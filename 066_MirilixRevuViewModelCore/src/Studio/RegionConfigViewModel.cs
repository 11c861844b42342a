/*
 * Menu entry for one server region, whose text is the region name and whose icon is a checkmark
 * while it is the active server. Both its commands pass the region's discovery address to the
 * switch command supplied by the caller. Both are enabled only when the entitlement service
 * reports the studio access feature, or when no service exists. Entitlement changes re-query both
 * commands so the menu refreshes.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using JetBrains.Annotations;

namespace Mirilix.Revu.ViewModel.Core.Studio;
using EventArgs = System.EventArgs;

public class RegionConfigViewModel : MenuItemViewModel
{
    #region Private variables

    private readonly IAsyncCommand _externalSwitchServerCommand;
    private bool _isActiveServer;

    #endregion

    #region Constructor

    public RegionConfigViewModel(IRegionConfig regionConfig, IAsyncCommand externalSwitchServerCommand, bool isActive)
        : base(null, null, null, null, null, visible: true, isEnabled: true, false, false, null, null)
    {
        if (regionConfig == null)
            throw new ArgumentNullException(nameof(regionConfig));

        this.RegionConfig = regionConfig;
        this._externalSwitchServerCommand = externalSwitchServerCommand;
        SwitchServerCommand = new RelayCommandAsync<object>(this.SwitchServerCommandExecute, this.SwitchServerCommandCanExecute);
        Command = new RelayCommand<object>(this.CommandExecute, this.CommandCanExecute);
        // Text is copied once from the region name; UpdateServerConfig is the only place that
        // copies it again.
        Text = RegionName;
        // The field starts false, so passing false returns early from the setter and leaves Icon
        // untouched.
        IsActiveServer = isActive;
        var entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
        if (entitlementService != null)
            entitlementService.EntitlementChanged += this.Entitlement_EntitlementChanged;
    }

    #endregion

    #region Event handlers

    private void Entitlement_EntitlementChanged(object sender, EventArgs e)
    {
        this.Command.RaiseCanExecuteChanged();
        this.SwitchServerCommand.RaiseCanExecuteChanged();
    }

    #endregion

    #region Public properties

    public IRegionConfig RegionConfig { get; private set; }

    public string RegionName => this.RegionConfig.RegionName;

    public string TokenRegion => this.RegionConfig.TokenRegion;

    public IAsyncCommand SwitchServerCommand { get; }

    public String PrimaryText => RegionConfig.RegionName;

    /// <summary>
    /// A configured icon takes priority; otherwise the token region picks a flag image, and any
    /// unlisted region gets a fixed default image name.
    /// </summary>
    public string Image => HasServerIcon ? this.RegionConfig.RegionIcon :
                               TokenRegion switch
                               {
                                   "Production-US" when !HasServerIcon => CoreLoc.Const.StrFlagUsaImage,
                                   "Production-UK" when !HasServerIcon => CoreLoc.Const.StrFlagUkImage,
                                   "Production-AS2" when !HasServerIcon => CoreLoc.Const.StrFlagAuImage,
                                   "Production-EC1" when !HasServerIcon => CoreLoc.Const.StrFlagDeImage,
                                   "Production-EN1" when !HasServerIcon => CoreLoc.Const.StrFlagSeImage,
                                   _ => "StudioLightThemeImage"
                               };
    public bool HasServerIcon => !string.IsNullOrEmpty(RegionConfig.RegionIcon);

    public bool IsActiveServer
    {
        get => this._isActiveServer;

        set
        {
            if(this._isActiveServer == value)
            {
                return;
            }

            this._isActiveServer = value;
            this.Icon = this._isActiveServer ? CoreLoc.Const.StrCheckmarkImage : null;
        }
    }
    #endregion

    #region Private methods

    private bool SwitchServerCommandCanExecute(object pObject)
    {
        // A missing entitlement service yields null, which counts as enabled.
        return UtilitiesFactory.Worker.GetEntitlementService()?.IsFeatureEnabled("Collaboration.StudioAccess") ?? true;
    }

    private Task SwitchServerCommandExecute(object arg)
    {
        // Nothing runs when no external command was given.
        return this._externalSwitchServerCommand?.ExecuteAsync(this.RegionConfig.DiscoveryAddress);
    }

    private bool CommandCanExecute(object pObject)
    {
        return UtilitiesFactory.Worker.GetEntitlementService()?.IsFeatureEnabled("Collaboration.StudioAccess") ?? true;
    }

    private void CommandExecute(object obj)
    {
        // Runs the same switch as SwitchServerCommand, so the menu item's own Command acts like
        // the async one.
        SwitchServerCommandExecute(obj);
    }

    [PublicAPI]
    public void UpdateServerConfig(IRegionConfig primaryServerConfig)
    {
        // Replaces the config and refreshes Text; IsActiveServer and the commands are left as they
        // were.
        this.RegionConfig = primaryServerConfig;
        this.Text = RegionName;
    }
    #endregion
}
