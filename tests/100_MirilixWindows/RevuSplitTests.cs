extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using DradeZa;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Revu = revu100::Mirilix.Windows.Revu;

    // Revu's page extraction (ExtractPages), as the extract dialog runs it with one file a page
    // and "delete pages" ticked: each page goes to its own file, then the extracted pages are
    // deleted from the source.
    [Collection("Redline.Core")]
    public class RevuSplitTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-split-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public RevuSplitTests()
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
        /// Two pages of three extracted one file a page with their deletion asked for, where the
        /// second file cannot be written (its folder does not exist): the call fails and the
        /// source keeps all three pages.
        /// </summary>
        [Fact]
        public void APageWhoseFileCouldNotBeSavedStaysInTheSource()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            });
            Document doc = m_oHost.Load(path).Document;
            var revu = (Revu)FormatterServices.GetUninitializedObject(typeof(Revu));
            GC.SuppressFinalize(revu);
            typeof(Revu).GetField("m_oInvoker", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(revu, Mirilix.Framework.Redline.Core.GetInvoker());
            var files = new List<string> { Path.Combine(m_sDir, "a.pdf"), Path.Combine(m_sDir, "missing", "b.pdf") };
            bool cancel = false;

            bool ok = revu.ExtractPages(doc, new List<int> { 0, 1 }, null, files, true, -1, ref cancel, null, false, false, true);

            Assert.False(ok);
            Assert.True(File.Exists(files[0]));
            Assert.Equal(3, doc.DocCatalog.Pages.Count);
        }
    }
}
