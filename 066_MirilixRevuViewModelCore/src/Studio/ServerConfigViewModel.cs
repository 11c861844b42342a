/*
 * Menu entry for one server, identified by its URL, with a checkmark icon while active, two
 * commands gated by the studio access entitlement, and a switch that hands the server URL to the
 * caller's command. Display text comes in two shapes. Text joins name and URL in one string, while
 * PrimaryText and AdditionalText split them for layouts that show them apart. Entitlement changes
 * re-query both commands, and an absent entitlement service leaves them enabled.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Client.SDK.ServerManagement;
using JetBrains.Annotations;

namespace Mirilix.Revu.ViewModel.Core.Studio;
using EventArgs = System.EventArgs;

public class ServerConfigViewModel : MenuItemViewModel
{
    #region Private variables

    private readonly IAsyncCommand _externalSwitchServerCommand;
    private bool _isActiveServer;

    #endregion

    #region Constructor

    public ServerConfigViewModel(ServerConfig serverConfig, IAsyncCommand externalSwitchServerCommand, bool isActive = false)
        : base(null, null, null, null, null, visible: true, isEnabled: true, false, false, null, null)
    {
        if (serverConfig == null)
            throw new ArgumentNullException(nameof(serverConfig));

        ServerConfig = serverConfig;
        this._externalSwitchServerCommand = externalSwitchServerCommand;
        SwitchServerCommand = new RelayCommandAsync<object>(this.SwitchServerCommandExecute, this.SwitchServerCommandCanExecute);
        Command = new RelayCommand<object>(this.CommandExecute, this.CommandCanExecute);
        // Example: name Main with URL u gives "Main (u)"; an empty or whitespace-only name gives
        // just u.
        Text = ServerUrlWithRegionName;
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

    public ServerConfig ServerConfig { get; private set; }

    public String ServerUrl => ServerConfig.ServerUrl;

    public String ServerUrlWithRegionName => !string.IsNullOrWhiteSpace(ServerConfig.ServerName) ? $"{ServerConfig.ServerName} ({ServerUrl})" : ServerUrl;

    public IAsyncCommand SwitchServerCommand { get; }

    public String PrimaryText
    {
        get
        {
            // These checks use IsNullOrEmpty, so a whitespace-only name shows here as the primary
            // text while Text falls back to the URL.
            if (!string.IsNullOrEmpty(ServerConfig.ServerName))
                return ServerConfig.ServerName;

            return ServerUrl;
        }
    }
    public String AdditionalText
    {
        get
        {
            // Pairs with PrimaryText: with a name this holds the URL in parentheses; without one
            // the URL is already primary and this stays empty.
            if (!string.IsNullOrEmpty(ServerConfig.ServerName))
                return $"({ServerUrl})";

            return string.Empty;
        }
    }

    public string Image
    {
        get
        {
            if (HasServerIcon)
                return ServerConfig.ServerIcon;

            // The URL must match one of the listed hosts exactly, case included, to get a flag;
            // anything else gets the generic studio image.
            switch (ServerConfig.ServerUrl)
            {
                case "studio-us.example" when !HasServerIcon:
                    return CoreLoc.Const.StrFlagUsaImage;
                case "studio-uk.example" when !HasServerIcon:
                    return CoreLoc.Const.StrFlagUkImage;
                case "studio-au.example" when !HasServerIcon:
                    return CoreLoc.Const.StrFlagAuImage;
                case "studio-de.example" when !HasServerIcon:
                    return CoreLoc.Const.StrFlagDeImage;
                case "studio-se.example" when !HasServerIcon:
                    return CoreLoc.Const.StrFlagSeImage;
                default:
                    return CoreLoc.Const.StrStudioImage;
            }
        }
    }
    public bool HasServerIcon => !string.IsNullOrEmpty(ServerConfig.ServerIcon);

    public bool IsActiveServer
    {
        get => this._isActiveServer;

        set
        {
            // An unchanged value returns early, so Icon is set only on a real change.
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
        // Passes the server URL to the external command; nothing runs if none was given.
        return this._externalSwitchServerCommand?.ExecuteAsync(this.ServerUrl);
    }

    private bool CommandCanExecute(object pObject)
    {
        return UtilitiesFactory.Worker.GetEntitlementService()?.IsFeatureEnabled("Collaboration.StudioAccess") ?? true;
    }

    private void CommandExecute(object obj)
    {
        // Runs the same switch as SwitchServerCommand from the plain menu command.
        SwitchServerCommandExecute(obj);
    }

    [PublicAPI]
    public void UpdateServerConfig(ServerConfig primaryServerConfig)
    {
        this.ServerConfig = primaryServerConfig;
        // Text is recomputed from the new config; the active state and commands are not.
        this.Text = ServerUrlWithRegionName;
    }
    #endregion
}
