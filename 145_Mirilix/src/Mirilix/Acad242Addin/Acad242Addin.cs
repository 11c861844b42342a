using System;
using System.Linq;

namespace Mirilix.Acad242Addin
{
    public class Acad242Addin : AcadAddin.ACadAddin, Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
		private const string AUTO_CAD242             = "AutoCAD242";
        private const string AUTO_CAD_VERSION        = "242";

        //======================================================================================

        // Add the applicable commands
        protected override void AddTasks()
        {
            // Registers the commands for this AutoCAD version.
            Mirilix.AcadTasks.AcadTasks.AddTasks(AUTO_CAD_VERSION);
        }
        //======================================================================================

        protected override void ConnectToPlugin()
        {
            // Set a new instance for PushButton Publisher object.
            m_oBBPbPub = new SelviDex.PushbuttonPub();

            if (m_oBBPbPub != null)
            {
                // Connect to the Application
                m_oBBPbPub.AppConnect(AUTO_CAD242, Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin + " " + AUTO_CAD_VERSION, Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication);

                // Although we use the static global variable, we do not need to read it from the CommandLine
                m_sVersion   = SelviDex.PushbuttonPub.Version;

                // Only once this is set does DisconnectFromPlugin detach.
                m_bBBPbPub   = true;
            }
        }

        protected override void DisconnectFromPlugin()
        {
            // When the AutoCAD will shute down the application this function is called
            if (m_bBBPbPub && m_oBBPbPub != null)
            {
                // Detach the application
                m_oBBPbPub.AppDisconnect();
                // Cleared so a repeated shutdown call does nothing.
                m_oBBPbPub = null;
            }
        }
    }
}
