using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.View;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Redline
{
    using Redline = Mirilix.Framework.Redline;

    // The properties tab's panels for highlights and for lines (040 Mirilix.Redline.DockTabs.PropertyPanels):
    // the selected markup's opacity shows as a percentage, and an opacity typed in the panel is written back.
    [Collection("Redline.Core")]
    public class HighlightAndLinePanelJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t040-hlpanels-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public HighlightAndLinePanelJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private Page LoadPage()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "marks.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Highlight /Rect [10 10 110 30] /QuadPoints [10 30 110 30 10 10 110 10] /Subj (Highlight) /T (J. Smith) /C [1 1 0] /CA 0.5 >>",
                "<< /Type /Annot /Subtype /Line /Rect [150 90 250 110] /L [150 100 250 100] /Subj (Line) /T (A. Jones) /C [0 0 1] /CA 0.8 /BS << /W 2 >> >>",
            }));
            m_oHost.Activate(ctx);
            ctx.ActivePageIndex = 0;
            Page page = ctx.Document.Pages[0];
            page.Annotations.Load(false, true);
            return page;
        }

        private static T Show<T>(Annotation pAnnot) where T : AnnotationPropertyPanel, new()
        {
            Redline.Core.ActiveDocumentContext.ProcessMultiSelectAnnotation(pAnnot);
            T panel = new T();
            panel.SetRedline(Redline.Core);
            panel.CreateControl();
            panel.RefreshDisplay();
            return panel;
        }

        private static NumericUpDown Opacity(Control pPanel)
        {
            return (NumericUpDown)pPanel.Controls.Find("numericUpDownOpacity", true).Single();
        }

        [Fact]
        public void TheHighlightPanelShowsAndWritesTheHighlightsOpacity()
        {
            AnnotationHighlight highlight = LoadPage().Annotations.OfType<AnnotationHighlight>().Single();

            using (AnnotationHighlightPropertyPanel panel = Show<AnnotationHighlightPropertyPanel>(highlight))
            {
                Assert.Equal(50m, Opacity(panel).Value);
                Assert.Equal("Highlight", ((TextBox)panel.Controls.Find("textBoxSubject", true).Single()).Text);

                Opacity(panel).Value = 30m;

                Assert.Equal(0.3f, highlight.Opacity, 3);
                Assert.Equal("J. Smith", highlight.Title);
            }
        }

        [Fact]
        public void TheLinePanelShowsAndWritesALinesOpacity()
        {
            AnnotationLine line = LoadPage().Annotations.OfType<AnnotationLine>().Single();

            using (AnnotationLinePropertyPanel panel = Show<AnnotationLinePropertyPanel>(line))
            {
                Assert.Equal(80m, Opacity(panel).Value);

                Opacity(panel).Value = 60m;

                Assert.Equal(0.6f, line.Opacity, 3);
                Assert.Equal(2f, line.BorderWidth);
            }
        }
    }
}
