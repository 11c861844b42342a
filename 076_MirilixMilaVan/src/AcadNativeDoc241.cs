using SelviDex;
using static Mirilix.Plugin.Localization.CoreLoc;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Class used for processing autocad native drawings
    /// 
    /// Based on AcadPlugin.24.
    /// </summary>
    public class AcadNativeDoc241 : AcadNativeDoc
    {
        /// <summary>
        /// Adds nothing to the base constructor; only the page setup and the reset error path
        /// differ.
        /// </summary>
        public AcadNativeDoc241(APlugin pPlugin)
            : base(pPlugin)
        {
        }

        /// <summary>
        /// Creates the active Autocad page setup
        /// 
        /// Uses version 24 pc3 setups
        /// </summary>
        internal override AcadPageSetup CreatePageSetup()
        {
            // Returns the version 24 page setup class, not AcadPageSetup241, even though this doc
            // is named for 24.1.
            return new AcadPageSetup24();
        }

        /// <summary>
        /// Helper for the ResetPlotter error case
        /// </summary>
        internal override void DetermineResetPlotterError()
        {
            // The error is logged only when the reset fails, and the message names the printer
            // configuration folder read from the open AutoCAD session.
            if (!AutocadPlugin.AcadResetPrefs())
            {
                string message = string.Format(
                    Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER,
                    AcadDoc.Application.Preferences.Files.PrinterConfigPath);

                // This only logs; no exception is raised, so the conversion carries on with the
                // plotter setup as it stands.
                PushbuttonPub.log.Err(null, message, null);
            }
        }
    }
}
