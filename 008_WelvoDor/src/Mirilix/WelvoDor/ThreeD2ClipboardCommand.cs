/*
 * Copies the active 3D view to the clipboard through the Revit3DConversion class from the assembly
 * aliased as WelvoDor007. Execute runs the shared Initialize, then requires CheckRegistration to
 * pass, and then calls Copy3DToClipboard. That method accepts only an orthographic 3D view, shows
 * an error box and returns false for any other view, records the use in analytics when an
 * analytics worker exists, and returns the converter's result. Any exception is reported to
 * analytics, logged and turned into false.
 */
extern alias WelvoDor007;
using System;
using Mirilix.Plugin.Localization;
using SelviDex;
using WelvoDor007::Mirilix.WelvoDor.U3D;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// With ReadOnly mode, Revit opens no transaction for this command and the command may not
    /// start one.
    /// </summary>
    [Transaction( TransactionMode.ReadOnly )]
    [Regeneration( RegenerationOption.Manual )]
    public class ThreeD2ClipboardCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand implementation
        public Result Execute( ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements )
        {
            try
            {
                pbResult result = Initialize( commandData );
                if ( result != pbResult.pbSuccess )
                {
                    message = GetErrorMessageString( result );
                    return Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Result.Failed;
            }

            // CheckRegistration runs outside any try block, so an exception from it reaches Revit
            // directly. A false result fails the command without a message.
            if (!CheckRegistration())
            {
                return Result.Failed;
            }

            try
            {
                // A false result means nothing was copied.
                if (!Copy3DToClipboard())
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
        #endregion

        #region Others
        /// <summary>
        /// Copies the active 3D view to the clipboard.
        /// </summary>
        /// <returns>true if successful, otherwise false</returns>
        private bool Copy3DToClipboard()
        {
            bool ret = true;
            try
            {
                UIDocument doc = m_oApplication.ActiveUIDocument;

                if ( doc is null )
                {
                    // A missing UI document is thrown instead of returned, so the catch below logs
                    // it and reports it to analytics.
                    throw new Exception( "ActiveUIDocument is null." );
                }

                View3D activeView = doc.ActiveView as View3D;

                // If the active view is not a 3D view, the user sees an error box, and the false
                // return fails the command without a message.
                if ( activeView is null )
                {
                    System.Windows.Forms.MessageBox.Show( CoreLoc.Translated.MSG_ERR_NOTA3DView, CoreLoc.Translated.MSG_ERR_3DError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand );
                    return false;
                }

                // Perspective views are rejected in the same way, so only orthographic 3D views
                // reach the converter.
                if ( activeView.IsPerspective )
                {
                    System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.MSG_ERR_Perspective, CoreLoc.Translated.MSG_ERR_3DError, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand );
                    return false;
                }

                // _analytics reads UtilitiesFactory.Worker again on each access and is null when
                // no worker exists, in which case the ?. operator skips tracking.
                _analytics?.EventTrack( Core.Analytics.AnalyticsCategory.Revit, "Copy3DToClipboard" );

                Revit3DConversion oConvert = new Revit3DConversion( m_oApplication );

                ret = oConvert.Copy3DToClipboard();

            }
            catch ( Exception ex )
            {
                _analytics?.HandledException( ex, "Error copying 3D clipboard PDF from Revit" );
                PushbuttonPub.log.Err( "ThreeD2ClipboardCommand.Copy3DToClipboard", null, ex );
                ret = false;
            }

            return ret;
        }
        #endregion
    }
}
