using System;
using SelviDex;
using ModernAcadApp = Mirilix.Interop.acad.AcadApplication;
using AcadDoc = Mirilix.Interop.acad.AcadDocument;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Specifies AutoCAD documents.  This class supports interfacing with AutoCAD 2018.
    /// </summary>
    public class AcadNativeDoc22 : AcadNativeDoc
    {
        #region Constructors

        /// <summary>
        /// Creates an AcadNativeDoc22
        /// </summary>
        /// <param name="pPlugin"></param>
        public AcadNativeDoc22(SelviDex.APlugin pPlugin)
            : base(pPlugin)
        {
        }
        #endregion

        /// <summary>
        /// Create an acad page setup.  This is what will do the page setup overrides to export the orientation
        /// </summary>
        /// <returns>A new AcadPageSetup</returns>
        internal override AcadPageSetup CreatePageSetup()
        {
            return new AcadPageSetup22();
        }

        /// <summary>
        /// Handle a Failure to reset plotter hence report it.
        /// </summary>
        internal override void DetermineResetPlotterError()
        {
            //No need to potentially throw ali multiple times as its most probably the same issue eg no admin rights to delegateconfig folder

            if (!AutocadPlugin.AcadResetPrefs())
            {
                // The message names the printer config folder the reset could not touch, read from
                // the open document's preferences.
                string sMessage = System.String.Format(Properties.Resources.MSG_ERR_NO_RESET_PLOTTER_FOLDER, this.AcadDoc.Application.Preferences.Files.PrinterConfigPath);
                SDK.PushbuttonPub.log.Err(null, sMessage, null);
            }
        }
    }
}
