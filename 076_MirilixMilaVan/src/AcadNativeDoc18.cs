/*
 * Native document for the version-18 plugin. It creates an AcadPageSetup18 for page setup and
 * overrides the plotter reset check, which AcadNativeDoc17 leaves to its base.
 */
namespace Mirilix.MilaVan
{
    public class AcadNativeDoc18 : AcadNativeDoc
    {
        #region Constructors

        public AcadNativeDoc18(SDK.APlugin pPlugin) : base(pPlugin)
        {
        }

        #endregion

        #region Overrides
        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup18();
        }

        internal override void DetermineResetPlotterError()
        {
            // When AcadResetPrefs reports failure, the message names the configured printer
            // configuration path; the failure is only logged, and nothing is thrown or returned.
            if (!AutocadPlugin.AcadResetPrefs())
            {
                string errorMsg = string.Format(
                    Properties.Resources.MSG_ERR_NO_RESET_PLOTTER_FOLDER,
                    AcadDoc.Application.Preferences.Files.PrinterConfigPath);

                SDK.PushbuttonPub.log.Err(null, errorMsg, null);
            }
        }
        #endregion

    }
}
