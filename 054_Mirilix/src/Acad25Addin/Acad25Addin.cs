/*
 * Plugs the AutoCAD 25 build into the shared add-in base. It registers the version-specific tasks
 * and opens a PushbuttonPub connection, recording its version and a connected flag.
 * DisconnectFromPlugin checks that flag and the instance before releasing the connection.
 */
using Mirilix.AcadAddin;
using Autodesk.AutoCAD.ApplicationServices;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;

namespace Mirilix.Acad25Addin
{
    public class Acad25Addin : ACadAddin, Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        const string AUTO_CAD25 = "AutoCAD25";
        const string AUTO_CAD_VERSION = "25";

        protected override void AddTasks()
        {
             AcadTasks.AcadTasks.AddTasks(AUTO_CAD_VERSION);
        }

        protected override void ConnectToPlugin()
        {
            m_oBBPbPub = new PushbuttonPub();

            var subProduct = UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin;
            // The display name is the brand's plug-in sub-product name with " 25" appended, so a
            // sub-product S is shown as "S 25".
            m_oBBPbPub.AppConnect(AUTO_CAD25, subProduct + " 25", Application.AcadApplication);

            m_sVersion = PushbuttonPub.Version;
            m_bBBPbPub = true;
        }

        protected override void DisconnectFromPlugin()
        {
            if (m_bBBPbPub && m_oBBPbPub != null)
            {
                m_oBBPbPub.AppDisconnect();
                m_oBBPbPub = null;
            }
        }
    }
}
