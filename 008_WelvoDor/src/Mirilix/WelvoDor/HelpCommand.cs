/*
 * Shows the plugin's help from the ribbon. Execute runs the shared one-time Initialize and then
 * ShowHelp, and it returns Failed with a message if initialization reports an error or either step
 * throws. ShowHelp returns false only after logging an exception.
 */
using System;
using Mirilix.Plugin.Localization;
using SelviDex;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;



namespace Mirilix.WelvoDor
{

    #region Command connectors
    [Transaction( TransactionMode.Manual )]
    [Regeneration( RegenerationOption.Manual )]
    public class HelpCommand : RevitExternalCommand, IExternalCommand
    {
        #region IExternalCommand implementation
        public HelpCommand() : base() { }


        public Result Execute( ExternalCommandData commandData, ref string message,
                                Autodesk.Revit.DB.ElementSet elements )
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

            try
            {
                if ( !ShowHelp() )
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
        private bool ShowHelp()
        {
            bool ret = true;
            try
            {

                //Get the Revit main window handle. This will set the parent window for dialog.
                IntPtr hwnd = m_oPushbuttonPub.Plugin.Hwnd;

                // GUI.ShowHelp returns nothing, so success here means only that no exception was
                // thrown.
                m_oPushbuttonPub.GUI.ShowHelp();
            }
            catch ( Exception ex )
            {
                PushbuttonPub.log.Err( "HelpCommand.ShowHelp", null, ex );
                ret = false;
            }

            return ret;
        }
        #endregion

    }
    #endregion

}
