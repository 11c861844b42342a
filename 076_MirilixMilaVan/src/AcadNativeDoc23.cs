/*
 * Adapts the native document to version 23: page setups come from AcadPageSetup23, and when
 * AutocadPlugin.AcadResetPrefs returns false, a translated error naming the configured printer
 * configuration path is logged.
 */
using Mirilix.Plugin.Localization;
using SelviDex;
namespace Mirilix.MilaVan
{
    public class AcadNativeDoc23 : AcadNativeDoc
    {
        public AcadNativeDoc23(APlugin pPlugin)
            : base(pPlugin)
        {
        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup23();
        }

        internal override void DetermineResetPlotterError()
        {
            if (!AutocadPlugin.AcadResetPrefs())
            {
                var message = string.Format(CoreLoc.Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER, AcadDoc.Application.Preferences.Files.PrinterConfigPath);
                PushbuttonPub.log.Err(null, message, null);
            }
        }
    }
}
