using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Mirilix.Registration
{
    [Guid("8BE87968-870B-4ba9-B968-C22BEDB66946")]
    public interface IRegStein
    {
        /// <summary>
        /// Brings up a modal registration window in the current process, automatically disabling the specified window (if any) to make it modal. The key set used will be "DefaultKey". If that key is not found, your product registration will not display and your registration status will not update.
        /// </summary>
        /// <param name="pHwnd">The owner window to use to parent the registration window and to disable while the registration window is up. Specify this argument as 0 to disable no windows when the registration window shows up.</param>
        /// <param name="pOpening">Specify true if you are displaying the windows at your product startup performing various startup tasks, such as communicating with the server, presenting a ""Register Later"" option, and so on. Specify false if the user made a request through your application's interface to display the registration window. When it is false, the option to defer registration will not be available.</param>
        /// <param name="pProductCodes">Specify an array of all of the products that your product is built with. These product codes will be used when registration happens.</param>
        [DispId(1)]
        bool ShowInProcess(int pHwnd, bool pOpening, int[] pProductCodes);

        /// <summary>
        /// Brings up a modal registration window in the current process, automatically disabling the specified window (if any) to make it modal. The key set used will be "DefaultKey". If that key is not found, your product registration will not display and your registration status will not update.
        /// </summary>
        /// <param name="pOwner">The owner window to use to parent the registration window and to disable while the registration window is up. Specify this argument as 0 to disable no windows when the registration window shows up.</param>
        /// <param name="pOpening">Specify true if you are displaying the windows at your product startup performing various startup tasks, such as communicating with the server, presenting a ""Register Later"" option, and so on. Specify false if the user made a request through your application's interface to display the registration window. When it is false, the option to defer registration will not be available.</param>
        /// <param name="pProductCodes">Specify an array of all of the products that your product is built with. These product codes will be used when registration happens.</param>
        [DispId(2)]
        bool ShowInProcess(IWin32Window pOwner, bool pOpening, int[] pProductCodes);

        /// <summary>        
        /// Unregisters a product, bringing up a modal window that asks the user to unregister, optionally parenting it with your window if you specified it and optionally performing the unregistration action across all of the registered products.
        /// </summary>
        /// <param name="pHwnd">The parent window of the prompt asking the user to confirm unregistration. Specify 0 if you don't want it parented.</param>
        /// <param name="pProductCode">The product code for the product to be unregistered.</param>
        [DispId(3)]
        bool Unregister(int pHwnd, int pProductCode);

        /// <summary>        
        /// Unregisters a product, bringing up a modal window that asks the user to unregister, optionally parenting it with your window if you specified it and optionally performing the unregistration action across all of the registered products.
        /// </summary>
        /// <param name="pOwner">The parent window of the prompt asking the user to confirm unregistration. Specify 0 if you don't want it parented.</param>
        /// <param name="pProductCode">The product code for the product to be unregistered.</param>
        [DispId(4)]
        bool Unregister(IWin32Window pOwner, int pProductCode);

        /// <summary>
        /// Determines if a given product is registered or not
        /// </summary>
        /// <param name="pProductCode">The product name specified during registration.</param>
        [DispId(5)]
        bool IsRegistered(int pProductCode);

        /// <summary>
        /// Determines whether any of the provided products are registered.
        /// </summary>
        /// <returns>DEPRECATED: this function is deprecated in 11.1 and shouldn't be used; it is now calling IsAnyRegistered internally</returns>
        [DispId(17)]
        bool IsRegistered(int[] pProductCode);

        /// <summary>
        /// Returns true if the Current Running process (EXE) has been granted a license for the current product.
        /// </summary>
        [DispId(6)]
        bool ProcessIsRegistered(int pProductCode);

        /// <summary>
        /// Returns true if the Current Running process (EXE) has been granted a license for at least one product from the list of products provided.
        /// </summary>
        [DispId(18)]
        bool ProcessIsRegistered(int[] pProductCode);

        /// <summary>
        /// Returns the Version Number from the Registration DLL for the specified product.
        /// </summary>
        [DispId(15)]
        string GetVersionNumber(int pProductCode);

        /// <summary>
        /// No Function Body, you should return blank.
        /// </summary>
        [DispId(7)]
        string GetSerialNumber(int pProductCode);

        /// <summary>
        /// Retrieves the serial number for a specified product - returns the serial number of the first instance of the products its checking to find a match serial number to return. Serial numners are cached after the first call to this function.
        /// </summary>
        [DispId(19)]
        string GetSerialNumber(int[] pProductCode);

        /// <summary>
        /// Checks if a license exists for a product.
        /// </summary>
        /// <param name="pProductCode">The unique product code.</param>
        [DispId(8)]
        EnumLicenseStatus LicenseExists(int pProductCode);

        /// <summary>
        /// No Function Body, you should return blank.
        /// </summary>
        [DispId(9)]
        bool PushLicense(int pProductCode);

        /// <summary>
        /// Unregisters a product, presumably after authenticating to the server.
        /// </summary>
        /// <param name="pHwnd">The owner window reference to use to parent error messages and so on.</param>
        /// <param name="pProductCode">The product you want to unregister.</param>
        [DispId(10)]
        bool UnregisterSilent(int pHwnd, int pProductCode);

        /// <summary>
        /// Unregisters a product, presumably after authenticating to the server.
        /// </summary>
        /// <param name="pOwner">The owner window reference to use to parent error messages and so on.</param>
        /// <param name="pProductCode">The product you want to unregister.</param>
        [DispId(11)]
        bool UnregisterSilent(IWin32Window pOwner, int pProductCode);

        /// <summary>
        /// Performs a silent registration, which will need to authenticate against the online server. If it fails to authenticate, it falls back to the registration window.
        /// </summary>
        /// <param name="pHwnd">The owner window reference to use for any error prompts and to disable.</param>
        /// <param name="pSerialNumber">The serial number to authenticate with.</param>
        /// <param name="pProductKey">The product key that goes along with your product.</param>
        /// <param name="pProductCode">The product code to register.</param>
        [DispId(12)]
        bool RegisterSilent(int pHwnd, string pSerialNumber, string pProductKey, int pProductCode);

        /// <summary>
        /// Performs a silent registration, which will authorize multiple products with the CommonSense server upon success.
        /// If pAuthorize is false, will not authorize the products with the CommonSense server upon success; The caller is required
        /// to authorize at some point before the next activation.
        /// </summary>
        /// <param name="pHwnd">The owner window reference to use for any error prompts and to disable.</param>
        /// <param name="pSerialNumber">The serial number to authenticate with.</param>
        /// <param name="pProductKey">The product key that goes along with your product.</param>
        /// <param name="pProductCodes">The array of product codes to register</param>
        /// <param name="pAuthorize">Whether or not to authorize the product to the CommonSense server upon success</param>
        [DispId(20)]
        bool RegisterSilentCodes(int pHwnd, string pSerialNumber, string pProductKey, int[] pProductCodes, bool pAuthorize);

        /// <summary>
        /// Performs a silent registration, which will need to authenticate against the online server. If it fails to authenticate, it falls back to the registration window.
        /// </summary>
        /// <param name="pOwner">The owner window reference to use for any error prompts and to disable.</param>
        /// <param name="pSerialNumber">The serial number to authenticate with.</param>
        /// <param name="pProductKey">The product key that goes along with your product.</param>
        /// <param name="pProductCode">The product code to register.</param>
        [DispId(13)]
        bool RegisterSilent(IWin32Window pOwner, string pSerialNumber, string pProductKey, int pProductCode);

        /// <summary>
        /// Performs a silent registration, which will authorize multiple products with the CommonSense server upon success.
        /// If pAuthorize is false, will not authorize the products with the CommonSense server upon success; The caller is required
        /// to authorize at some point before the next activation.
        /// </summary>
        /// <param name="pOwner">The owner window reference to use for any error prompts and to disable.</param>
        /// <param name="pSerialNumber">The serial number to authenticate with.</param>
        /// <param name="pProductKey">The product key that goes along with your product.</param>
        /// <param name="pProductCodes">The array of product codes to register</param>
        /// <param name="pAuthorize">Whether or not to authorize the product to the CommonSense server upon success</param>
        [DispId(21)]
        bool RegisterSilentCodes(IWin32Window pOwner, string pSerialNumber, string pProductKey, int[] pProductCodes, bool pAuthorize);

        /// <summary>
        /// Sets a redirection for debugging output as shared by Mirilix.Utilities -- useful for debugging registration problems in the field.
        /// </summary>
        /// <param name="pLog">The log object reference.</param>
        [DispId(14)]
        void SetLog(object pLog);

        /// <summary>
        /// Returns the single product from a bitfield of products that is most likely to be the product currently being used.
        /// </summary>
        /// <param name="pPrimaryCode">The short (32-bit) integer represented of the product code to be broken down and analyzed.</param>
        /// <param name="pProductCodeOrder">An array of sub-products to this current product (from max to min) over which to iterate. Specify null or an empty array if querying for Mirilix PDF to get the near-correct behavior.</param>
        /// <returns>The short (32-bit) integer of the most applicable product.</returns>
        [DispId(16)]
        int FindBestCode(int pPrimaryCode, int[] pProductCodeOrder);
    }
}
