using SelviDex;
using static Mirilix.Plugin.Localization.CoreLoc;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Class used for processing autocad native drawings
    /// 
    /// Based on AcadPlugin.24.
    /// </summary>
    public class AcadNativeDoc242 : AcadNativeDoc
    {
        /// <summary>
        /// Apart from the page setup class, this matches the 24.1 native doc.
        /// </summary>
        public AcadNativeDoc242(APlugin pPlugin)
            : base(pPlugin)
        {
        }

        /// <summary>
        /// Creates the active Autocad page setup
        /// 
        /// Uses version 24.2 pc3 setups
        /// </summary>
        internal override AcadPageSetup CreatePageSetup()
        {
            // Unlike AcadNativeDoc241, this returns the page setup class made for its own release.
            return new AcadPageSetup242();
        }

        /// <summary>
        /// Helper for the ResetPlotter error case
        /// </summary>
        internal override void DetermineResetPlotterError()
        {
            // A failed preference reset is only logged with the printer configuration folder path;
            // processing does not stop.
            if (!AutocadPlugin.AcadResetPrefs())
            {
                string message = string.Format(
                    Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER,
                    AcadDoc.Application.Preferences.Files.PrinterConfigPath);

                PushbuttonPub.log.Err(null, message, null);
            }
        }
    }
}
