/*
 * Carries the inputs for a cancellable canvas draw: target surface or graphics, the page views to
 * draw, screen clip, background colour, scale, progress ID, dimming options and 3D annotation
 * states.
 */
using System.Collections.Generic;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering.RenderServices.Canvas
{
    /// <summary>
    /// Holds data only, with no validation or behaviour beyond what CancellableRenderRequest
    /// supplies.
    /// </summary>
    public class CanvasRenderRequest : CancellableRenderRequest
    {
        public BBColor BackgroundColor { get; set; }
        public IRenderSurface Surface { get; set; }
        public APDFGraphics Graphics { get; set; }
        public List<PageView> PageViews { get; set; }
        public BBRectangle ScreenClipRect { get; set; }
        public bool DrawViewports { get; set; }
        public bool DrawSpaces { get; set; }
        public float BaseScale { get; set; }
        public int ProgressID { get; set; }
        public bool Dim { get; set; }
        public Dictionary<Annotation3D, Annotation3DDrawState> Annotation3DDrawStates { get; set; }
        public IAnnotationDimInfo AnnotationDimInfo { get; set; }
        public bool DrawHiddenDimmed { get; set; }
    }
}
