/*
 * Copies the active 3D view to the clipboard through the aliased Revit3DConversion converter.
 * Execute initializes the shared PushbuttonPub and checks plug-in registration. Copy3DToClipboard
 * then validates the view before converting, and every failure path ends as Result.Failed.
 */
extern alias WelvoDor007;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.Core.Analytics;
using Mirilix.Plugin.Localization;
using SelviDex;
using System;
using System.Windows.Forms;

namespace Mirilix.WelvoDor
{
	/// <summary>
	/// ReadOnly transaction mode lets Revit run the command without granting it changes to the
	/// model.
	/// </summary>
	[Transaction(TransactionMode.ReadOnly)]
	[Regeneration(RegenerationOption.Manual)]
	public class ThreeD2ClipboardCommand : RevitExternalCommand, IExternalCommand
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

            // Registration is checked only after Initialize, because CheckRegistration reads the
            // version name from m_oApplication, which Initialize sets. A false result fails
            // without a message.
            if (!this.CheckRegistration())
            {
                return Result.Failed;
            }

            try
			{
				// A false result means nothing was copied.
				if (!this.Copy3DToClipboard())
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

		private Boolean Copy3DToClipboard()
		{
			Boolean result = true;
			try
			{
                // A missing document is thrown so that it follows the logged, analytics-tracked
                // catch path rather than a message box.
                UIDocument doc = m_oApplication.ActiveUIDocument ?? throw new Exception("ActiveUIDocument is null.");
    
                View3D activeView = doc.ActiveView as View3D;
                if (activeView == null)
                {
                    MessageBox.Show(CoreLoc.Translated.MSG_ERR_NOTA3DView, CoreLoc.Translated.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // A view that passes the View3D cast is still rejected when it is perspective, so
                // only orthographic 3D views reach the converter.
                if (activeView.IsPerspective)
                {
                    MessageBox.Show(CoreLoc.Translated.MSG_ERR_Perspective, CoreLoc.Translated.MSG_ERR_3DError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Tracked only after both checks pass. _analytics is null when there is no
                // utilities worker, hence the null-conditional calls.
                _analytics?.EventTrack(AnalyticsCategory.Revit, "Copy3DToClipboard");

                WelvoDor007::Mirilix.WelvoDor.U3D.Revit3DConversion converter = new WelvoDor007::Mirilix.WelvoDor.U3D.Revit3DConversion(m_oApplication);
				result = converter.Copy3DToClipboard();
			}
			catch (Exception ex)
			{
                _analytics?.HandledException(ex, "Error copying 3D clipboard PDF from Revit");
				PushbuttonPub.log.Err("ThreeD2ClipboardCommand.Copy3DToClipboard", null, ex);
				result = false;
			}

			return result;
		}

	}
}
