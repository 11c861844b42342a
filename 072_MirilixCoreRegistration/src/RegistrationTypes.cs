namespace Mirilix.Core.Registration
{
    /// <summary>
    /// Delegate when the license status changes, the list of the event handlers that use this delegate fires when the status changes
    /// </summary>
    /// <param name="pDataLicense">(IN) the license, usually this</param>
    /// <param name="eLicenseStatus">(IN) our new license status</param>
    /// <param name="szMessage">(IN) the message, may be empty</param>
    public delegate void LicenseEventHandler ( IDataLicense pDataLicense, EnumLicenseTransitionState eLicenseStatus, string szMessage );

    /// <summary>
    /// just so we don't expose the actual Enums in the InfoGrid, the numbers are assigned to the ePRI's
    /// </summary>
    public enum ProductCodeEnum : ushort
    {
        /// <summary>
        /// The values are fixed numbers that are stored and compared, so changing one breaks
        /// existing license data; the enum is backed by ushort, so each must stay at or below
        /// 65535.
        /// </summary>
        Standard    = 0xCC, // 204
        Server      = 0x190, // 400
        ServerNode  = 0x1BC, // 444
        Pro         = 0x1F9, // 505
        Extreme     = 0x172, // 370
        Studio      = 0x258, // 600
        Mac         = 0x327, // 807
        Math        = 0x328, // 808
        Reader      = 0x329, // 809
        PlumsailForRevit,
        StudioSolo,
        Revu,
        SubProductNavisworksDisplay,
        SubProductNavisworksPlugin,
        SubProductNavisworksOSX,
        PDF3D_2020,
        Revu20ProAddinPublic,
        RevuAutoCAD,
    }

    /// <summary>
    /// Licence types
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// None is -1 so the remaining members start at 0; inserting or reordering members shifts
        /// every stored or compared value after it.
        /// </summary>
        None = -1,
        Regular,
        Site,
        /// <summary>
        /// Floating and local licenses both report EL_Managed, so this value alone does not tell
        /// them apart.
        /// </summary>
        EL_Managed, // this includes the floating / local licenses
        EL_Saved,
        Open,
        Universal
    }

    /// <summary>
    /// Transition states passed to LicenseEventHandler; the first members mirror
    /// EnumFloatLicenseStatus by name and position, so keep the two in step when adding members.
    /// </summary>
    public enum EnumLicenseTransitionState
    {
        Unknown,            // license state unknown
        Registered,         // license registration
        Unregistered,       // license unregistered
        Connected,          // connected to the server
        Verified,           // floating license verified (PING dialog comes up)
        NotVerified,        // floating license not verified (PING fail dialog)
        Offline,            // application is in offline mode
        OfflineTimedout,    // application has timed out
        Revoked,            // license has been revoked
        TrialExpired,       // license trial expired
        Ready,              // read by PingCommandStatus.IsOK (Data.cs); nothing stores it
    }

    /// <summary>
    /// Floating license are currently in one of these states 
    /// </summary>
    public enum EnumFloatLicenseStatus
    {
        Unknown,
        Registered,
        Unregistered,
        Connected,
        Verified,
        NotVerified,
        Offline,
        /// <summary>
        /// Named Revoke here but Revoked in EnumLicenseTransitionState; any mapping between the two
        /// enums must handle the name difference.
        /// </summary>
        Revoke          // license have been revoked
    }

    /// <summary>
    /// Says where a floating license check is made from.
    /// </summary>
    public enum EnumFloatingLicenseContext
    {
        eStartup, // when the application launches
        eRegistration, // when the VerifyNow dialog appears
        eRuntime, // during runtime, not used currently
        ePlugins,
        eInvalid, // no context set yet
    }

    /// <summary>
    /// The kind of application that uses the registration
    /// </summary>
    public enum ApplicationContextType
    {
        eAppUnknown,
        eAppRevu,
        eAppAdminUser,
        eAppPlugin,
        eAppScript,
        eAppStamp,
        eAppOther,
        eAppStapler,
        eAppMac,
        Automatic,
        MirilixViewerWorkstationActiveX,
        ViewerWorkstationPlugin,
    }

    /// <summary>
    /// Toolkit-neutral dialog result, so these contracts can report button choices without
    /// returning a Windows Forms DialogResult.
    /// </summary>
    public enum BBRegDialogResult { None, OK, Cancel, Abort, Retry, Ignore, Yes, No }
}
