/*
 * Runs the single-document PDF conversion. Execute calls the shared Initialize, which creates the
 * plugin wrapper on the first command run, and reports its error code as a message. It then asks
 * the plugin to convert to PDF with the Revit main window as owner. A false result or a logged
 * exception gives Failed.
 */
using System;

using Autodesk.Revit;
using Autodesk.Revit.Elements;

using SelviDex;

namespace Mirilix.WelvoDor
{
	public class CreatePDFCommand : RevitExternalCommand, IExternalCommand
	{
		#region IExternalCommand Members Implementation
		public IExternalCommand.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			pbResult result;
			try
			{
				result = Initialize(commandData);
				if (result != pbResult.pbNOERROR)
				{
					message = GetErrorMessageString(result);
					return IExternalCommand.Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while initializing component.";
				return IExternalCommand.Result.Failed;
			}

			bool ret;
			try
			{
				ret = ConvertToPDF();
				if (!ret)
				{
					return IExternalCommand.Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while executing command.";
				return IExternalCommand.Result.Failed;
			}
			return IExternalCommand.Result.Succeeded;
		}
		#endregion


		private bool ConvertToPDF()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

				// The conversion's own boolean is passed straight through, so a conversion that
				// returns false fails the command even when nothing throws.
				result = m_oPushbuttonPub.Plugin.ConvertToPDF(hwnd);
			}
			catch (Exception ex)
			{
				SelviDex.PushbuttonPub.log.Err("CreatePDFCommand.ConvertToPDF", null, ex);
				result = false;
			}
			return result;
		}
	}
}
