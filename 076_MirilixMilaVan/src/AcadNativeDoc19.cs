/*
 * Document variant for the version 19 plugin: it passes the plugin to the base constructor,
 * creates AcadPageSetup19 page setups and checks whether the plotter preferences could be reset.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Mirilix.Interop.acad;
using SelviDex;

namespace Mirilix.MilaVan
{
  public class AcadNativeDoc19 : AcadNativeDoc
  {
    #region constructor

    public AcadNativeDoc19(APlugin pPlugin) : base(pPlugin) { }

    #endregion constructor

    internal override AcadPageSetup CreatePageSetup()
    {
      return new AcadPageSetup19();
    }

    internal override void DetermineResetPlotterError()
    {
      if (!AutocadPlugin.AcadResetPrefs())
      {
        // A failed reset is only logged, with the printer configuration path in the message;
        // nothing is thrown and no value is returned.
        string errMsg =
          string.Format(Properties.Resources.MSG_ERR_NO_RESET_PLOTTER_FOLDER, AcadDoc.Application.Preferences.Files.PrinterConfigPath);
        PushbuttonPub.log.Err(null, errMsg, null);
      }
    }
  }
}
