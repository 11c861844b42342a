using System;
using System.IO;
using System.Xml;
using Mirilix.Admin.Library.Plugin.RevitAddinsIO;
using Xunit;

namespace Mirilix.Tests.AdminLibrary
{
    /// <summary>
    /// The Revit add-in manifest (mirilixAddin&lt;year&gt;.addin) as the Revit plug-in registers its add-in in it and
    /// reads it back: the saved file loads as XML, and a comment in it does not hide the entry.
    /// </summary>
    public class RevitAddinsTests
    {
        private const string CLASS = "Mirilix.WelvoDor.RevitAddin";
        private const string DLL = @"C:\ProgramData\Mirilix\Pushbutton PDF\Revit\Revit2022\WelvoDorAddin2022.dll";

        [Fact]
        public void TheManifestIsSavedAsXmlAndReadBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "addin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "mirilixAddin2015.addin");
                Assert.True(RevitAddinsFileIO.LoadFromXMLFile(file).RegisterAddin(CLASS, DLL, "2015"));
                new XmlDocument().Load(file);

                File.WriteAllText(file, File.ReadAllText(file).Replace("<RevitAddIns>", "<RevitAddIns>\n   <!-- Revit 2022 -->"));
                RevitAddinsFileIO manifest = RevitAddinsFileIO.LoadFromXMLFile(file);
                Assert.True(manifest.AddinExists(CLASS, DLL) && manifest.IsYearMatch("2015"));
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
