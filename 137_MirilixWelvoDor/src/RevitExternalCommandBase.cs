using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SelviDex;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Base class for Mirilix Plugin commands in Revit
    /// </summary>
    public class RevitExternalCommandBase
    {
        #region public static data members
        /// <summary>
        /// PushbuttonPub instance - boolean set true when it's still not destroyed
        /// </summary>
        protected static PushbuttonPub m_oPushbuttonPub = null;
        /// <summary>
        /// Public so the add-in's shutdown can tell whether ClosePlugin has an object to close.
        /// </summary>
        public static bool m_bPushbuttonPub = false;

        /// <summary>
        /// sets a new view name
        /// which overrides the original view name in Revu
        /// used for pdf conversion
        /// </summary>
        public static void OnViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            // viewName name for conversion
            APlugin.ActiveViewName = e.CurrentActiveView.Title;
        }
        #endregion
        #region private members
        /// <summary>
        /// Revit UIApplication
        /// </summary>
        protected static UIApplication m_oApplication = null;

        /// <summary>
        /// Mirilix analytics object for tracking feature user metrics 
        /// </summary>
        protected static IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();
        #endregion

        /// <summary>
        /// Checks the state of the Mirilix PushbuttonPub / Plugin object.
        /// </summary>
        /// <returns>True if the Push button Pub is initialized and false otherwise</returns>
        protected bool IsInitialized()
        {
            return m_bPushbuttonPub;
        }

        /// <summary>
        /// Checks the Mirilix plugin registration state
        /// </summary>
        /// <returns>True if registered, false otherwise.</returns>
        protected bool CheckRegistration()
        {
            // Returns false when the plugin is not registered; the final false argument is passed
            // through to ShowRegister unchanged.
            return PushbuttonPub.ShowRegister(Process.GetCurrentProcess().MainWindowHandle, pbPluginType.Revit, false, CoreLoc.Translated.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName);
        }

        /// <summary>
        /// Plugin initialization logic placeholder
        /// </summary>
        /// <param name="commandData">The revit command data</param>
        protected virtual pbResult Initialize(ExternalCommandData commandData)
		{
			// Subclasses must override this; the base always reports failure.
			return pbResult.pbCreateNativeAppPluginFailed;
		}

		/// <summary>
		/// Utility method to transform error codes into readable error descriptions
		/// </summary>
		protected string GetErrorMessageString(pbResult result)
		{
			string resultstring = string.Empty;

			switch (result)
			{
				case pbResult.pbCreateNativeAppFailed:
					resultstring = "Create native application failed.";
					break;
				case pbResult.pbCreateNativeAppPluginFailed:
					resultstring = "Could not create Mirilix Plugin for Revit.";
					break;
                case pbResult.pbNativeAppTypeUnknown:
					resultstring = "Native application type unknown.";
					break;
                // pbOk and other codes without their own case all map to the generic text.
                default:
					resultstring = "Undefined error.";
					break;
			}

			return resultstring;
		}

        protected virtual string GetOutputFileName(UIDocument doc, View3D activeView)
        {
            string name = string.Empty;
            string separator = string.Empty;
            // Without a document title the name is only the view title and has no leading
            // separator.
            if (!string.IsNullOrEmpty(doc.Document?.Title))
            {
                name = System.IO.Path.GetFileNameWithoutExtension(doc.Document.Title);
                separator = " - ";
            }

            if (!string.IsNullOrEmpty(activeView.Title))
            {
                name += separator + activeView.Title;
            }

            // Each invalid file-name character becomes an underscore, e.g. "Model - A/B" becomes
            // "Model - A_B".
            name = string.Join("_", name.Split(System.IO.Path.GetInvalidFileNameChars()));
            // The name is capped at 252 characters, so a four-character extension such as ".pdf"
            // brings it to 256.
            if (name.Length > 252)
            {
                name = name.Substring(0, 252);
            }
            return name;
        }

        /// <summary>
        /// Closes the Mirilix desktop application.
        /// </summary>
        public static void ClosePlugin()
        {
            // Throws if no command has created the plugin; callers check m_bPushbuttonPub first.
            m_oPushbuttonPub.Plugin.QuitApp();
        }
    }
}
