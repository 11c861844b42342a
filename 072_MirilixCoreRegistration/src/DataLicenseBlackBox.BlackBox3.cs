using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Brand;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Registration
{
    /// <summary>
    /// The values are not contiguous, since 4 is unused; compare against named members, not ordinal
    /// positions.
    /// </summary>
    public enum DataLicenseScreens
    {
        REGISTRATION = 1,
        AUTHORIZATION = 2,
        MANUAL_AUTH = 3,
        FINISH_REG = 5,
        WEB_AUTH = 6,
        Registration = 7,
        License = 8,
        MainMain = 9,
        Authorized = 10,
        Manual = 11,
        MainCompany = 12,
        MainAuthNew = 13,
    }

    /// <summary>
    /// Error codes of the license data
    /// </summary>
    public enum DataLicenseErrorCodes
    {
        /// <summary>
        /// NoError is 0, so a default or cleared error code reads as NoError.
        /// </summary>
        NoError,
        InvalidFileVersion,
        InvalidChecksum,
        InvalidRegKey,
        InvalidRegUserPrivileges,
        InvalidLicenseVersion,
        InvalidLicenseProdCode,
    }

    /// <summary>
    /// Use this object for all your license needs
    /// If you have mulitple objects you might cause dead locks to occur, just create one and stick with it, repeat: ONE is the magic number
    /// Allows to test certain secure data
    /// </summary>
    public interface IDataLicense
    {
        #region Properties

        /// <summary>
        /// Returns the 24 char license key (computer ID)
        /// </summary>
        string ComputerKey { get; }

        /// <summary>
        /// Returns the 16 char license ID (version ID)
        /// </summary>
        string ComputerID { get; }

        /// <summary>
        /// Returns license product key in 5 4 4 4 4 3 format
        /// </summary>
        string ProductKeyFormatted { get; }

        /// <summary>
        /// The last DataLicenseErrorCodes error code that occured
        /// </summary>
        DataLicenseErrorCodes LastErrorCode { set; get; }

        /// <summary>
        /// Clears the last error code
        /// </summary>
        void ClearErrorCode ();

        /// <summary>
        /// The Product code licensed, for AppTest.exe (returns ePRI_UnitTest)
        /// </summary>
        ProductCodeEnum ProductCode { get; }

        /// <summary>
        /// Gets the authorized (registered) licensed user
        /// </summary>
        string Authorized { get; }

        /// <summary>
        /// Gets the current serial number
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// The LicenseType
        /// </summary>
        LicenseType LicenseType { get; }

        /// <summary>
        /// How many uses remain
        /// </summary>
        int TrialRemainingUses { get; }

        /// <summary>
        /// Gets or sets the current registration status
        /// </summary>
        string Registered { get; set; }
        #endregion

        /// <summary>
        /// IsSiteLic takes no arguments; CheckSiteLic is the method that checks the license status
        /// on a website.
        /// </summary>
        bool IsSiteLic ();

        /// <summary>
        /// 在一个网站上检查这个许可证的状态。返回TRUE，这样我们可以继续使用它。返回FALSE
        /// 我们将限制使用它。
        /// </summary>
        bool CheckSiteLic ();

        /// <summary>
        /// 检查是否始终被授权，必要时点击网站
        /// </summary>
        /// <param name="pRollDice"></param>
        string IsTempAuthorized (bool pRollDice);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="computerKey">Just the first 16 characters of the COMPUTER_KEY field in the licensing spreadsheet</param>
        /// <param name="computerName">A name that will be returned with PrintSignature() and DecodeSignature()</param>
        /// <returns></returns>
        bool AuthorizeKeys ( string computerKey, string computerName );

        /// <summary>
        /// Early registration process requires this 
        /// </summary>
        /// <param name="pComputerKey"></param>
        /// <returns></returns>
        bool CheckUnregKey ( string pComputerKey );

        /// <summary>
        /// Registers the license online via a number provided by sales
        /// </summary>
        /// <param name="pSerialNumber">(IN) Serial number, dashes optional</param>
        /// <param name="pPart1">(IN) ascii 1st Product Key part provided by BB, 5 first chars of full key</param>
        /// <param name="pPart2">(IN) ascii 2nd Product Key part provided by BB, 11 last chars of full key</param>
        /// <param name="licenseType">The type of license for validation members that are usable on both sides of the interface</param>
        /// <returns>TRUE if this was a valid combination</returns>
        bool RegisterKeys ( string pSerialNumber, string pPart1, string pPart2, LicenseType licenseType );

        /// <summary>
        /// Takes no arguments and returns nothing, so a caller gets no success result from this
        /// method; use Registered or LastErrorCode afterwards.
        /// </summary>
        void UnRegisterKeys ();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pSerialNumber">(IN) Serial number, dashes optional</param>
        /// <param name="pPart1">(IN) ascii 1st Product Key part provided by BB, 5 first chars of full key</param>
        /// <param name="pPart2">(IN) ascii 2nd Product Key part provided by BB, 11 last chars of full key</param>
        /// <param name="pProductCodes">(IN) Array of product codes (see eProductReleaseItem) to check</param>
        /// <returns>TRUE if this was a valid combination</returns>
        bool CheckOtherProductCodes ( string pSerialNumber, string pPart1, string pPart2, List<ProductCodeEnum> pProductCodes );

        /// <summary>
        /// Returns a bool success result, unlike UnRegisterKeys.
        /// </summary>
        bool ResetSerialNumber ();

        /// <summary>
        /// Returns part of the computer ID; ComputerID gives the full value.
        /// </summary>
        string GetPartComputerID ();

        /// <summary>
        /// Takes no arguments; IDataLicenseSerializer.SaveSerialNumber takes the edition
        /// explicitly.
        /// </summary>
        void SaveEdition ();

        /// <summary>
        /// Enters trial mode
        /// </summary>
        /// <param name="days"></param>
        void EnterTrialMode ( int days );

        DataLicenseScreens CurrentScreen { get; set; }

        bool ShowFinishScreen { get; set; }

        bool RegisterKeys ( string pSerialNumber, string pPart1, string pPart2 );

        bool AuthorizeKeys ( string pComputerKey );

        string CompanyName { get; }

        string ProductName { get; }

        string VersionNumberString { get; }

        string VersionNumberStringFormated { get; }

        string ProductKeyFormattedMasked { get; }

        string TrialSubtitle { get; }

        string InfoFormated { get; }

        string TrialMessage { get; }

        bool DisplayTrial ( bool pForceDisplay );

        string ErrorMessage { get; }

        void ErrorMessageClear ();

        bool GetDisplayAuthMethod ( DataLicenseDisplayAuthFlags pMethod );

        string CompanyURL { get; }

        string ContactURL { get; }

        string ContactEmail { get; }

        string ContactCompany { get; }

        string ContactName { get; }

        string ContactAddressLine1 { get; }

        string ContactAddressLine2 { get; }

        string ContactAddressLine3 { get; }

        string PhoneDescription1 { get; }

        string PhoneNumber1 { get; }

        string PhoneDescription2 { get; }

        string PhoneNumber2 { get; }

        string PhoneDescription3 { get; }

        string PhoneNumber3 { get; }
    }
}
