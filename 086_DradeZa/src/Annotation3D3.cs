/*
 * Declares the callback shapes and the control contract that connect 3D annotations with their
 * host view. Three delegates return nothing, while HandlerAnnotation3DRectangleFBool builds an
 * IBB3DControl from an annotation, a rectangle and a flag.
 */
using System;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D;

namespace DradeZa
{
    public delegate void HandlerView3D(View3D pView3D);
    public delegate void HandlerCommandCenter3D(ICommandCenter3D pCommandCenter3D);
    public delegate void HandlerCommandCenter3DBool(ICommandCenter3D pCommandCenter3D, bool pBool);
    public delegate IBB3DControl HandlerAnnotation3DRectangleFBool(Annotation3D pAnnotation3D, BBRectangleF pRectangleF, bool pBool);
}

namespace DradeZa.Annotations
{
    public interface IBB3DControl
    {
        /// <summary>
        /// Takes an action over an IPDFBitmap instead of returning the bitmap, so the implementer
        /// decides when and how the preview image is reached.
        /// </summary>
        void ProcessLockedImagePreview(Action<IPDFBitmap> pImageProcessor);
        void Draw2DPreview(APDFGraphics g, BBRectangleF pRect);
        void ResetPreview();
        IBBFont Font { get; }
        bool IsDisposed { get; }
        void Invalidate();
        void CheckPreview();
        IntPtr Handle { get; }
    }
}
