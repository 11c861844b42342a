using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Script;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Script
{
    // The script engine (a script parsed and run end to end), its document layer
    // (ScriptDocumentsProviderDefault, what the engine's New/Open/Save/Close commands call) and the
    // value encoding its commands read and write. Print() is not run: it opens the printer through
    // Windows' spooler (winspool).
    public class ScriptJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "script-" + Guid.NewGuid().ToString("N"));

        public ScriptJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private static Document ReadBack(Documents pDocuments, string pPath)
        {
            Document doc = pDocuments.Open(pPath, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        private string OnePagePdf(string pName)
        {
            return SamplePdf.Write(Path.Combine(m_sDir, pName), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
        }

        [Fact]
        public void TheEngineRunsAScriptThatInsertsRotatesAndSaves()
        {
            string sample = OnePagePdf("in put.pdf");
            string output = Path.Combine(m_sDir, "out.pdf");
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            ScriptResult result = engine.ExecuteScript(
                "Open(\"" + sample + "\")\r\n" +
                "InsertBlankPages(1, 8.5, 11, 2)\r\n" +
                "PageRotate(90)\r\n" +
                "Save(\"" + output + "\")\r\n");

            Assert.Equal(0, result.Error);
            Assert.Equal("Success", result.ErrorMessage);
            Assert.Equal(new[] { "Open", "InsertBlankPages", "PageRotate", "Save" }, result.CommandResults.ConvertAll(r => r.CommandName));
            Assert.Null(engine.ActiveDocumentOrNull); // the engine closes its documents after the run

            var docs = new Documents();
            Document saved = ReadBack(docs, output);
            Assert.Equal(3, saved.Pages.Count);
            Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal(90, saved.Pages[i].Rotate));
            // Width and Height are read as the page is shown, so turned: the 200 x 100 page, then two letter pages.
            Assert.Equal(100f, saved.Pages[0].Width);
            Assert.Equal(200f, saved.Pages[0].Height);
            Assert.Equal(792f, saved.Pages[1].Width);
            Assert.Equal(612f, saved.Pages[2].Height);
            docs.CloseAll();
        }

        [Fact]
        public void AThumbnailCommandWritesThePageWithItsImage()
        {
            // A red 2x2 RGB image (FlateDecode) drawn over 40x40 points at (140, 30) of a 200x100 page.
            string content = "q 40 0 0 40 140 30 cm /Im1 Do Q";
            string sample = SamplePdf.Write(Path.Combine(m_sDir, "image.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /XObject << /Im1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 2 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /Length 13 >>\nstream\n"
                    + "x\u009C\u00FB\u00CF\u00C0\u00F0\u001F\u0086\u0000\u001D\u00EE\u0003\u00FD\nendstream",
            });
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            ScriptResult result = engine.ExecuteScript("Open(\"" + sample + "\")\r\nThumbnail(100, 50, \"" + Path.Combine(m_sDir, "thumb.png") + "\")\r\n");

            Assert.Equal("Success", result.ErrorMessage);
            string thumbnail = Assert.Single(Directory.GetFiles(m_sDir, "thumb*.png"));
            using (var bitmap = new Bitmap(thumbnail))
            {
                Assert.Equal(new Size(100, 50), bitmap.Size);
                // Drawn at half size: the image stands at (70, 15) - (90, 35).
                Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(80, 25).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(25, 25).ToArgb());
            }
        }

        [Fact]
        public void BadScriptsAreReportedWithTheirLineAndNothingIsSaved()
        {
            string sample = OnePagePdf("sample.pdf");
            string output = Path.Combine(m_sDir, "never.pdf");
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            // An unknown command stops the parse: no command runs.
            ScriptResult result = engine.ExecuteScript("Open(\"" + sample + "\")\r\nFrobnicate(1)\r\nSave(\"" + output + "\")");
            Assert.Equal(-1, result.Error);
            Assert.Equal(1, result.ErrorLine);
            Assert.StartsWith("Ln 1 ", result.ErrorMessage);
            Assert.EndsWith("Unknown Command 'Frobnicate'", result.ErrorMessage);
            Assert.Empty(result.CommandResults);

            // A command that rejects its values while running ends the run there; the documents are closed unsaved.
            result = engine.ExecuteScript("Open(\"" + sample + "\")\r\nPageRotate(45)\r\nSave(\"" + output + "\")");
            Assert.Equal(-3, result.Error);
            Assert.Equal("The script failed : Invalid Page Rotate Angle", result.ErrorMessage);
            Assert.Null(engine.ActiveDocumentOrNull);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void ARotateAngleThatIsNoNumberFailsTheRun()
        {
            string sample = OnePagePdf("sample.pdf");
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            ScriptResult result = engine.ExecuteScript("Open(\"" + sample + "\")\r\nPageRotate(abc)");
            Assert.Equal("The script failed : Invalid Page Rotate Angle", result.ErrorMessage);
        }

        [Fact]
        public void ACommandLeftWithoutParenthesesAtTheEndIsNamedInTheError()
        {
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            ScriptResult result = engine.ExecuteScript("Open(\"" + OnePagePdf("sample.pdf") + "\")\r\nSave");
            Assert.Equal(-1, result.Error);
            Assert.EndsWith("Malformed Command 'Save' Missing Parenthesis", result.ErrorMessage);
        }

        [Fact]
        public void BatchWithoutTheSubFolderFlagRunsTheScriptOnTheFile()
        {
            string sample = OnePagePdf("sample.pdf");
            string folder = Directory.CreateDirectory(Path.Combine(m_sDir, "out")).FullName;
            string script = Path.Combine(m_sDir, "each.bci");
            File.WriteAllText(script, "Open(arg0)\r\nSave(\"" + folder + "\")");
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            ScriptResult result = engine.ExecuteScript("Batch(\"" + script + "\", \"" + sample + "\")");
            Assert.Equal("Success", result.ErrorMessage);
            Assert.True(File.Exists(Path.Combine(folder, "sample.pdf")));
        }

        [Fact]
        public void ARelativeNameWithAPrefixKeepsItsSubFolderBesideTheActiveDocument()
        {
            var provider = new ScriptDocumentsProviderDefault();
            Document doc = provider.Open(OnePagePdf("sample.pdf"));
            try
            {
                Assert.Equal(Path.Combine(m_sDir, "sub", "A_file.pdf"), ScriptUtilities.BuildPath(Path.Combine("sub", "file.pdf"), doc, "A_", null));
            }
            finally
            {
                provider.CloseAll();
            }
        }

        [Fact]
        public void SaveToAFolderKeepsTheFileNameAndAFailedCommandGivesItsOwnLine()
        {
            string sample = OnePagePdf("sample.pdf");
            string folder = Directory.CreateDirectory(Path.Combine(m_sDir, "out")).FullName;
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            ScriptResult result = engine.ExecuteScript("Open(\"" + sample + "\")\r\nSave(\"" + folder + "\")");
            Assert.Equal("Success", result.ErrorMessage);
            Assert.True(File.Exists(Path.Combine(folder, "sample.pdf")));

            // Script() of a missing file returns false: the run stops on line 2, where that command starts.
            result = engine.ExecuteScript("Open(\"" + sample + "\")\nScript(\"" + Path.Combine(m_sDir, "missing.bci") + "\")");
            Assert.Equal(-2, result.Error); // ERROR_CMD_FAILED
            Assert.Equal(2, result.ErrorLine);
        }

        [Fact]
        public void AThumbnailSizeWithAFractionIsCutToWholePixelsInAnyCulture()
        {
            string sample = OnePagePdf("sample.pdf");
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            ScriptResult result = engine.ExecuteScript("Open(\"" + sample + "\")\r\nThumbnail(100.5, 50, \"" + Path.Combine(m_sDir, "a.png") + "\")\r\n");
            Assert.Equal("Success", result.ErrorMessage);

            // A command handed over as values writes its numbers with a '.', whatever the culture.
            var provider = new ScriptDocumentsProviderDefault();
            engine = new ScriptEngine(provider, new RenderService());
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                engine.ExecuteCommand("Open", new[] { sample }, out _, out int error, out string message);
                engine.ExecuteCommand("Thumbnail", new[] { "100.5", "50", Path.Combine(m_sDir, "b.png") }, out _, out error, out message);
                Assert.Equal(0, error);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                provider.CloseAll();
            }
            foreach (string name in new[] { "a*.png", "b*.png" })
            {
                using (var bitmap = new Bitmap(Assert.Single(Directory.GetFiles(m_sDir, name))))
                {
                    Assert.Equal(new Size(100, 50), bitmap.Size);
                }
            }
        }

        [Fact]
        public void InteractiveInputEndsAtItsEndAndAFlagAfterTheScriptIsScriptText()
        {
            TextReader input = Console.In;
            Console.SetIn(new StringReader(""));
            try
            {
                Assert.Equal(0, new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService(), "-i").Execute());
            }
            finally
            {
                Console.SetIn(input);
            }
            Assert.False(new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService(), "Open(\"a.pdf\")", "-d").Debug);
        }

        [Fact]
        public void NewOpenSaveAndCloseAsTheScriptCommandsDo()
        {
            string sample = SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
            });
            var provider = new ScriptDocumentsProviderDefault();

            Document opened = provider.Open(sample);
            Assert.Same(opened, provider.ActiveDocument);

            // New (the script's New(8.5, 11, 2)) adds a document of letter pages, which becomes the active one.
            Document created = provider.New(8.5f, 11f, 2, Page.PageStyleEnum.Blank);
            Assert.Same(created, provider.ActiveDocument);
            string newPath = Path.Combine(m_sDir, "new.pdf");
            Assert.True(provider.Save(newPath, Document.SaveTypeEnum.Publish));

            // Close drops the active document; the one opened before is active again.
            provider.Close();
            Assert.Same(opened, provider.ActiveDocument);
            string copyPath = Path.Combine(m_sDir, "copy.pdf");
            Assert.True(provider.Save(copyPath, Document.SaveTypeEnum.Publish));

            provider.CloseAll();
            Assert.Null(provider.ActiveDocument);

            var docs = new Documents();
            Document readNew = ReadBack(docs, newPath);
            Assert.Equal(2, readNew.Pages.Count);
            Assert.Equal(612f, readNew.Pages[1].Width);
            Assert.Equal(792f, readNew.Pages[1].Height);
            Document readCopy = ReadBack(docs, copyPath);
            Assert.Equal(1, readCopy.Pages.Count);
            Assert.Equal(200f, readCopy.Pages[0].Width);
            docs.CloseAll();
        }

        [Fact]
        public void OpeningAMissingFileGivesTheScriptError()
        {
            var provider = new ScriptDocumentsProviderDefault();
            var e = Assert.Throws<Exception>(() => provider.Open(Path.Combine(m_sDir, "missing.pdf")));
            Assert.Equal("The file was not found.", e.Message);
            e = Assert.Throws<Exception>(() => provider.Open(Path.Combine(m_sDir, "missing.pdf"), "secret"));
            Assert.Equal("The file was not found.", e.Message);
            Assert.Null(provider.ActiveDocument);
        }

        [Fact]
        public void DictionaryAndColorEncodingRoundTripsAndRejectsBadInput()
        {
            var values = new Dictionary<string, string> { { "it's", "a \"b\" | c" }, { "lines", "one\r\ntwo\nthree" } };
            string encoded = ScriptUtilities.EncodeDictionary(values);
            Assert.Equal("{'it|'s':'a |\"b|\" || c','lines':'one|rtwo|rthree'}", encoded);
            Dictionary<string, string> decoded = ScriptUtilities.DecodeDictionary(encoded);
            Assert.Equal("a \"b\" | c", decoded["it's"]);
            Assert.Equal("one\rtwo\rthree", decoded["lines"]);

            var nested = new Dictionary<string, Dictionary<string, string>> { { "m1", values } };
            Assert.Equal("a \"b\" | c", ScriptUtilities.DecodeNestedDictionary(ScriptUtilities.EncodeNestedDictionary(nested))["m1"]["it's"]);

            Assert.Equal("Missing }", Assert.Throws<Exception>(() => ScriptUtilities.DecodeDictionary("{'a':'b'")).Message);
            Assert.Equal("Missing Key", Assert.Throws<Exception>(() => ScriptUtilities.DecodeDictionary("{:'b'}")).Message);
            Assert.Equal("Invalid Token: x", Assert.Throws<Exception>(() => ScriptUtilities.DecodeDictionary("{x}")).Message);

            // Keys escape quotes and bars as values do.
            Assert.Equal("v", ScriptUtilities.DecodeDictionary(ScriptUtilities.EncodeDictionary(new Dictionary<string, string> { { "a\"b|c", "v" } }))["a\"b|c"]);

            Assert.Equal("#FF8000", ScriptUtilities.EncodeColor(Color.FromArgb(128, 255, 128, 0)));
            Assert.Equal("transparent", ScriptUtilities.EncodeColor(Color.Transparent));
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ScriptUtilities.DecodeColor("16711680").ToArgb());
            Assert.Equal(Color.FromArgb(0x0F, 0x00, 0xFF).ToArgb(), ScriptUtilities.DecodeColor("# F00FF").ToArgb());
            Assert.Equal("Invalid Color: #GG0000", Assert.Throws<Exception>(() => ScriptUtilities.DecodeColor("#GG0000")).Message);

            Assert.Equal(Path.Combine("out", "A_file_v2.pdf"), ScriptUtilities.BuildPath(Path.Combine("out", "file.pdf"), null, "A_", "_v2"));
        }
    }
}
