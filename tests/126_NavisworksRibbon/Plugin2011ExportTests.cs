using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.Plugins;
using Microsoft.Win32;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Xunit;
using Old = Mirilix.NavisworksPlugin2011;
using NwApplication = Autodesk.Navisworks.Api.Application;

namespace Mirilix.Tests.NavisworksRibbon
{
    /// <summary>
    /// Plays Navisworks 2011 for the "Mirilix 3D" add-in: a stand-in model with one selected item made
    /// of two triangles and the COM path the host would hand out for it.
    /// </summary>
    [Collection("Navisworks host")]
    public class Plugin2011ExportTests
    {
        private const string Key = @"Software\Mirilix Software\Pushbutton PDF\Navisworks";

        private sealed class Vertex : InwSimpleVertex
        {
            private readonly Array values = Array.CreateInstance(typeof(float), new[] { 3 }, new[] { 1 });
            public Vertex(float x, float y, float z) { values.SetValue(x, 1); values.SetValue(y, 2); values.SetValue(z, 3); }
            public string ObjectName => "vertex";
            public object coord => values;
            public object normal => null;
            public object color => null;
        }

        private sealed class Transform : InwLTransform3f
        {
            public string ObjectName => "transform";
            public object Matrix
            {
                get
                {
                    var m = Array.CreateInstance(typeof(double), new[] { 16 }, new[] { 1 });
                    for (int i = 0; i < 16; i++) m.SetValue(i % 5 == 0 ? 1.0 : 0.0, i + 1);
                    return m;
                }
            }
        }

        /// <summary>A unit square in the XY plane, as two triangles.</summary>
        private sealed class Square : InwOaFragment3
        {
            public string ObjectName => "fragment";
            public InwLTransform3f GetLocalToWorldMatrix() => new Transform();
            public void GenerateSimplePrimitives(nwEVertexProperty bits, InwSimplePrimitivesCB cb)
            {
                cb.Triangle(new Vertex(0, 0, 0), new Vertex(1, 0, 0), new Vertex(1, 1, 0));
                cb.Triangle(new Vertex(0, 0, 0), new Vertex(1, 1, 0), new Vertex(0, 1, 0));
            }
        }

        private sealed class Fragments : InwNodeFragsColl
        {
            public string ObjectName => "fragments";
            public int Count => 1;
            public IEnumerator GetEnumerator() { yield return new Square(); }
        }

        private sealed class Path : InwOaPath3
        {
            public string ObjectName => "path";
            public InwNodeFragsColl Fragments() => new Fragments();
        }

        /// <summary>
        /// The add-in's export as its command runs it once the settings are taken: each selected item
        /// becomes a 3D object from the host's geometry and goes into the U3D file under the scene's
        /// group. (The command itself reaches this through the core's FormProgress and its settings
        /// dialog through BrandManager.PrinterName, whose resources the core does not carry yet.)
        /// </summary>
        private sealed class Export : Old.U3D.Navisworks3DModel
        {
            public void Write(string fileName)
            {
                m_oElements = NwApplication.ActiveDocument.CurrentSelection.SelectedItems;
                var file = new U3DFile(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory());
                file.NodePalette.Add("All", new U3DBlockGroupNode("All"));
                file.ViewNodePalette.Add("Default", new U3DBlockViewNode("Default", "camera_navisworks"));
                Insert3DObject(Create3DObject(new Path(), 0), file, "All");
                file.WriteToFile(fileName);
            }
        }

        [Fact]
        public void SelectedItem_IsWrittenAsAU3DModelWithItsTriangles()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            var slab = new ModelItem
            {
                DisplayName = "Slab", ClassName = "Shell", HasModel = true,
                Geometry = new ModelGeometry { ActiveColor = new ModelColor(0.5, 0.25, 0), ActiveTransparency = 0 }
            };
            NwApplication.ActiveDocument = new Document { Title = "Tower.nwd" };
            NwApplication.ActiveDocument.CurrentSelection.SelectedItems.Add(slab);

            string output = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mirilix-tests", "Tower.u3d");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(output));
            File.Delete(output);

            new Export().Write(output);

            byte[] bytes = File.ReadAllBytes(output);
            Assert.Equal("U3D\0", Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Contains("Slab", Encoding.ASCII.GetString(bytes));
        }

        [Fact]
        public void HostRunsTheCommand_WithNothingSelected_ItExportsNothing()
        {
            NwApplication.ActiveDocument = new Document { Title = "Empty.nwd" };
            // The host finds the add-in by its Plugin attribute and runs it.
            Type start = typeof(Old.ThreeDSettings).Assembly.GetTypes()
                .Single(t => t.GetCustomAttributes(typeof(PluginAttribute), false).Length == 1);
            var plugin = (AddInPlugin)Activator.CreateInstance(start);
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(w => !w.InvokeRequired).ToList()) f.Close(); };
            timer.Start();
            int result = plugin.Execute();
            timer.Dispose();
            Assert.Equal(-1, result);
        }
    }
}
