/*
 * Document wrapper for the version 24 plugin. It hands out version 24 page setups, and when
 * resetting plotter preferences fails it logs a translated error naming the printer configuration
 * path.
 */
using SelviDex;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Logger;
using Mirilix.Interop.acad;

namespace Mirilix.MilaVan
{
    public class AcadNativeDoc24 : AcadNativeDoc
    {
        public AcadNativeDoc24(APlugin pPlugin)
            : base(pPlugin)
        {

        }

        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup24();
        }

        internal override void DetermineResetPlotterError()
        {
            // A false result is only written to the log with no exception or retry, so the caller
            // carries on as if nothing went wrong.
            if (!AutocadPlugin.AcadResetPrefs())
            {
                string errMsg = string.Format(CoreLoc.Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER, this.AcadDoc.Application.Preferences.Files.PrinterConfigPath);
                PushbuttonPub.log.Err(null, errMsg, null);
            }
        }
    }
}
