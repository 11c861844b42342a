/*
 * Shows the plug-in log as a Revit external command. Execute runs Initialize, which sets up the
 * shared PushbuttonPub on first use, and calls ShowLog only on success, mapping error codes and
 * exceptions to Result.Failed.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;

namespace Mirilix.WelvoDor
{
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class ShowLogCommand : RevitExternalCommand, IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
		 try
			{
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
				if (!this.ShowLog())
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

		private bool ShowLog()
		{
			bool result = true;

			try
			{
				// The static PushbuttonPub.ShowLog takes no window handle. Any exception is logged
				// under this method's name and reported as false.
				PushbuttonPub.ShowLog();
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("ShowLogCommand.ShowLog", null, ex);
				result = false;
			}	
			return result;
		}
	}
}
