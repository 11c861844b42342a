extern alias torrabex;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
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

        // Under a comma-decimal culture the camera at (2.5, 1.5, 40), looking at the origin, is
        // written and read back in invariant form, so the default view sits at x 2.5, y 1.5, z 40.
        [Fact]
        public void CreateU3DUnderGermanCultureKeepsTheCameraPosition()
        {
            Application host = SquarePartHost();
            host.ActiveView.Camera = new Camera { Eye = new Point { X = 2.5, Y = 1.5, Z = 40 }, Width = 20, Height = 20 };
            string u3d = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "torrabex-square.u3d");
            File.Delete(u3d);
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                ((ButtonDefinition)host.CommandManager.ControlDefinitions["Autodesk:TorraBex:CreateU3D"]).Execute();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }

            // The view node's camera-to-world matrix ends in the eye as its translation row.
            string eye = System.BitConverter.ToString(new[] { 2.5f, 1.5f, 40f }.SelectMany(System.BitConverter.GetBytes).ToArray());
            Assert.True(System.BitConverter.ToString(File.ReadAllBytes(u3d)).Contains(eye), "no view at (2.5, 1.5, 40) in the U3D");
        }

        // Copy 3D to Clipboard writes the model to a temp name and leaves no empty placeholder
        // file behind.
        [Fact]
        public void CopyToClipboardLeavesNoEmptyTempFile()
        {
            Application host = SquarePartHost();
            string[] before = Directory.GetFiles(Path.GetTempPath(), "*.tmp.u3d");

            ((ButtonDefinition)host.CommandManager.ControlDefinitions["Autodesk:TorraBex:Copy3DToClipboard"]).Execute();

            string u3d = Directory.GetFiles(Path.GetTempPath(), "*.tmp.u3d").Except(before).Single();
            File.Delete(u3d);
            Assert.False(File.Exists(Path.ChangeExtension(u3d, null)), "placeholder left: " + Path.ChangeExtension(u3d, null));
        }

        private static Application SquarePartHost()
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
            new torrabex::TorraBex.AddInServer().Activate(new ApplicationAddInSite { Application = host }, true);
            return host;
        }
    }
}
