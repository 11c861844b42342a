using System.Collections.Generic;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.PDFGraphics;

namespace Mirilix.Windows.View
{
    /// <summary>
    /// What one paint of the canvas shows: the context's offset, scale and rotation, the pages in
    /// view, the clip, the pending refresh and how markups and 3D content are drawn. The rendering
    /// engines compare the last two frames to decide what has to be drawn again.
    /// </summary>
    public class FrameState
    {
        public FrameState(DocumentContext documentContext, BBRectangle clipRect, RefreshFlags refreshFlags, List<PageView> pageViews,
            Dictionary<Annotation3D, Annotation3DDrawState> annotation3DDrawStates, bool drawHiddenDimmed)
        {
            ScreenOffset = documentContext.ScreenOffset;
            Scale = documentContext.Scale;
            Rotation = documentContext.Rotation;
            ClipRect = clipRect;
            RefreshFlags = refreshFlags;
            PageViews = pageViews;
            // The canvas keeps changing its own dictionary; the frame keeps the states it was painted with.
            Annotation3DDrawStates = new Dictionary<Annotation3D, Annotation3DDrawState>(annotation3DDrawStates);
            AnnotationDimInfo = AnnotationContextDimInfo.CreateFromContext(documentContext);
            DrawHiddenDimmed = drawHiddenDimmed;
        }

        public BBPointF ScreenOffset { get; }

        public float Scale { get; }

        public int Rotation { get; }

        public BBRectangle ClipRect { get; }

        public RefreshFlags RefreshFlags { get; }

        public List<PageView> PageViews { get; }

        public Dictionary<Annotation3D, Annotation3DDrawState> Annotation3DDrawStates { get; }

        public IAnnotationDimInfo AnnotationDimInfo { get; }

        /// <summary>
        /// True while the mouse is over the canvas button that shows hidden markups: they are then
        /// drawn dimmed.
        /// </summary>
        public bool DrawHiddenDimmed { get; }
    }
}
