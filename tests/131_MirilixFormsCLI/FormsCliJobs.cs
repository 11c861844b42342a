extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Script;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Script.Commands;
using Xunit;

namespace Mirilix.Tests.Part131
{
    // The forms CLI's start (131's Main): the factories, the program's script commands registered by
    // 100's ScriptCommandRegistration, then scripts run by 191's engine on a small form made here.
    public class FormsCliJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "formscli-" + Guid.NewGuid().ToString("N"));

        public FormsCliJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            ScriptCommandRegistration.RegisterScriptCommands();
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private string SmallForm()
        {
            return SamplePdf.Write(Path.Combine(m_sDir, "form.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (Name) /V (Ada) /Rect [10 50 150 70] /P 3 0 R /F 4 >>",
                "<< /Type /Annot /Subtype /Square /Rect [20 10 80 40] /C [1 0 0] /NM (SQ1) /F 4 /P 3 0 R >>",
            });
        }

        private static List<string> Run(ScriptEngine pEngine, string pCommand, params string[] pArguments)
        {
            pEngine.ExecuteCommand(pCommand, pArguments, out List<string> values, out int error, out string message);
            Assert.True(error == 0, pCommand + ": " + message);
            return values;
        }

        [Fact]
        public void AMarkupCopiedByScriptIsPastedElsewhereOnThePage()
        {
            string output = Path.Combine(m_sDir, "out.pdf");
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            Run(engine, "Open", SmallForm());
            string xml = Assert.Single(Run(engine, "MarkupCopy", "1", "SQ1"));
            Assert.Contains("<Type>DradeZa.Annotations.AnnotationSquare</Type>", xml);
            Assert.Single(Run(engine, "MarkupPaste", "1", xml, "120", "20"));
            Run(engine, "Save", output);
            engine.Documents.CloseAll();

            var docs = new Documents();
            Document saved = docs.Open(output, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            saved.Pages[0].Annotations.Load(false);
            var squares = new List<Annotation>();
            foreach (Annotation annot in saved.Pages[0].Annotations)
            {
                if (annot is AnnotationSquare)
                    squares.Add(annot);
            }
            Assert.Equal(2, squares.Count);
            docs.CloseAll();
        }

        [Fact]
        public void AnUnknownMarkupIdStopsTheCopy()
        {
            var engine = new ScriptEngine(new ScriptDocumentsProviderDefault(), new RenderService());

            Run(engine, "Open", SmallForm());
            engine.ExecuteCommand("MarkupCopy", new[] { "1", "NOPE" }, out List<string> values, out int error, out string message);
            Assert.NotEqual(0, error);
            Assert.Contains("Invalid Markup ID", message);
            engine.Documents.CloseAll();
        }
    }
}
