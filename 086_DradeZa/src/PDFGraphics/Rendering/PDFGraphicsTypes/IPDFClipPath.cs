/*
 * Declares a disposable clip region. It can be cloned, compared, bounded, intersected with a path,
 * rectangle or another clip, tested for emptiness, made infinite and transformed by a matrix.
 */
using System;
using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IPDFClipPath : IDisposable
    {
        IPDFClipPath Clone();
        bool Equals(IPDFClipPath pClipPath);
        BBRectangleF GetBounds();
        void Intersect(IPDFGraphicsPath path);
        void Intersect(BBRectangleF rect);
        void Intersect(IPDFClipPath pPath);
        bool IsEmpty();
        void MakeInfinite();
        void Transform(BBMatrix matrix);
    }
}
