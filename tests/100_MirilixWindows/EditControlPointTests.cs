extern alias revu100;
using System;
using System.IO;
using System.Reflection;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.View.Input.Edit;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    [Collection("Redline.Core")]
    public class EditControlPointTests : IDisposable
    {
        private const string KEY = "AddControlPoint";

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-controlpoint-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public EditControlPointTests()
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

        // The program's registration of the add-point tool (Revu's RegisterInteractions): the tool
        // is made with the framework's input, units and batch managers.
        private static InputManager StartAddPointTool()
        {
            InputManager im = Redline.Core.InputManager;
            if (!im.ContainsInteraction(KEY))
            {
                im.RegisterInteraction(KEY, pKey => new EditControlPoint(im, Redline.Core.UnitsManager, Redline.Core.BatchAnnotationManager, pKey, EditControlPoint.EditControlPointEnu.Add));
            }
            im.SetCurrentInteraction(KEY);
            return im;
        }

        private Page LoadPage()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "marks.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Polygon /Rect [10 10 60 60] /Vertices [10 10 60 10 60 60] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 100 60 150] >>",
                "<< /Type /Annot /Subtype /PolyLine /IT /PolyLineAngle /Measure << /Type /Measure /Subtype /RL >> /Rect [100 10 160 60] /Vertices [100 10 160 10 160 60] >>",
            }));
            m_oHost.Activate(ctx);
            Page page = ctx.Document.Pages[0];
            page.Annotations.Load(false, true);
            return page;
        }

        /// <summary>
        /// The add-point tool stays while the selection holds only polygons and polylines, and
        /// gives way to the default tool once a markup of another kind joins the selection.
        /// </summary>
        [Fact]
        public void AddPointToolEndsWhenTheSelectionTakesAMarkupThatIsNoPolygon()
        {
            Page page = LoadPage();
            DocumentContext ctx = Redline.Core.ActiveDocumentContext;
            InputManager im = StartAddPointTool();
            Assert.IsType<EditControlPoint>(im.CurrentInteraction);

            ctx.ProcessMultiSelectAnnotation(page.Annotations[0]);
            Assert.Equal(KEY, im.CurrentInteraction.Key);

            ctx.ProcessMultiSelectAnnotation(page.Annotations[1]);
            Assert.True(im.IsDefaultInteractionMode);
        }

        /// <summary>
        /// An angle measurement is a polyline, but its points are not edited this way: selecting
        /// it ends the tool too.
        /// </summary>
        [Fact]
        public void AnAngleMeasurementEndsTheAddPointTool()
        {
            Page page = LoadPage();
            Assert.IsType<AnnotationMeasureAngle>(page.Annotations[2]);
            InputManager im = StartAddPointTool();
            Assert.Equal(KEY, im.CurrentInteraction.Key);

            Redline.Core.ActiveDocumentContext.ProcessMultiSelectAnnotation(page.Annotations[2]);
            Assert.True(im.IsDefaultInteractionMode);
        }

        /// <summary>
        /// The control-point mode left off is handed back once (for the switch back from pan and
        /// zoom); after that the input manager's default mode is.
        /// </summary>
        [Fact]
        public void TheControlPointModeLeftOffIsHandedBackOnce()
        {
            Type tracker = typeof(EditControlPoint).Assembly.GetType("Mirilix.Windows.View.Input.ControlPointTracker", true);
            MethodInfo set = tracker.GetMethod("SetEditControlPoint");
            MethodInfo consume = tracker.GetMethod("ConsumeEditControlPoint");

            set.Invoke(null, new object[] { EditControlPoint.EditControlPointEnu.Subtract });
            Assert.Equal(EditControlPoint.EditControlPointEnu.Subtract, tracker.GetProperty("EditControlPointType").GetValue(null));
            Assert.Equal("SubtractControlPoint", consume.Invoke(null, null));
            Assert.Equal(Redline.Core.InputManager.DefaultInterractionMode, consume.Invoke(null, null));
            Assert.Equal("PanZoom", consume.Invoke(null, null));
        }
    }
}
