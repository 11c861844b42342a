extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using Mirilix.Core.Localization;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PagesManagement.Flatten;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The flatten dialog's option dialogs (100's src/Dialogs/PagesManagement/Flatten, shown by FlattenMarkupsViewModel).
    public class FlattenOptionDialogsTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-unflatten-" + Guid.NewGuid().ToString("N"));

        public FlattenOptionDialogsTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // The unflatten's layer picker (DialogUnflattenLayers, which ShowUnflatten fills with the layers the
        // flattened markups were put on): the chosen layers and the None choice are what the unflatten restores.
        [Fact]
        public void TheLayerNamedInTheFlattenDialogIsPickedAndNothingToPickShowsNoDialog()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "layers.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [4 0 R 5 0 R] /D << /Order [4 0 R 5 0 R] /ON [4 0 R 5 0 R] >> >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /OCG /Name (Walls) >>",
                "<< /Type /OCG /Name (Doors) >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            var groups = new List<IOCGroup>(doc.DocCatalog.OCProperties.GetOCGroups());
            Assert.Equal(2, groups.Count);

            using (var dialog = new DialogUnflattenLayers())
            {
                // The flatten dialog's layer name picks that layer; markups without a layer are offered as None.
                Assert.True(dialog.Init(false, groups, true, "Doors"));
                IOCGroup doors = Assert.Single(dialog.GetSelectedIOCGroups());
                Assert.Equal("Doors", ((OCGroup)doors).Name);
                Assert.True(dialog.GetSelectedLayerNone());

                // With no layer name every layer is picked; with no markup outside a layer there is no None.
                Assert.True(dialog.Init(false, groups, false, null));
                Assert.Equal(groups, dialog.GetSelectedIOCGroups());
                Assert.False(dialog.GetSelectedLayerNone());

                // No layer at all: nothing to pick, the caller restores everything.
                Assert.False(dialog.Init(true, new List<IOCGroup>(), true, null));
            }
        }
    
        private static T Find<T>(Control pParent, Func<T, bool> pWhere) where T : Control
        {
            foreach (Control c in pParent.Controls)
            {
                if (c is T t && pWhere(t))
                    return t;
                T inner = Find(c, pWhere);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        // The flatten dialog's layer text options (100's DialogFlattenOverlayLayerTextOptions over the flatten
        // options the flatten writes the layer name with): OK writes the choices into the options, Cancel keeps them.
        [Fact]
        public void TheLayerTextChoicesReachTheFlattenOptionsOnlyOnOK()
        {
            var options = new FlattenMarkupOptions(new Documents(), true);
            Assert.False(options.OverlayLayerText);
            Assert.Equal(12f, options.OverlayFontSize);

            using (var dialog = new DialogFlattenOverlayLayerTextOptions(options))
            {
                dialog.Show();
                Find<CheckBox>(dialog, c => c.Text == CoreLoc.Translated.StrOverlay).Checked = true;
                Find<NumericUpDown>(dialog, n => n.DecimalPlaces == 1).Value = 18;
                Find<Button>(dialog, b => b.Text == CoreLoc.Translated.StrCancel).PerformClick();
                Assert.False(options.OverlayLayerText);
                Assert.Equal(12f, options.OverlayFontSize);
            }

            using (var dialog = new DialogFlattenOverlayLayerTextOptions(options))
            {
                dialog.Show();
                Find<CheckBox>(dialog, c => c.Text == CoreLoc.Translated.StrOverlay).Checked = true;
                Find<NumericUpDown>(dialog, n => n.DecimalPlaces == 1).Value = 18;
                Find<Button>(dialog, b => b.Text == CoreLoc.Translated.StrOK).PerformClick();
                Assert.True(options.OverlayLayerText);
                Assert.Equal(18f, options.OverlayFontSize);
                Assert.Equal(Mirilix.Types.Core.Enums.AnchorPosition.UpperLeft, options.OverlayOrigin);
            }
        }
    
        // The capture media report's options (DialogFlattenCaptureSummaryOptions): OK stores the report's title and
        // page in the preferences the flatten builds each markup's report from.
        [Fact]
        public void TheCaptureReportOptionsAreStoredForTheFlattenOnOK()
        {
            APreferences keg = APreferences.Keg;
            string title = keg.FlattenCaptureSummaryTitle;
            int pageSize = keg.MarkupSummaryPageSize;
            int orientation = keg.MarkupSummaryOrientation;
            try
            {
                using (var dialog = new DialogFlattenCaptureSummaryOptions())
                {
                    dialog.Show();
                    Find<TextBox>(dialog, t => true).Text = "Photos of {0}";
                    Find<ComboBox>(dialog, c => c.Items.Contains("A4")).SelectedItem = "A4";
                    Find<RadioButton>(dialog, r => r.Text == CoreLoc.Translated.StrLandscape).Checked = true;
                    Find<Button>(dialog, b => b.Text == CoreLoc.Translated.StrOK).PerformClick();
                }

                Assert.Equal("Photos of {0}", keg.FlattenCaptureSummaryTitle);
                keg.GetReportPageDimensions(out float width, out float height);
                Assert.True(width > height);
                Assert.Equal(842f, width);
            }
            finally
            {
                keg.FlattenCaptureSummaryTitle = title;
                keg.MarkupSummaryPageSize = pageSize;
                keg.MarkupSummaryOrientation = orientation;
            }
        }
    }
}
