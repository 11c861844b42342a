using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mirilix.Core.Registration
{
    /// <summary>
    /// Administrative operations kept apart from the user-facing IRegistration contract.
    /// </summary>
    public interface IRegistrationAdmin
    {
        Task SendBootPing();

        /// <summary>
        /// Derives a product code from the version, serial number and product key; the result is an
        /// int, while ProductCodeEnum values are ushort.
        /// </summary>
        int CalculateProductCode(
            int pVersion,
            string pSerialNumber,
            string pProductKey );

        /// <summary>
        /// Updates the licensing model based on the data provided from the data licensing file
        /// </summary>
        /// <param name="licenseData">The license data utilized within the process of licensing Mirilix products</param>
        /// <param name="revuYear">The revu year / version of the product being licensed</param>
        /// <param name="majorVersion">The major version of the product. Example: Revu 2016.x / 2017.x</param>
        /// <param name="minorVersion">The minor version of the product. Such as 17.2.x</param>
        /// <param name="patchNumber">The patch number for the product. Example 17.2.1 (1 is the patch number)</param>
        /// <param name="trialDays">The number of trial days a product should be evaluated till when not licensed or incorrectly licensed.</param>
        /// <returns>true is returned showing if the type was updated correctly (only occurs when an error within the process happened).</returns>
        bool MergeLicenseData(
            byte[] licenseData,
            string revuYear,
            ushort majorVersion,
            ushort minorVersion,
            ushort patchNumber,
            int trialDays);
    }

    /// <summary>
    /// Entry point for registration dialogs and flows; owner windows are typed as object so callers
    /// need not depend on a given UI toolkit.
    /// </summary>
    public interface IRegistration
    {
        ILogger Logger { get; }
        /// <summary>
        /// Unlike IUIMsgBox.MsgBox, this adds showHelp, which defaults to true, so a help option is
        /// offered unless the caller turns it off.
        /// </summary>
        BBRegDialogResult MsgBox(
            object pOwnerWindow,
            string strMsg,
            IUIMsgBoxEnums.MSGBOX_BUTTONS buttons = IUIMsgBoxEnums.MSGBOX_BUTTONS.OK,
            IUIMsgBoxEnums.MSGBOX_ICON icon = IUIMsgBoxEnums.MSGBOX_ICON.NONE,
            int iHelpID = 10,
            bool showHelp = true );

        /// <summary>
        /// Check to see if registration dialogs should be displayed
        /// Show the dialogs if necessary
        /// </summary>
        /// <param name="pOwnerWindow">(IN)Window to be parent of the registration dialogs</param>
        /// <param name="pOpening">(IN)TRUE if this is during startup, else FALSE</param>
        /// <param name="pForceDisplay">(IN)TRUE to force display of dialogs even if they are set to not show</param>
        /// <param name="szApplicationName">(IN)Application Name</param>
        /// <param name="AppType">(IN)Application Type</param>
        /// <param name="msgComplete">The message to display upon completion of registration</param>
        /// <returns></returns>
        bool ShowInProcess ( object pOwnerWindow, bool pOpening, bool pForceDisplay, string szApplicationName,  ApplicationContextType AppType, string msgComplete );

        /// <summary>
        /// Unregisters the license
        /// </summary>
        /// <param name="pOwnerWindow"></param>
        /// <param name="pStopUnregisterOnAbort"></param>
        /// <param name="msgComplete"></param>
        /// <returns></returns>
        bool Unregister ( object pOwnerWindow, bool pStopUnregisterOnAbort, string msgComplete );

        /// <summary>
        /// Unregisters the license
        /// </summary>
        /// <param name="pOwner"></param>
        /// <param name="pDataLicense"></param>
        /// <param name="pStopUnregisterOnAbort"></param>
        /// <param name="pVisible"></param>
        /// <param name="pShowErrors"></param>
        /// <param name="msgComplete"></param>
        /// <param name="notify"></param>
        /// <returns></returns>
        BBRegDialogResult PerformUnregister ( object pOwner, IDataLicense pDataLicense, bool pStopUnregisterOnAbort, bool pVisible, bool pShowErrors, string msgComplete, bool notify = true );

        /// <summary>
        /// States that the we need to check for an update
        /// </summary>
        /// <param name="pOwnerWindow">(IN) the parent window</param>
        /// <param name="msgComplete"></param>
        /// <returns></returns>
        bool UpdateVersion ( object pOwnerWindow, string msgComplete );

        /// <summary>
        /// Silently unregisters a license
        /// </summary>
        /// <param name="pOwnerWindow"></param>
        /// <param name="msgComplete"></param>
        /// <param name="notify"></param>
        /// <returns></returns>
        bool UnregisterSilent ( object pOwnerWindow, string msgComplete, bool notify = true );

        /// <summary>
        /// Silently registers a license
        /// </summary>
        /// <param name="pOwnerWindow"></param>
        /// <param name="pSerialNumber"></param>
        /// <param name="pProductKey"></param>
        /// <param name="pAuthorize"></param>
        /// <param name="language"></param>
        /// <param name="reregister"></param>
        /// <param name="visible"></param>
        /// <returns></returns>
        bool RegisterSilentCodes ( object pOwnerWindow, string pSerialNumber, string pProductKey, bool pAuthorize, string language, bool reregister, bool visible = true );

        /// <summary>
        /// Performs a FL check and aquires a floating license if one is not already acquired
        /// </summary>
        /// <param name="szApplicationName">(IN)Application Name</param>
        /// <param name="AppType">(IN)Application Type</param>
        /// <returns></returns>
        bool CheckAndAcquireFloatingLicenses ( string szApplicationName, ApplicationContextType AppType );

        /// <summary>
        /// Check the floating license status and display all floating licensing UI
        /// messages accordingly
        /// </summary>
        /// <param name="bDisplayMessages">Display FLM messages if any</param>
        /// <param name="bSuppressPassiveMessages">Suppress all passives FLM messages</param>
        /// <returns></returns>
        bool CheckFLStatAndDisplayMessages ( bool bDisplayMessages = true, bool bSuppressPassiveMessages = false );

        /// <summary>
        /// Reports completion through msgComplete and returns nothing, so callers learn the outcome
        /// through license status events or the model.
        /// </summary>
        void FloatingLicenseCheck ( object pOwnerWindow, string msgComplete );

        /// <summary>
        /// Read-only; callers can query this setting but not change it through this interface.
        /// </summary>
        bool isULLoginDefault{ get; }

        /// <summary>
        /// Settable, so the computer name shown in the registration dialog can be set before the
        /// dialog is displayed.
        /// </summary>
        string RegistrationDialogComputerName { get; set; }

        /// <summary>
        /// State go through some steps, during which it pops up registration web pages.  if this registration process succeeds . it returns TRUE
        /// </summary>
        /// <param name="pOwnerWindow">(IN) the parent window</param>
        /// <param name="pLicense">(IN) the license</param>
        /// <param name="pShowErrors"></param>
        /// <param name="language"></param>
        /// <param name="visible"></param>
        BBRegDialogResult DoWebAuthorization ( object pOwnerWindow, IDataLicense pLicense, bool pShowErrors, string language, bool visible = true );

        /// <summary>
        /// Takes no arguments and returns nothing, so any delayed license update it performs is not
        /// reported to the caller.
        /// </summary>
        void CheckDoDelayUpdateLicense ();

        /// <summary>
        /// Replaces the logger after construction; the Logger property returns whichever logger was
        /// set last.
        /// </summary>
        void SetLog(ILogger logger );

        /// <summary>
        /// The model carries the license state and events; this interface adds the UI flows on top
        /// of it.
        /// </summary>
        IRegistrationModel Model { get; }

        bool IsBeta { get; }
    }
}
