/*
 * Runs the About command from the ribbon. Execute first calls the shared Initialize from
 * RevitExternalCommand and turns any non-success code into a message. It then asks the plugin GUI
 * to show the About window, owned by the stored Revit main window. A failure in either step
 * returns Failed, and exceptions inside ShowAboutWindow are logged and reported as false rather
 * than rethrown.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.Elements;
using SelviDex;

namespace Mirilix.WelvoDor
{
	public class AboutCommand : RevitExternalCommand, IExternalCommand
	{
		public AboutCommand()
		{
		}

		#region IExternalCommand Members Implementation
		public IExternalCommand.Result Execute(ExternalCommandData commandData, ref string message,
			ElementSet elements)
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
				ret = ShowAboutWindow();
				if (!ret)
				{
					// No message is set here because ShowAboutWindow has already logged the
					// exception behind the false result.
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

		private bool ShowAboutWindow()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

				m_oPushbuttonPub.GUI.ShowAbout(hwnd);
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("AboutCommand.ShowAboutWindow", null, ex);
				result = false;
			}
			return result;
		}
		#endregion
	}
}
