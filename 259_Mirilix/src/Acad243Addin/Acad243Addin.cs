/*
 * Specializes the shared ACadAddin base for the version string "243", which is passed when
 * registering tasks. ConnectToPlugin creates a PushbuttonPub, connects it under a display name
 * built from the brand manager's AutoCAD sub-product plus " 243", copies the plugin's version, and
 * sets the connected flag. DisconnectFromPlugin reverses this.
 */
using Autodesk.AutoCAD.Runtime;
using Mirilix.Core.Brand;
using SelviDex;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using System;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Mirilix.AcadAddin;
using Mirilix.AcadTasks;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Runtime.Remoting.Contexts;

namespace Mirilix.Acad243Addin
{
    public class Acad243Addin : ACadAddin, IExtensionApplication
    {
        private const string AUTO_CAD243 = "AutoCAD243";
        private const string AUTO_CAD_VERSION = "243";

        protected override void AddTasks()
        {
            AcadTasks.AcadTasks.AddTasks(AUTO_CAD_VERSION);
        }
        protected override void ConnectToPlugin()
        {
            m_oBBPbPub = new PushbuttonPub();
            Mirilix.Core.Utilities.Brand.IBrandManager oBrandPlugin = UtilitiesFactory.Worker.GetBrand();
            m_oBBPbPub.AppConnect(AUTO_CAD243, oBrandPlugin.SubProductAcadPlugin + " 243", Acad.AcadApplication);
            m_sVersion = PushbuttonPub.Version;
            m_bBBPbPub = true;
        }

        protected override void DisconnectFromPlugin()
        {
            // Both checks are needed: the flag is set only after AppConnect returns, and the null
            // check stops a second call from touching a released object.
            if(m_bBBPbPub && m_oBBPbPub!=null)
            {
                 m_oBBPbPub.AppDisconnect();
                 m_oBBPbPub = null;
            }
        }
    }
}
