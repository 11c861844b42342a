using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Mirilix.Plugin.Localization;
using SelviDex;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.Attributes;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;

using Color = Autodesk.Revit.DB.Color;

namespace Mirilix.WelvoDor
{
    public class RevitExternalCommandBase
    {
        #region fields
        /// <summary>
        /// Static fields shared by all commands for the whole Revit session. They are set by the
        /// first successful Initialize.
        /// </summary>
        protected static PushbuttonPub m_oPushbuttonPub;
        public static bool m_bPushbuttonPub = false;
        protected static UIApplication m_oApplication;
        #endregion

        /// <summary>
        /// Evaluated on every access and may be null, so callers use ?. on it.
        /// </summary>
        protected static IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();

        #region methods
        public RevitExternalCommandBase() { }

        /// <summary>
        /// Called whenever a view is activated.  
        /// Assigns the title of the current view to 
        /// the APlugin.ActiveViewName property. This 
        /// allows the UI to gray out options which don't 
        /// have meaning in the current context.
        /// </summary>
        /// <param name="sender">Automatic parameter</param>
        /// <param name="e">Automatic parameter</param>
        public static void OnViewActivated( object sender, ViewActivatedEventArgs e )
        {
            // CurrentActiveView is the view Revit has just activated.
            APlugin.ActiveViewName = e.CurrentActiveView.Title;
        }
        protected bool IsInitialized()
        {
            return m_bPushbuttonPub;
        }
        protected bool CheckRegistration()
        {
            //Check Registration
            //Get the Revit main window handle and set it to parent windows handle
            IntPtr hwnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

            // Shows or checks registration for the tool plugin type. A false result stops the
            // calling command.
            return PushbuttonPub.ShowRegister( hwnd, pbPluginType.Revit, false, Core.Localization.CoreLoc.Translated.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName );

        }
        /// <summary>
        /// The base version always fails. Derived commands supply the real setup.
        /// </summary>
        protected virtual pbResult Initialize( Autodesk.Revit.UI.ExternalCommandData commandData )
        {
            return pbResult.pbCreateNativeAppPluginFailed;
        }

        protected string GetErrorMessageString( pbResult result )
        {
            string strMessage = string.Empty;
            switch ( result )
            {
                case pbResult.pbCreateNativeAppFailed:
                    strMessage = "Create native application failed.";
                    break;

                case pbResult.pbCreateNativeAppPluginFailed:
                    strMessage = "Could not create Mirilix Plugin for Revit.";
                    break;

                case pbResult.pbNativeAppTypeUnknown:
                    strMessage = "Native application type unknown.";
                    break;

                default:
                    strMessage = "Undefined error.";
                    break;
            }

            return strMessage;

        }


        /// <summary>
        /// Determines the name of the output file.
        /// Note: This will :
        /// A) Replace any invalid characters in the file name with '_'
        /// B) Prepends the document and view name together (as well as shortening the
        ///    filename as necessary
        /// </summary>
        /// <param name="doc">Current UI Document</param>
        /// <param name="activeView">The active 3d View</param>
        /// <returns>The name of the target output file, with no extension.</returns>
        protected virtual string GetOutputFileName( UIDocument doc, View3D activeView )
        {
            // Example: document "Tower.rvt" with view "{3D}" gives "Tower - {3D}". The separator
            // appears only when there is a document title.
            string documentName = string.Empty;

            string spacer = string.Empty;
            if ( !string.IsNullOrEmpty( doc.Document?.Title ) )
            {
                documentName = Path.GetFileNameWithoutExtension( doc.Document.Title );
                spacer = " - ";
            }

            if ( !string.IsNullOrEmpty( activeView.Title ) )
            {
                documentName = documentName + spacer + activeView.Title;
            }

            // Each invalid character becomes one '_', for example "a/b" becomes "a_b".
            char[] invalidChars = Path.GetInvalidFileNameChars();

            // Splits the string by all the invalid chars and then recombines with '_', 
            // which keeps all the 'regular' chars and replaces each of the invalid ones.
            documentName = string.Join( "_", documentName.Split( invalidChars ) );

            // Save room for the .pdf
            if ( documentName.Length > 252 )
                documentName = documentName.Substring( 0, 252 ); // Essentially Left( 252 ).

            return documentName;
        }
        public static void ClosePlugin()
        {
            // Throws if no command has initialized the plugin. OnShutdown checks m_bPushbuttonPub
            // first.
            m_oPushbuttonPub.Plugin.QuitApp();
        }
        #endregion
    }
}
