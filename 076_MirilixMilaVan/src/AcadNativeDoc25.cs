/*
 * Version-25 document that hands out AcadPageSetup25 page setups and, when the plugin's preference
 * reset reports failure, logs an error naming the printer configuration folder.
 */
using SelviDex;

namespace Mirilix.MilaVan
{
    public class AcadNativeDoc25 : AcadNativeDoc
    {
        #region ctor
        public AcadNativeDoc25(APlugin pPlugin) : base(pPlugin) { }
        #endregion ctor

        #region overrides
        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup25();
        }

        internal override void DetermineResetPlotterError()
        {
            // Only a false result logs anything; the localized message gets the PrinterConfigPath
            // folder placed into its format string.
            if (!AutocadPlugin.AcadResetPrefs())
            {
                string sPathName = string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER, AcadDoc.Application.Preferences.Files.PrinterConfigPath);

                PushbuttonPub.log.Err(null as string, sPathName, null);
            }
        }
        #endregion overrides
    }
}
