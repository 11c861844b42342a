using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
using ZenneTra;

namespace Mirilix.Tests.ZenneTra
{
    public class ZenneTraTests
    {
        static readonly Assembly Ocr = typeof(OcrProcess).Assembly;

        static int Main(params string[] args)
        {
            MethodInfo main = Ocr.EntryPoint;
            try { return (int)main.Invoke(null, new object[] { args }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        // The job: Revu writes the OCR module's input XML (OcrProcess) and starts ZenneTra.exe on it;
        // here silently, as "OCR.exe 20 job.xml silent" (Revu's side needs its utilities factory started).
        // No FineReader engine is installed here: the run ends with the engine's failure logged and
        // exit code 0, as the program does for a failure the engine reports.
        [Fact]
        public void SilentRunReadsTheJobRevuWrites()
        {
            WinUtilitiesFactory.Create(true);
            string dir = Path.Combine(Path.GetTempPath(), "g17-ocr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var process = new OcrProcess { FinereaderOCRConfig = new FinereaderOCRConfig() };
            string job = process.SaveOCRModuleInput2XML(ProcessingMode.TextExtraction, Path.Combine(dir, "out.xml"),
                new List<string> { Path.Combine(dir, "p1.png") }, null);

            var config = new OCRModuleConfiguration();
            config.LoadFromXMLFile(job);
            Assert.Equal(ProcessingMode.Text, config.OcrMode);
            Assert.Equal(new[] { Path.Combine(dir, "p1.png") }, config.FileList);

            Assert.Equal(0, Main("20", job, "silent"));
        }

        // Rules: document recognition writes a Root without mode, read back as a page background job;
        // fewer than two arguments is refused before anything runs; an unknown engine is refused.
        [Fact]
        public void ModeArgumentsAndEngineRules()
        {
            WinUtilitiesFactory.Create(true);
            string job = new OcrProcess { FinereaderOCRConfig = new FinereaderOCRConfig() }.SaveOCRModuleInput2XML(ProcessingMode.DocumentRecognition, "out.pdf", new string[0], null);
            var config = new OCRModuleConfiguration();
            config.LoadFromXMLFile(job);
            Assert.Equal(ProcessingMode.PageBackground, config.OcrMode);

            Assert.Throws<ArgumentException>(() => Main("20"));
            Assert.Throws<ArgumentException>(() => new ZenneTraPlugin("Tesseract"));
            Assert.IsType<FinereaderOCR>(new ZenneTraPlugin("Finereader").OCREngine);
        }
    }
}
