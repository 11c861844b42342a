/*
 * Opens the plug-in's full settings dialog from Revit. Execute subscribes RevitAddin.DismissDialog
 * to DialogBoxShowing around Initialize, which builds the shared PushbuttonPub on first use.
 * ChangeSettings then calls ShowAllTabs with the main window handle saved at initialization.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;
using System;

namespace Mirilix.WelvoDor
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class ChangeSettingsCommand : RevitExternalCommand, IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// Subscribed before Initialize so that Revit dialogs raised while the plug-in starts
			// reach DismissDialog. The finally below detaches it on success, on a failure code or
			// on an exception alike.
			commandData.Application.DialogBoxShowing += RevitAddin.DismissDialog;
			try
			{
				pbResult result = this.Initialize(commandData);
				if (pbResult.pbSuccess != result)
				{
					// GetErrorMessageString maps the three known creation codes to text and any
					// other code to "Undefined error."
					message = GetErrorMessageString(result);
					return Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while initializing *ChangeSettings* component.";
				return Result.Failed;
			}
			finally
			{
				commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
			}

			try
			{
				// ChangeSettings returns false when showing the settings failed.
				if (!this.ChangeSettings())
				{
					return Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while executing *ChangeSettings* command.";
				return Result.Failed;
			}
			finally
			{
				commandData.Application.DialogBoxShowing -= RevitAddin.DismissDialog;
			}
	
			return Result.Succeeded;
		}

		private bool ChangeSettings()
		{
			bool result = true;

            try
			{
				 IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;
                m_oPushbuttonPub.GUI.ShowAllTabs(hwnd);
				result = true;
			}
			catch (Exception ex)
			{
				// An exception is logged and the command reports failure.
				PushbuttonPub.log.Err("ChangeSettingsCommand.ChangeSettings", null, ex);
				result = false;
			}
		
			return result;
		}

	}
}
