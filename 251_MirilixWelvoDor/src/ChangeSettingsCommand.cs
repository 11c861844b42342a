/*
 * Runs the settings command. Execute runs the shared one-time Initialize and turns any error code
 * into a message. It then opens every settings tab of the plugin GUI, owned by the Revit main
 * window. Only an exception makes ChangeSettings report failure, and Execute maps that false to
 * Failed without setting a message.
 */
using System;

using Autodesk.Revit;
using Autodesk.Revit.Elements;

using SelviDex;

namespace Mirilix.WelvoDor
{
	public class ChangeSettingsCommand : RevitExternalCommand, IExternalCommand
	{
		public ChangeSettingsCommand()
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
				// The asterisked command name in this message and the one below tells this
				// command's failures apart from the generic text the other commands use.
				message = "Unknown exception while initializing *ChangeSettings* component.";
				return IExternalCommand.Result.Failed;
			}

			bool ret;
			try
			{
				ret = ChangeSettings();
				if (!ret)
				{
					return IExternalCommand.Result.Failed;
				}
			}
			catch
			{
				message = "Unknown exception while executing *ChangeSettings* command.";
				return IExternalCommand.Result.Failed;
			}

			return IExternalCommand.Result.Succeeded;
		}

		/// <summary>
		/// An exception from ShowAllTabs is logged and the method returns false.
		/// </summary>
		private bool ChangeSettings()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;
				m_oPushbuttonPub.GUI.ShowAllTabs(hwnd);
				// Success here means only that ShowAllTabs returned without throwing; no result
				// from the dialog is consulted.
				result = true;
			}
			catch (Exception ex)
			{
				SelviDex.PushbuttonPub.log.Err("ChangeSettingsCommand.ChangeSettings", null, ex);
				result = false;
			}
			return result;
		}
		#endregion
	}
}
