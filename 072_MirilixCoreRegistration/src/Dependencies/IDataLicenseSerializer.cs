namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// Deals with registry interaction, each sub product only needs to implement one part of this
    /// </summary>
    public interface IDataLicenseSerializer
    {
        /// <summary>
        /// Saves the license serial number to the registry
        /// </summary>
        /// <param name="pSN"></param>
        /// <param name="productEdition"></param>
        void SaveSerialNumber ( string pSN, string productEdition );

        /// <summary>
        /// Saves the entire license (mostly product key) to the product registry
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pCreateNewValue">[OUT] was the registry value created new, this is usually because of the permissions</param>
        void SaveToRegistry ( byte [] bytes, out bool pCreateNewValue );

        /// <summary>
        /// Returns the licensing data from the registry
        /// </summary>
        /// <returns>May return null if there was no value</returns>
        byte [] ReadFromRegistry ();

        /// <summary>
        /// Returns the computer ID byte stream corresponding to the provided key.
        /// </summary>
        /// <returns></returns>
        byte [] GetComputerId ( string pKey );

        /// <summary>
        /// Stes the computer ID byte stream to the product
        /// </summary>
        /// <param name="pKey"></param>
        /// <param name="bytes"></param>
        void SetComputerId ( string pKey, byte [] bytes );

        /// <summary>
        /// Reads the previously authorized
        /// </summary>
        /// <returns></returns> 
        bool ReadPreviouslyAuthorized ();

        /// <summary>
        /// Saves the previously authorized
        /// </summary>
        void SavePreviouslyAuthorized ();
    }
}
