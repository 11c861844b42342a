extern alias revu100;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.View;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Tests.Framework;
using Xunit;
using LinkPanel = revu100::Mirilix.Redline.DockTabs.PropertyPanels.AnnotationLinkPropertyPanel;

namespace Mirilix.Tests.Redline
{
    using Redline = Mirilix.Framework.Redline;

    // The older program's markup property panels (040 Mirilix.Redline.DockTabs.PropertyPanels) on the
    // framework: a markup selected in an open document shows its properties in the panel of its type,
    // and a change made in the panel is written back to the markup.
    [Collection("Redline.Core")]
    public class AnnotationPropertyPanelJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t040-panels-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public AnnotationPropertyPanelJobs()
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
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R 6 0 R 7 0 R 8 0 R 9 0 R] >>",
                "<< /Type /Annot /Subtype /StrikeOut /Rect [10 10 110 30] /QuadPoints [10 30 110 30 10 10 110 10] /Subj (Cross-Out) /T (J. Smith) /Contents (drop this) /C [1 0 0] /CA 0.5 >>",
                "<< /Type /Annot /Subtype /Caret /Rect [150 10 170 30] /Subj (Inserted Text) /T (A. Jones) /C [0 0 1] /CA 0.75 >>",
                "<< /Type /Annot /Subtype /Text /Rect [200 100 220 120] /Name /Key /Subj (Note) /T (A. Jones) /Contents (see sheet 4) /C [1 1 0] /CA 0.6 >>",
                "<< /Type /Annot /Subtype /Line /Rect [150 190 250 210] /L [150 200 250 200] /Subj (Line) /T (A. Jones) /C [0 0 1] /CA 0.8 /BS << /W 2 >> >>",
                "<< /Type /Annot /Subtype /Ink /Rect [20 200 120 280] /InkList [[20 200 60 240] [80 240 120 280]] /Subj (Pen) /T (A. Jones) /C [0 1 0] /CA 0.9 /BS << /W 3 >> >>",
                "<< /Type /Annot /Subtype /Link /Rect [300 250 380 280] /BS << /W 20 >> >>",
            }));
            m_oHost.Activate(ctx);
            ctx.ActivePageIndex = 0;
            Page page = ctx.Document.Pages[0];
            page.Annotations.Load(false, true);
            return page;
        }

        private static T Find<T>(Control pPanel, string pName) where T : Control
        {
            return (T)pPanel.Controls.Find(pName, true).Single();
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

        /// <summary>
        /// The selected cross-out shows its subject, author, comment, colour and opacity; a new
        /// opacity and a new subject typed in the panel are written to the markup.
        /// </summary>
        [Fact]
        public void ASelectedCrossOutShowsItsPropertiesAndTakesTheChanges()
        {
            Page page = LoadPage();
            AnnotationStrikeOut strike = page.Annotations.OfType<AnnotationStrikeOut>().Single();

            using (AnnotationStrikeOutPropertyPanel panel = Show<AnnotationStrikeOutPropertyPanel>(strike))
            {
                Assert.Equal("Cross-Out", Find<TextBox>(panel, "textBoxSubject").Text);
                Assert.Equal("J. Smith", Find<TextBox>(panel, "textBoxAuthor").Text);
                Assert.Equal("drop this", Find<TextBox>(panel, "textBoxComments").Text);
                Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), Find<Button>(panel, "buttonColor").BackColor.ToArgb());
                Assert.Equal(50m, Find<NumericUpDown>(panel, "numericUpDownOpacity").Value);
                Assert.True(Find<TextBox>(panel, "textBoxSubject").Enabled);

                Find<TextBox>(panel, "textBoxSubject").Text = "Delete";
                Find<NumericUpDown>(panel, "numericUpDownOpacity").Value = 40m;

                Assert.Equal(0.4f, strike.Opacity, 3);
                Assert.Equal("Delete", strike.Subject);
                Assert.Equal("J. Smith", strike.Title);
            }
        }

        /// <summary>
        /// The layout section shows where the selected markup stands on the page and how large it
        /// is, in points.
        /// </summary>
        [Fact]
        public void TheLayoutSectionShowsTheMarkupsLocationAndSize()
        {
            Page page = LoadPage();
            AnnotationCaret caret = page.Annotations.OfType<AnnotationCaret>().Single();

            using (AnnotationCaretPropertyPanel panel = Show<AnnotationCaretPropertyPanel>(caret))
            {
                Assert.Equal(caret.Rect.X.ToString("0.##"), Find<TextBox>(panel, "textBoxX").Text);
                Assert.Equal(caret.Rect.Y.ToString("0.##"), Find<TextBox>(panel, "textBoxY").Text);
                Assert.Equal("150", Find<TextBox>(panel, "textBoxX").Text);
                Assert.Equal("20", Find<TextBox>(panel, "textBoxWidth").Text);
                Assert.Equal("pt", Find<Label>(panel, "labelLayoutXUnits").Text);
            }
        }

        /// <summary>
        /// The lock box of the general section shows whether the selected markup is locked;
        /// ticking it locks the markup.
        /// </summary>
        [Fact]
        public void TheLockBoxShowsAndSetsTheMarkupsLock()
        {
            Page page = LoadPage();
            AnnotationStrikeOut strike = page.Annotations.OfType<AnnotationStrikeOut>().Single();

            using (AnnotationStrikeOutPropertyPanel panel = Show<AnnotationStrikeOutPropertyPanel>(strike))
            {
                CheckBox lockBox = Find<CheckBox>(panel, "checkBoxLock");
                Assert.False(lockBox.Checked);

                lockBox.Checked = true;

                Assert.True(strike.Locked);
            }
        }

        /// <summary>
        /// The line panel (the properties tab's panel for lines, arrows and polylines) shows a
        /// line's opacity as a percentage and writes a changed one back, keeping its width.
        /// </summary>
        [Fact]
        public void TheLinePanelShowsAndWritesALinesOpacity()
        {
            AnnotationLine line = LoadPage().Annotations.OfType<AnnotationLine>().Single();

            using (AnnotationLinePropertyPanel panel = Show<AnnotationLinePropertyPanel>(line))
            {
                Assert.Equal(80m, Find<NumericUpDown>(panel, "numericUpDownOpacity").Value);

                Find<NumericUpDown>(panel, "numericUpDownOpacity").Value = 60m;

                Assert.Equal(0.6f, line.Opacity, 3);
                Assert.Equal(2f, line.BorderWidth);
            }
        }

        /// <summary>
        /// The caret panel shows an inserted-text mark's opacity as a percentage and writes a
        /// changed line width back; with nothing selected its controls are disabled.
        /// </summary>
        [Fact]
        public void TheCaretPanelWritesItsLineWidthAndIsDisabledWithoutASelection()
        {
            Page page = LoadPage();
            AnnotationCaret caret = page.Annotations.OfType<AnnotationCaret>().Single();

            using (AnnotationCaretPropertyPanel panel = Show<AnnotationCaretPropertyPanel>(caret))
            {
                Assert.Equal("Inserted Text", Find<TextBox>(panel, "textBoxSubject").Text);
                Assert.Equal(75m, Find<NumericUpDown>(panel, "numericUpDownOpacity").Value);

                Find<NumericUpDown>(panel, "numericUpDownThickness").Value = 3m;
                Assert.Equal(3f, caret.BorderWidth);
                Assert.Equal(0.75f, caret.Opacity, 3);

                Redline.Core.ActiveDocumentContext.ProcessMultiSelectAnnotation(caret);
                panel.RefreshDisplay();
                Assert.False(Find<TextBox>(panel, "textBoxSubject").Enabled);
            }
        }

        /// <summary>
        /// The ink panel (the properties tab's panel for pen drawings) shows a drawing's width and
        /// opacity, offers to break a drawing of two strokes apart and writes a changed width back.
        /// </summary>
        [Fact]
        public void TheInkPanelShowsADrawingsWidthAndWritesAChangedOne()
        {
            AnnotationInk ink = LoadPage().Annotations.OfType<AnnotationInk>().Single();

            using (AnnotationInkPropertyPanel panel = Show<AnnotationInkPropertyPanel>(ink))
            {
                Assert.Equal(3m, Find<NumericUpDown>(panel, "numericUpDownThickness").Value);
                Assert.Equal(90m, Find<NumericUpDown>(panel, "numericUpDownOpacity").Value);
                Assert.True(Find<Button>(panel, "buttonBreakApart").Enabled);

                Find<NumericUpDown>(panel, "numericUpDownThickness").Value = 5m;

                Assert.Equal(5f, ink.BorderWidth);
                Assert.Equal(0.9f, ink.Opacity, 3);
            }
        }

        /// <summary>
        /// The note panel selects the note's icon in its list and shows its size; picking another
        /// icon gives the note that icon.
        /// </summary>
        [Fact]
        public void TheNotePanelShowsTheNotesIconAndAPickedIconIsWrittenBack()
        {
            Page page = LoadPage();
            AnnotationText note = page.Annotations.OfType<AnnotationText>().Single();

            using (AnnotationNotePropertyPanel panel = Show<AnnotationNotePropertyPanel>(note))
            {
                ListBox icons = Find<ListBox>(panel, "listBoxIcon");
                Assert.Equal("Key", icons.SelectedItem.ToString());
                Assert.Equal(60m, Find<NumericUpDown>(panel, "numericUpDownOpacity").Value);
                Assert.Equal("see sheet 4", Find<TextBox>(panel, "textBoxComments").Text);
                Assert.Equal(note.Rect.Width.ToString("0.##"), Find<TextBox>(panel, "textBoxWidth").Text);

                icons.SelectedIndex = icons.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf("Star");

                Assert.Equal("Star", note.Name);
                Assert.Equal("see sheet 4", note.Contents);
            }
        }

        /// <summary>
        /// The link panel shows a link's border in its thickness box, which goes up to 12: a wider
        /// border shows as 12.
        /// </summary>
        [Fact]
        public void TheLinkPanelShowsABorderWiderThanTwelveAsTwelve()
        {
            AnnotationHyperlink link = LoadPage().Annotations.OfType<AnnotationHyperlink>().Single();

            using (LinkPanel panel = Show<LinkPanel>(link))
            {
                Assert.True(Find<CheckBox>(panel, "checkBoxLinkVisible").Checked);
                Assert.Equal(12m, Find<NumericUpDown>(panel, "numericUpDownThickness").Value);
                Assert.Equal(20f, link.BorderWidth);
            }
        }
    }
}
