extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Support.AutoComplete.Dynamic;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    [Collection("Redline.Core")]
    public class ColumnAutoCompleteTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-autocomplete-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public ColumnAutoCompleteTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A markup label's text box offers the active document's label columns, its own custom
        /// columns among them, after the last "<<", wrapped and joined to the text typed before it.
        /// </summary>
        [Fact]
        public void LabelTextOffersTheActiveDocumentsColumnsAfterTheLastMarker()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "one.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }));
            m_oHost.Activate(ctx);
            Assert.Same(ctx.Document, Redline.Core.ActiveDocument);
            ctx.Document.DocCatalog.CreateBSIColumns().Add(new Dictionary<string, string> { { "Subtype", "Text" }, { "Name", "Room Number" }, { "Multiline", "False" } });
            var autoComplete = new ColumnAutoComplete();

            var all = autoComplete.GetAutoCompletes("Area <<x>> <<").ToList();
            Assert.Contains("Area <<x>> <<Room Number>>", all);
            Assert.All(all, s => Assert.StartsWith("Area <<x>> <<", s));
            Assert.All(all, s => Assert.EndsWith(">>", s));

            Assert.Equal(new[] { "Area <<x>> <<Room Number>>" }, autoComplete.GetAutoCompletes("Area <<x>> <<Room"));
            Assert.Empty(autoComplete.GetAutoCompletes("Area"));
        }
    }
}
