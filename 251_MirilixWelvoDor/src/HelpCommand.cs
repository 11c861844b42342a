/*
 * Runs the help command. Execute calls the shared Initialize and reports any error code as a
 * message, then opens the plugin's help through the GUI object. GetPrintSettings is a separate
 * helper that looks up a document print setting by name. Exceptions from ShowHelp are logged and
 * turn into Failed without a message.
 */
using System;
using System.Windows;

using Autodesk.Revit;
using Autodesk.Revit.Elements;

using SelviDex;

namespace Mirilix.WelvoDor
{
	public class HelpCommand : RevitExternalCommand, IExternalCommand
	{
		public HelpCommand()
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
				ret = ShowHelp();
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

		/// <summary>
		/// Walks the document's print settings in order and returns the first one whose Name equals
		/// printSettingsName by exact, case-sensitive string comparison. It returns null when no
		/// setting matches or the collection is empty.
		/// </summary>
		private PrintSetting GetPrintSettings(string printSettingsName, Autodesk.Revit.Document revitDoc)
		{
			PrintSetting printSettings = null;

			foreach (Element e in revitDoc.PrintSettings)
			{
				PrintSetting o = e as PrintSetting;
				if (o.Name == printSettingsName)
				{
					printSettings = o;

					// Stopping at the first match means that if two settings share a name, the
					// earlier one in the collection wins.
					break;
				}
			}

			return printSettings;
		}

		private bool ShowHelp()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

				// Unlike the About and settings dialogs, ShowHelp is called without the window
				// handle.
				m_oPushbuttonPub.GUI.ShowHelp();
			}
			catch (Exception ex)
			{
				SelviDex.PushbuttonPub.log.Err("HelpCommand.ShowHelp", null, ex);
				result = false;
			}
			return result;
		}
		#endregion
	}
}
