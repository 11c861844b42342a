extern alias v8js;
extern alias revu100;
using System;
using System.IO;
using Microsoft.ClearScript;
using DradeZa.JavaScript;
using v8js::Mirilix.JavaScript;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The script document object as the program's script provider (100's WinPDFFactory) hands it
    // to the engine: JSDocExtender gives it pageNum over the document's view.
    [Collection("Redline.Core")]
    public class JSDocExtenderJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-jsdoc-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        static JSDocExtenderJobs()
        {
            // Mono looks for the V8 library beside the shadow copy of ClearScript.V8.dll.
            const string lib = "ClearScriptV8.linux-x64.so";
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lib);
            var to = Path.Combine(Path.GetDirectoryName(typeof(Microsoft.ClearScript.V8.V8ScriptEngine).Assembly.Location), lib);
            if (File.Exists(from) && !File.Exists(to))
                File.Copy(from, to);
        }

        public JSDocExtenderJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private DocumentContext LoadThreePages()
        {
            return m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "three.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }));
        }

        // The engine as the script context's Init sets it up for a document: the program's
        // provider's extenders first, then the document object, its extension and its proxy.
        private static JavaScriptEngine StartEngine(DocumentContext ctx)
        {
            var extenders = new revu100::Mirilix.Windows.Dependencies.WinPDFFactory().GetJSAppProvider().JSExtenders;
            var engine = new JavaScriptEngine();
            foreach (var extender in extenders)
            {
                engine.RegisterTypeExtension(extender);
            }
            var jsDoc = new JSDoc(null, ctx.Document);
            jsDoc.Proxy = engine.BuildCallsiteLoggingProxy(jsDoc, engine.Extend(jsDoc));
            engine.RegisterDocument(jsDoc, engine.Extend(jsDoc), jsDoc.Proxy);
            return engine;
        }

        [Fact]
        public void AScriptReadsThePageNumAndSettingItTurnsThePage()
        {
            DocumentContext ctx = LoadThreePages();
            var engine = StartEngine(ctx);
            try
            {
                ctx.SetActivePageIndex(1);
                Assert.Equal(1, engine.Run("this.pageNum"));

                engine.Run("this.pageNum = 2");
                Assert.Equal(2, ctx.ActivePageIndex);
                Assert.Equal(2, engine.Run("pageNum"));
            }
            finally
            {
                engine.Dispose();
            }
        }

        [Fact]
        public void FlattenPagesFromPastTheLastPageIsAnInvalidArgument()
        {
            DocumentContext ctx = LoadThreePages();
            var engine = StartEngine(ctx);
            try
            {
                var ex = Assert.ThrowsAny<ScriptEngineException>(() => engine.Run("this.flattenPages(3)"));
                Assert.StartsWith("invalidArgument:", ex.Message);
                Assert.False(ctx.Document.InTransaction);
            }
            finally
            {
                engine.Dispose();
            }
        }
    }
}
