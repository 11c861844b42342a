/*
 * Runs the batch PDF command. After the shared one-time Initialize succeeds, it opens the plugin's
 * batch dialog, owned by the Revit main window, and maps the dialog's boolean outcome to Succeeded
 * or Failed. Exceptions raised inside BatchPDF are logged and become false.
 */
using System;

using Autodesk.Revit;
using Autodesk.Revit.Elements;

using SelviDex;

namespace Mirilix.WelvoDor
{
	public class BatchPDFCommand : RevitExternalCommand, IExternalCommand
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
				ret = BatchPDF();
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


		private bool BatchPDF()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

				// Show's return value becomes the command result, so a false from the dialog
				// yields Failed with no message text.
				result = m_oPushbuttonPub.Batch.Show(hwnd);
			}
			catch (Exception ex)
			{
				SelviDex.PushbuttonPub.log.Err("BatchPDFCommand.BatchPDF", null, ex);
				result = false;
			}
			return result;
		}
	}
}
