using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;
using System;

namespace Mirilix.WelvoDor
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
    public class AboutCommand : RevitExternalCommand, IExternalCommand
	{
		/// <summary>
		/// Executes this command as an external command that can be called from the Revit UI.
		/// This method is used to access a custom About Mirilix dialog box.
		/// </summary>
		/// <param name="commandData">RevitAPI command data</param>
		/// <param name="message">Return message string in case of error result</param>
		/// <returns>Result of the external command execution</returns>
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
            try
			{
				// About also needs the shared plugin, so it may be the command that creates it.
				pbResult result = this.Initialize(commandData);
				if (pbResult.pbSuccess != result)
				{
					message = GetErrorMessageString(result);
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
				// Errors inside ShowAboutWindow are logged there and come back as false, so the
				// catch below only sees errors outside it.
				if (!this.ShowAboutWindow())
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

		/// <summary>
		/// Calls the SDK for a Mirilix About dialog box
		/// </summary>
		private bool ShowAboutWindow()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;	
				// The about dialog is owned by the host's main window handle.
				m_oPushbuttonPub.GUI.ShowAbout(hwnd);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AboutCommand.ShowAboutWindow", null, ex);
				result = false;
			}
		
			return result;
		}
	
	}
}
