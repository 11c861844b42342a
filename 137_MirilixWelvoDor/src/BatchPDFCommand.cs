/*
 * Runs the batch PDF dialog as a Revit external command. Execute first calls Initialize, which
 * builds the shared static PushbuttonPub on first use and returns success at once afterwards.
 * BatchPDF then shows the dialog with the saved Revit main window handle, and any failure code or
 * exception becomes Result.Failed.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Plugin.Localization;
using SelviDex;

namespace Mirilix.WelvoDor
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class BatchPDFCommand : RevitExternalCommand, IExternalCommand
	{
		public Result Execute( ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			try
			{
				pbResult pbResult = this.Initialize(commandData);
				if (pbResult.pbSuccess != pbResult)
				{
					message = GetErrorMessageString(pbResult);
                    return Result.Failed;
                }
			}
			catch
			{
				message = "Unknown exception while initializing component.";
				return Result.Failed;
			}

            try
			{
				if (!this.BatchPDF())
				{
					return Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while executing command.";
				return Result.Failed;
			}

			return Result.Succeeded;
		}

		private bool BatchPDF()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;
				// The dialog's own boolean is passed through, so a false return also makes Execute
				// report Failed.
				result = RevitExternalCommandBase.m_oPushbuttonPub.Batch.Show(hwnd);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("BatchPDFCommand.BatchPDF", null, ex);
				result = false;
			}
			return result;
		}
	}
}
