/*
 * Specialises the native document for version 231 by supplying its page setup and its handling of
 * a failed plotter-preference reset.
 */
using System;
using SelviDex;

namespace Mirilix.MilaVan
{
	public class AcadNativeDoc231: AcadNativeDoc
	{
		public AcadNativeDoc231(APlugin pPlugin)
			: base(pPlugin)
		{
		}

		internal override AcadPageSetup CreatePageSetup()
		{
			return new AcadPageSetup231();
		}

		/// <summary>
		/// When AcadResetPrefs reports failure, it logs a localized error naming the printer
		/// configuration folder, and processing continues.
		/// </summary>
		internal override void DetermineResetPlotterError()
		{
			if(!AutocadPlugin.AcadResetPrefs())
			{
				string Msg = String.Format(Mirilix.Plugin.Localization.CoreLoc.Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER, AcadDoc.Application.Preferences.Files.PrinterConfigPath);
				PushbuttonPub.log.Err(null, Msg, null);
			}
		}
	}
}
