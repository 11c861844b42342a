using Autodesk.AutoCAD.Interop;
using Mirilix.Plugin.Localization;
using SelviDex;

namespace Mirilix.MilaVan
{
	/// <summary>
	/// AutoCAD 2021 Native document
	/// </summary>
	public class AcadNativeDoc251 : AcadNativeDoc
	{
		public AcadNativeDoc251(APlugin pPlugin)
			: base(pPlugin)
		{
			//NO-OP.
		}

		/// <summary>
		/// Create the AutoCAD 2021 Page setup
		/// </summary>
		/// <returns></returns>
		override internal AcadPageSetup CreatePageSetup()
		{
			return new AcadPageSetup251();
		}

		/// <summary>
		/// On AutoCAD 2012 (R18) and up, there is a setting stored in the the preferences 
		/// that stores the name of the plotter configuration folder. This has been wiped
		/// out on some PCs that have an AutoCAD/ODIS conflict.
		/// 
		/// After problems with Spooler service shutting down after plotting to the
		/// HighRes printer, store this setting so we can reapply it in case it gets wiped out.
		/// </summary>
		internal override void DetermineResetPlotterError()
		{
			// An error is logged only when the reset reports failure, and it names the current
			// printer configuration path so the log shows which folder was in effect.
			if (!AutocadPlugin.AcadResetPrefs())
			{
				string sExtraDetails = string.Format(CoreLoc.Translated.MSG_ERR_NO_RESET_PLOTTER_FOLDER,
				AcadDoc.Application.Preferences.Files.PrinterConfigPath);
				PushbuttonPub.log.Err(null, sExtraDetails, null);
			}
		}
	}
}
