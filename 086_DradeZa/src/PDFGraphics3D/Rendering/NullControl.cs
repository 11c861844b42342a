/*
 * Implements IBB3DControl with no behavior: every method returns at once, Font is null, IsDisposed
 * is always false and Handle is IntPtr.Zero, so callers get a control that draws and previews
 * nothing.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using System;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics3D.Rendering
{
    public class NullControl : IBB3DControl
    {
        public NullControl() { }

        /// <summary>
        /// The processor callback is never invoked, so callers receive no image.
        /// </summary>
        public void ProcessLockedImagePreview(Action<DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap> pImageProcessor)
        {
            
        }

        public void Draw2DPreview(APDFGraphics g, BBRectangleF pRect)
        {
            
        }

        public void ResetPreview()
        {
            
        }

        public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IBBFont Font
        {
            get { return null; }
        }

        public bool IsDisposed
        {
            get { return false; }
        }

        public void Invalidate()
        {
            
        }

        public void CheckPreview()
        {
            
        }

        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }
    }
}
