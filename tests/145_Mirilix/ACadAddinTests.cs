using System;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using Mirilix.AcadAddin;
using Mirilix.Core.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.AcadAddin
{
    // The add-in's start (145's ACadAddin): AutoCAD reads the assembly's ExtensionApplication attribute, creates
    // the start class and calls Initialize, then runs its commands by name. The 3D commands (BSIU3D, BSIPDF3D)
    // first explode the drawing's texts and send the export's second stage to the command line; they do so only
    // once a release start (Acad242/243/25, which connect the PDF plug-in) has connected.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class ACadAddinTests
    {
        [Fact]
        public void WithoutAConnectedPlugIn_TheStartLoadsAndThe3DCommandsSendNothing()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            string installKey = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\";
            object installFolder;
            using (var k = Registry.LocalMachine.CreateSubKey(installKey)) { installFolder = k.GetValue("InstallFolder"); k.DeleteValue("InstallFolder", false); }

            var db = new Database();
            var modelSpace = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            db.CurrentSpaceId = db.AddObject(modelSpace);
            modelSpace.Entities.Add(db.AddObject(new DBText { TextString = "Level 1" }));
            var document = Application.DocumentManager.Add(db, "tower.dwg");

            var start = (IExtensionApplication)Activator.CreateInstance(
                typeof(ACadAddin).Assembly.GetCustomAttribute<ExtensionApplicationAttribute>().Type);
            try
            {
                start.Initialize();
                var addin = (ACadAddin)start;
                addin.BSIU3D();
                addin.BSIPDF3D();

                Assert.Empty(document.SentCommands);
            }
            finally
            {
                start.Terminate();
                if (installFolder != null)
                    using (var k = Registry.LocalMachine.CreateSubKey(installKey)) k.SetValue("InstallFolder", installFolder);
            }
        }
    }
}
