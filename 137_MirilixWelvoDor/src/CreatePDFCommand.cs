/*
 * Runs the plug-in's PDF conversion as a Revit external command. Execute attaches
 * RevitAddin.DismissDialog for the Initialize step, which creates the shared PushbuttonPub only on
 * the first command. ConvertToPDF then passes the saved Revit main window handle to the plug-in,
 * and failure codes and exceptions become Result.Failed.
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
	public class CreatePDFCommand : RevitExternalCommand, IExternalCommand
	{
		public Result Execute( ExternalCommandData commandData, ref string message, ElementSet elements )
		{

			commandData.Application.DialogBoxShowing += RevitAddin.DismissDialog;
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
			finally
			{
				// Runs on every exit from the initialization block, so the handler does not stay
				// attached after a failed start.
				commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
			}

			try
			{
				if (!this.ConvertToPDF())
				{
					return Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while executing command.";
				return Result.Failed;
			}
			finally
			{
				commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
			}

			return Result.Succeeded;
		}

		private bool ConvertToPDF()
		{
			bool result = true;
	
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;
				// The plug-in's own boolean is returned, so a conversion that reports false ends
				// as Result.Failed without a message.
				result = RevitExternalCommandBase.m_oPushbuttonPub.Plugin.ConvertToPDF(hwnd);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("CreatePDFCommand.ConvertToPDF", null, ex);
				result = false;
			}
			return result;
		}
	}
}
