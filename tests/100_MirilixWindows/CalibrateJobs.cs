extern alias revu100;
using System;
using System.IO;
using System.Reflection;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.View.Input.Measurement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The calibrate tool (Revu registers it as "Calibrate") on an open document.
    [Collection("Redline.Core")]
    public class CalibrateJobs : IDisposable
    {
        private const string KEY = "Calibrate";

        private static readonly Type s_oCalibrate = typeof(MeasureArc).Assembly.GetType("Mirilix.Windows.View.Input.Measurement.Calibrate", true);

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-calibrate-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public CalibrateJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            InputManager im = Redline.Core.InputManager;
            if (!im.IsDefaultInteractionMode)
            {
                im.SetDefaultInteraction(false);
            }
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// Picking the calibrate tool from the menu (no calibration helper is assigned) and going
        /// back to the default tool before a line is drawn leaves the tool quietly.
        /// </summary>
        [Fact]
        public void LeavingTheToolWithoutAHelperBeforeALineIsDrawn()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            m_oHost.Activate(ctx);
            InputManager im = Redline.Core.InputManager;
            if (!im.ContainsInteraction(KEY))
            {
                im.RegisterInteraction(KEY, pKey => (AInteraction)Activator.CreateInstance(s_oCalibrate,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { im, Redline.Core.UnitsManager, Redline.Core.BatchAnnotationManager, pKey, null }, null));
            }
            im.SetCurrentInteraction(KEY);
            Assert.IsType(s_oCalibrate, im.CurrentInteraction);

            im.SetDefaultInteraction(false);

            Assert.True(im.IsDefaultInteractionMode);
        }
    }
}
