using System;
using System.Collections.Generic;
using Mirilix.Core.Registration;
using Mirilix.Interop.acad;
using Mirilix.MilaVan;
using SelviDex;
using Xunit;
using Host = Mirilix.Tests.Part076.AcadPlugin23Tests;

namespace Mirilix.Tests.Part076
{
    // The main program picks the AutoCAD plug-in of the running release (17 .. 25.1). Each release plug-in starts
    // on AutoCAD's application as the 23 one does (played by AcadPlugin23Tests' plain objects), stops at the
    // installer's job options, and then wraps the active drawing in its own release's document.
    public class AcadReleasePluginsTests
    {
        public AcadReleasePluginsTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        public static IEnumerable<object[]> Releases()
        {
            yield return new object[] { new AcadPlugin17(new int[0]), typeof(AcadNativeDoc17) };
            yield return new object[] { new AcadPlugin18(new int[0]), typeof(AcadNativeDoc18) };
            yield return new object[] { new AcadPlugin19(new int[0]), typeof(AcadNativeDoc19) };
            yield return new object[] { new AcadPlugin20(new int[0]), typeof(AcadNativeDoc20) };
            yield return new object[] { new AcadPlugin21(new HashSet<ProductCodeEnum>()), typeof(AcadNativeDoc21) };
            yield return new object[] { new AcadPlugin22(new HashSet<ProductCodeEnum>()), typeof(AcadNativeDoc22) };
            yield return new object[] { new AcadPlugin24(), typeof(AcadNativeDoc24) };
            yield return new object[] { new AcadPlugin241(), typeof(AcadNativeDoc24) };   // 24.1 keeps the 24 document
            yield return new object[] { new AcadPlugin242(), typeof(AcadNativeDoc242) };
            yield return new object[] { new AcadPlugin243(), typeof(AcadNativeDoc243) };
            yield return new object[] { new AcadPlugin25(), typeof(AcadNativeDoc25) };
            yield return new object[] { new AcadPlugin251(), typeof(AcadNativeDoc251) };
        }

        [Theory]
        [MemberData(nameof(Releases))]
        public void EachReleaseStartsOnTheHostAndWrapsTheActiveDrawingInItsOwnDocument(AcadPlugin plugin, Type docType)
        {
            var host = new Host.HostApplication();
            var drawing = new Host.HostDocument { Name = "tower.dwg", FullName = "C:\\plans\\tower.dwg" };
            drawing.Layouts.Items.Add(new Host.HostLayout { Name = "Model", TabOrder = 0 });
            drawing.Layouts.Items.Add(new Host.HostLayout { Name = "A101", TabOrder = 1 });
            drawing.ActiveLayout = drawing.Layouts.Items[1];
            host.Documents.Items.Add(drawing);

            var error = Assert.Throws<System.IO.DirectoryNotFoundException>(() => plugin.Initialize(new AcadApplication(host)));
            Assert.Contains("Settings", error.Message);

            ANativeDoc doc = plugin.GetActiveDoc();
            Assert.IsType(docType, doc);
            Assert.Equal("A101", doc.CurrentSheetName);
        }

        // A point release gives its version as AutoCAD numbers it (24.1 for the 24.1 plug-in).
        [Theory]
        [InlineData(typeof(AcadPlugin241), "24.1")]
        [InlineData(typeof(AcadPlugin242), "24.2")]
        [InlineData(typeof(AcadPlugin243), "24.3")]
        [InlineData(typeof(AcadPlugin251), "25.1")]
        public void APointReleaseGivesItsVersionAsMajorDotMinor(Type pluginType, string version)
        {
            var plugin = (AcadPlugin)Activator.CreateInstance(pluginType);
            Assert.Equal(version, plugin.PluginVersion);
        }
    }
}
