using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;
using System;

namespace Mirilix.WelvoDor
{
	[Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class HelpCommand : RevitExternalCommand, IExternalCommand
	{
        /// <summary>
        /// Executes the help command to display the mirilix help dialog.
        /// </summary>
        /// <param name="commandData">revit command data object</param>
        /// <param name="message">arbitrary message string</param>
        /// <param name="elements">arbitrary element set</param>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
            try
			{
				// Help needs the shared plugin built first because the GUI object lives on it.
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
				// Any failure is logged in ShowHelp and reported to the host as Failed without a
				// message.
				if (!this.ShowHelp())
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
        /// Displays the Mirilix help dialog box.
        /// </summary>
        private bool ShowHelp()
		{
			bool result = true;
			try
			{
				IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

				// ShowHelp takes no owner window.
				m_oPushbuttonPub.GUI.ShowHelp();
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("HelpCommand.ShowHelp", null, ex);
				result = false;
			}
		
			return result;
		}
	}
}
