using System.Collections.Generic;

namespace SelviDex
{
    /// <summary>
    /// A service interface for managing page setups
    /// </summary>
    public interface IPageSetupDataHash : IDataHash
    {
        /// <summary>Name of the current native page setup</summary>
        string NativePageSetupName { get; }
        /// <summary>Gets the global page setup names.</summary>
        string[] GlobalPageSetupNames { get; }

        /// <summary>Gets the default page setup.</summary>
        string DefaultPageSetup { get; }

        /// <summary>Name of the current page setup type</summary>
        string CurrentPageType { get; }

        /// <summary>
        /// Name of the user selected page setup
        /// </summary>
        string CurrentPageSetupName { get; set; }

        /// <summary>
        /// File name of the user selected page setup
        /// </summary>
        string CurrentPageSetupFileName { get; set; }

        /// <summary>
        /// List of page setups for a batch operation
        /// </summary>
        IList<PageSetupItem> PageSetupInfo { get; set; }

        /// <summary>/ Restores the page settings</summary>
        void Restore();

        /// <summary>Sets the media to converted values.</summary>
        /// <param name="pMedia">The p media.</param>
        void SetMedia(Media pMedia);
    }
}
