/*
 * Declares the licensing state and operations a registration exposes: registration and trial
 * checks, each with an overload taking a set of product codes, license push, revoke and trial
 * expiry, and the EL ping status with its message. Listeners learn of status changes through
 * OnLicenseStatusChange, whose handlers receive the license, the new transition state and a
 * message. An internal extension adds the licensing provider, tests for open, universal and
 * floating licenses, and floating-license status reporting.
 */
using Mirilix.Core.Logger;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Registration
{
    /// <summary>
    /// The licensing state and operations of the registration
    /// </summary>
    public interface IRegistrationModel
    {
        event LicenseEventHandler OnLicenseStatusChange;

        void DoApplicationExit ( object sender, EventArgs e );

        void ReleaseResources ();

        ILogger Logger { get; }

        bool IsRegistered ();

        bool IsRegistered ( HashSet<ProductCodeEnum> productCodes );

        bool IsRegisteredOrInTrial ();

        bool IsRegisteredOrInTrial ( HashSet<ProductCodeEnum> productCodes );

        bool HandlePerpetualLicenseComputerNameChange ( string msgComplete );

        string GetSerialNumber ();

        bool IsSnPkSameAsRegistered ( string serialNum, string ProdKey );

        bool PushLicense ();

        bool ExpireTrial ();

        ProductCodeEnum ProductCode { get; }

        bool Ping ();

        /// <summary>
        /// Its parameters match LicenseEventHandler one for one, the signature of
        /// OnLicenseStatusChange handlers.
        /// </summary>
        void DispatchLicenseStatusEvents ( IDataLicense pDataLicense, EnumLicenseTransitionState eLicenseStatus, string szMessage );

        bool RevokeLicense ( object oObjectForLock, IDataLicense pDataLicense );

        bool CheckAndDoRevoke ();

        void FloatingLicenseRelease ();

        bool IsELPingOK { get; set; }

        bool IsELPingPending { get; set; }

        bool IsELPingRevoked { get; }

        void ELPingResetStatus ();

        void ELPingSetStatus ( string serialNum, EnumLicenseTransitionState licenseState, string message );

        string ELPingMessage { get; }

        LicenseType GetLicenseTypeFromSerial ( string serialNum );

        void TurnOnRegMutexes ();
    }

    internal interface IRegistrationInternal : IRegistrationModel
    {
        Mirilix.Licensing.Client.IProvider LicensingProvider { get; }

        bool IsLicenseOpenLicense ( IDataLicense pDatalicense );

        bool IsLicenseUniversalLicense ( IDataLicense pDataLicense );

        bool IsLicenseFloating ( IDataLicense pDataLicense );

        string GetFloatingLicenseStatusDescription ( EnumFloatLicenseStatus LicenseStatus );

        /// <summary>
        /// Lic2Reg defaults to null, so callers may pass only the license and the floating status.
        /// </summary>
        void SendFLStatusChangeEvents ( IDataLicense pDatalicense, EnumFloatLicenseStatus floatLicenseStatus, LicenseInfo2Register Lic2Reg = null );
    }
}
