extern alias revu100;
using System;
using System.IO;
using System.Windows.Forms;
using DradeZa.Annotations.Status;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Dialogs.Markup;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The markups tab's Manage Status (the program's extender DockTabMarkupEx opens the dialog on
    // the active document's status models).
    [Collection("Redline.Core")]
    public class MarkupsTabJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-markups-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public MarkupsTabJobs()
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
        /// A status named with its states and added, then OK: the document holds the custom
        /// status model, the first state its default.
        /// </summary>
        [Fact]
        public void AStatusAddedInManageStatusIsWrittenIntoTheDocument()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            StateModels models = ctx.Document.StateModels;

            using (var dialog = new DialogManageStatus(models))
            {
                dialog.Shown += (s, e) =>
                {
                    ((TextBox)dialog.Controls.Find("textBoxName", true)[0]).Text = "Site Review";
                    ((TextBox)dialog.Controls.Find("textBoxStates", true)[0]).Text = "Open, Fixed, Open";
                    ((Button)dialog.Controls.Find("buttonAdd", true)[0]).PerformClick();
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }

            var model = Assert.IsType<StateModelCustom>(models["BSI_Site_Review"]);
            Assert.Equal("Site Review", model.UIText);
            Assert.Equal(new[] { "Open", "Fixed" }, model.States);
            Assert.Equal("Open", model.DefaultState);
            Assert.True(models.HasCustom());
        }
    }
}
