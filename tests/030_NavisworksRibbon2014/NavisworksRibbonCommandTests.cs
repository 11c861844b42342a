extern alias Nav2014;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.Plugins;
using Xunit;
using Handler2014 = Nav2014::NavisworksRibbon2014.NavisworksRibbonCommandHandler;
using NwApplication = Autodesk.Navisworks.Api.Application;

namespace Mirilix.Tests.Part030
{
    /// <summary>
    /// Plays Navisworks for the ribbon add-in: a stand-in model with one selected item made of two
    /// triangles and the COM path the host hands out for it.
    /// </summary>
    [Collection("Navisworks host")]
    public class NavisworksRibbonCommandTests : IDisposable
    {
        // The handler connects the add-in's assembly resolver, which stays for the host's life: the test process
        // goes on, so it is let go.
        public void Dispose()
        {
            Nav2014::AssemblyResolver.Disconnect();
        }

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

        private sealed class Paths : InwSelectionPathsColl
        {
            private readonly int count;
            public Paths(int count) { this.count = count; }
            public string ObjectName => "paths";
            public IEnumerator GetEnumerator() { for (int i = 0; i < count; i++) yield return new Path(); }
        }

        private sealed class Selection : InwOpSelection
        {
            private readonly int count;
            public Selection(int count) { this.count = count; }
            public string ObjectName => "selection";
            public InwSelectionPathsColl Paths() => new Paths(count);
        }

        /// <summary>
        /// The host's model: one slab selected, and the COM selection it hands out for items. The
        /// process's registration is the one over the refusing licensing stand-in and a registry with
        /// no licence, made before the add-in asks for it.
        /// </summary>
        private static void OpenModel(string title)
        {
            Assert.NotNull(Mirilix.Tests.CoreRegistration.RegistrationHost.Registration);
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            var slab = new ModelItem
            {
                DisplayName = "Slab", ClassName = "Shell", HasModel = true,
                Geometry = new ModelGeometry { ActiveColor = new ModelColor(0.5, 0.25, 0), ActiveTransparency = 0 }
            };
            NwApplication.ActiveDocument = new Document { Title = title };
            NwApplication.ActiveDocument.CurrentSelection.SelectedItems.Add(slab);
            ComApiBridge.Converter = items => new Selection(items.Count);
        }

        private static Timer CloseWindows()
        {
            var timer = new Timer { Interval = 300 };
            // only the windows of this test's thread: other hosts' tests run beside it
            timer.Tick += (s, e) => { foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(w => !w.InvokeRequired).ToList()) f.Close(); };
            timer.Start();
            return timer;
        }

        [Fact]
        public void HostRunsCopyToClipboard_WithNoLicence_TheCommandStopsAtTheCheck()
        {
            OpenModel("Tower.nwd");
            Clipboard.SetText("before");

            // The host finds the command plug-in by its Plugin attribute and calls it by the ribbon's id.
            Type start = typeof(Handler2014).Assembly.GetTypes()
                .Single(t => t.BaseType == typeof(CommandHandlerPlugin) && t.GetCustomAttributes(typeof(PluginAttribute), false).Length == 1);
            var plugin = (CommandHandlerPlugin)Activator.CreateInstance(start);
            Assert.True(plugin.CanExecuteCommand("ID_COPY2CLIPBOARD").IsEnabled);
            int result;
            using (CloseWindows())
            {
                result = plugin.ExecuteCommand("ID_COPY2CLIPBOARD");
            }

            Assert.Equal(0, result);
            Assert.False(Clipboard.GetDataObject().GetDataPresent("Mirilix.Core.Utilities.Redline.U3DClipboardData"));
            Assert.Equal("before", Clipboard.GetText());
        }

        [Fact]
        public void CopyToClipboardBehindTheCheck_WritesTheSelectionAsAU3DModelAndPutsItsPathThere()
        {
            OpenModel("Tower.nwd");

            var handler = new Handler2014();
            Assert.Equal(0, handler.Copy2Clipboard());

            var path = (string)Clipboard.GetDataObject().GetData("Mirilix.Core.Utilities.Redline.U3DClipboardData");
            byte[] bytes = File.ReadAllBytes(path);
            Assert.Equal("U3D\0", Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Contains("Slab", Encoding.ASCII.GetString(bytes));
            File.Delete(path);
        }

        [Fact]
        public void ConvertToU3D_WritesTheSelectionToTheFileItIsGiven()
        {
            OpenModel("Tower.nwd");
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Tower-" + Guid.NewGuid().ToString("N") + ".u3d");
            try
            {
                Assert.True(new Handler2014().ConvertToU3D(path, 0));

                byte[] bytes = File.ReadAllBytes(path);
                Assert.Equal("U3D\0", Encoding.ASCII.GetString(bytes, 0, 4));
                Assert.Contains("Slab", Encoding.ASCII.GetString(bytes));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Create PDF behind the command's licence check, as CreatePDF runs it for a chosen "<pdf>": the
        // selection is written as "<pdf>.u3d", the request file names both, and the 3D helper program (019),
        // past its own entitlement check, reads the request and makes the PDF with the model as a 3D annotation.
        [Fact]
        public void CreatePdfBehindTheCheck_TheHelperMakesThePdfFromTheAddinsRequest()
        {
            OpenModel("Tower.nwd");
            string pdf = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Tower-" + Guid.NewGuid().ToString("N") + ".pdf");
            string request = null;
            try
            {
                var handler = new Handler2014();
                Assert.True(handler.ConvertToU3D(pdf + ".u3d", 0));
                request = handler.SaveInput2XML(pdf + ".u3d", pdf);

                var configuration = new Mirilix.U3D2PDF.ConverterConfiguration();
                configuration.LoadFromXMLFile(request);
                Assert.Equal(pdf, configuration.PDFFileName);
                DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
                Assert.True(Mirilix.ThreeD.U3D2PDF.U3D2PDFConverter.GeneratePDFFromU3D(configuration.U3DFileName, configuration.PDFFileName));

                string text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(pdf));
                Assert.StartsWith("%PDF-", text);
                Assert.Contains("/U3D", text);
            }
            finally
            {
                foreach (string f in new[] { pdf, pdf + ".u3d", request })
                    if (f != null)
                        File.Delete(f);
            }
        }
    }
}
