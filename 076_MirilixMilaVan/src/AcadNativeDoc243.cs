/*
 * Native document for plugin version 243: it creates the 243 page setup and, when AcadResetPrefs
 * returns false, logs a translated error that names the printer configuration folder.
 */
using SelviDex;
using Mirilix.Interop.acad;
using Mirilix.Core.Logger;
using Mirilix.Plugin.Localization;

namespace Mirilix.MilaVan
{
	public class AcadNativeDoc243 : AcadNativeDoc
	{
		public AcadNativeDoc243(APlugin pPlugin) : base(pPlugin)
		{
		}

		internal override AcadPageSetup CreatePageSetup()
		{
			return new AcadPageSetup243();
		}

		internal override void DetermineResetPlotterError()
		{
			if (!AutocadPlugin.AcadResetPrefs())
			{
				var msg = string.Format(
					CoreLoc.Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER, AcadDoc.Application.Preferences.Files.PrinterConfigPath);
				PushbuttonPub.log.Err(null, msg, null);
			}
		}
	}
}
