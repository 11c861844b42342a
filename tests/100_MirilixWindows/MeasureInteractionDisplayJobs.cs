extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.View.Input.Measurement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The measuring tools' value display, on the canvas of an open document.
    [Collection("Redline.Core")]
    public class MeasureInteractionDisplayJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-measuredisplay-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public MeasureInteractionDisplayJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private DocumentCanvas OpenCanvas()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            m_oHost.Activate(ctx);
            return Redline.Core.ActiveDocumentCanvas;
        }

        /// <summary>
        /// A cutout's display switches between its label sets: width and height in place of angle
        /// and segment, volume in place of area. It leaves the canvas when the tool resets.
        /// </summary>
        [Fact]
        public void A_cutouts_display_switches_its_label_sets()
        {
            DocumentCanvas canvas = OpenCanvas();
            var display = new MeasureInteractionDisplay(MeasurementDisplayType.PolygonCutout);
            display.Init(canvas, Redline.Core.InputManager);
            display.UpdateLabels(MeasurementDisplayModeEnum.DimsAreaVolume);
            display.UpdateData("1", "2", "3", "4");

            MeasurementDataDisplay shown = canvas.Controls.OfType<MeasurementDataDisplay>().Single();
            List<string> texts = shown.Controls.OfType<Label>().Select(l => l.Text).ToList();
            Assert.Equal(new[] { CoreLoc.Translated.StrFeaturePolygonCutout, CoreLoc.Translated.StrWidth, "1", CoreLoc.Translated.StrHeight, "2",
                CoreLoc.Translated.StrFeatureMeasurePerimeter, "3", CoreLoc.Translated.StrVolume, "4" }, texts);

            display.UpdateLabels(MeasurementDisplayModeEnum.None);
            texts = shown.Controls.OfType<Label>().Select(l => l.Text).ToList();
            Assert.Equal(CoreLoc.Translated.StrAngle, texts[1]);
            Assert.Equal(CoreLoc.Translated.StrArea, texts[7]);

            display.Reset();
            Assert.Empty(canvas.Controls.OfType<MeasurementDataDisplay>());
        }
    }
}
