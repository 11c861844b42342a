using Mirilix.Plugin.Localization;

namespace SelviDex
{
    /// <summary>
    /// An about box that documents the version information of PlugInServices.dll.
    /// </summary>
    public class GUITapAboutInfo : Mirilix.Core.Utilities.Brand.IAboutInfo
    {
        /// <summary>
        /// Creates an instance of the GUITapAboutInfo class.
        /// </summary>
        public GUITapAboutInfo()
        {
            // The brand and entitlement services are read once at construction, so later changes
            // to them are not shown.
            var brand = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand();
            var entitlements = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService();

            // The product package name fills the brand's long-name format, and the plug-in tab
            // name follows after a dash.
            ApplicationTitle = string.Format(brand.ProductNameLongFormat, entitlements.ProductPackageName) + " – " +
                CoreLoc.Translated.TabPagePlugin;
            EulaShort = CoreLoc.Translated.EULAShortStapler;
            // An empty string, never null, as the interface property demands.
            SerialNumber = string.Empty;
        }
        /// <summary>
        /// Gets the title of the application with version. This property never returns null, or an empty string.
        /// </summary>
        public string ApplicationTitle { get; }

        /// <summary>
        /// Gets a short formatted text stating that the software is licensed, and provides a non-clickable hyperlink to the
        /// EULA.
        /// </summary>
        public string EulaShort { get; }

        /// <summary>
        /// Gets the serial number of the application. This property never returns null.
        /// </summary>
        public string SerialNumber { get; }

    }
}
