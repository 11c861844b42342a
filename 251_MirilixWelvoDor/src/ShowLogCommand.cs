/*
 * Runs the show-log command. Execute calls the shared Initialize and reports any error code as a
 * message, then asks the plugin GUI to display its log. Exceptions inside ShowLog are logged and
 * become false. Execute maps that false, or any exception escaping either step, to Failed.
 */
using System;

using Autodesk.Revit;
using Autodesk.Revit.Elements;

using SelviDex;

namespace Mirilix.WelvoDor
{
	public class ShowLogCommand : RevitExternalCommand, IExternalCommand
	{
		public ShowLogCommand()
		{
		}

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
				ret = ShowLog();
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

		private bool ShowLog()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

				// ShowLog is called without the window handle read just above.
				m_oPushbuttonPub.GUI.ShowLog();
			}
			catch (Exception ex)
			{
				SelviDex.PushbuttonPub.log.Err("ShowLogCommand.ShowLog", null, ex);
				result = false;
			}
			return result;
		}
		#endregion
	}
}
