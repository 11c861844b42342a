extern alias torrabex;
using System.IO;
using System.Text;
using Inventor;
using Microsoft.Win32;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
using Application = Inventor.Application;

namespace Mirilix.Tests.TorraBex
{
    // Inventor loads the add-in (AddInServer.Activate with its add-in site); the user clicks Create U3D
    // on a part of one square face.
    public class InventorAddinTests
    {
        [Fact]
        public void ActivateBuildsThePanelAndCreateU3DWritesThePart()
        {
            WinUtilitiesFactory.Create(true);
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Software\Mirilix Software\Pushbutton PDF\Inventor"))
                k.SetValue("3DShowSaveAs", "0");
            var part = new PartDocument { FullFileName = "/models/torrabex-square.ipt" };
            var body = new SurfaceBody { CreatedByFeature = new PartFeature { Name = "Extrusion1" } };
            body.Faces.Add(new Face { VertexCoordinates = new double[] { 0, 0, 0, 10, 0, 0, 10, 10, 0, 0, 10, 0 }, VertexIndices = new[] { 1, 2, 3, 1, 3, 4 } });
            part.ComponentDefinition.SurfaceBodies.Add(body);
            var host = new Application { ActiveDocument = part };
            host.ActiveView.Camera = new Camera { Eye = new Point { X = 5, Y = 5, Z = 40 }, Target = new Point { X = 5, Y = 5 }, Width = 20, Height = 20 };
            string u3d = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "torrabex-square.u3d");
            File.Delete(u3d);

            var addin = new torrabex::TorraBex.AddInServer();
            addin.Activate(new ApplicationAddInSite { Application = host }, true);
            Assert.Equal(1, host.UserInterfaceManager.Ribbons["Part"].RibbonTabs["id_AddInsTab"].RibbonPanels.Count);

            // The user clicks the Create U3D button.
            ((ButtonDefinition)host.CommandManager.ControlDefinitions["Autodesk:TorraBex:CreateU3D"]).Execute();

            Assert.True(File.Exists(u3d));
            byte[] head = new byte[4];
            using (FileStream f = File.OpenRead(u3d))
                f.Read(head, 0, 4);
            Assert.Equal("U3D\0", Encoding.ASCII.GetString(head));
        }
    }
}
